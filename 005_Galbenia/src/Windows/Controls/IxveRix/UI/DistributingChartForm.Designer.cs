#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class DistributingChartForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "ExistsCircus" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.HiddenField ExistsCircus;
        /// <summary>
        /// Gets the control named "rbtn" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButtonList rbtn;
        /// <summary>
        /// Gets the control named "axisXLabelAngle" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit axisXLabelAngle;
        /// <summary>
        /// Gets the control named "chart" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Chart chart;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.ExistsCircus = this.GetControl<global::Galbenia.Windows.Controls.HiddenField>("ExistsCircus");
            this.rbtn = this.GetControl<global::Galbenia.Windows.Controls.RadioButtonList>("rbtn");
            global::Galbenia.Windows.Controls.CheckBox __checkBox1 = this.GetControl<global::Galbenia.Windows.Controls.CheckBox>("__checkBox1");
            global::Galbenia.Windows.Controls.CheckBox __checkBox2 = this.GetControl<global::Galbenia.Windows.Controls.CheckBox>("__checkBox2");
            this.axisXLabelAngle = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("axisXLabelAngle");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            global::Galbenia.Windows.Controls.Button __button2 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button2");
            global::Galbenia.Windows.Controls.Button __button3 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button3");
            this.chart = this.GetControl<global::Galbenia.Windows.Controls.Chart>("chart");
            
            DistributingChartAction action = (DistributingChartAction)this.Action;
            
            
            this.Loading += new global::System.EventHandler(action.DoFormLoading);
            this.rbtn.Change += new global::System.EventHandler(action.DoChangeMode);
            __checkBox1.Change += new global::System.EventHandler(action.DoChangeValueVisible);
            __checkBox2.Change += new global::System.EventHandler(action.DoChangeView3D);
            this.axisXLabelAngle.Change += new global::System.EventHandler(action.DoChangeAxisXLabelAngle);
            __button1.Click += new global::System.EventHandler(action.DoSaveAs);
            __button2.Click += new global::System.EventHandler(action.DoLarge);
            __button3.Click += new global::System.EventHandler(action.DoSmall);
        }
    }
}

#pragma warning restore 1591
