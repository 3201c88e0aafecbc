#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class BusinessParamsConfigForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "lstParams" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.ListBox lstParams;
        /// <summary>
        /// Gets the control named "edtParamValue" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit edtParamValue;
        /// <summary>
        /// Gets the control named "numParamValue" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.NumberEdit numParamValue;
        /// <summary>
        /// Gets the control named "drpParamValue" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit drpParamValue;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.lstParams = this.GetControl<global::Galbenia.Windows.Controls.ListBox>("lstParams");
            this.edtParamValue = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("edtParamValue");
            this.numParamValue = this.GetControl<global::Galbenia.Windows.Controls.NumberEdit>("numParamValue");
            this.drpParamValue = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("drpParamValue");
            
            BusinessParamsConfigAction action = (BusinessParamsConfigAction)this.Action;
            
            
            this.Loaded += new global::System.EventHandler(action.DoLoaded);
            this.lstParams.Change += new global::System.EventHandler(action.DoParamNameChange);
            this.edtParamValue.Change += new global::System.EventHandler(action.DoParamValueChange);
            this.numParamValue.Change += new global::System.EventHandler(action.DoParamValueChange);
            this.drpParamValue.Change += new global::System.EventHandler(action.DoParamValueChange);
        }
    }
}

#pragma warning restore 1591
