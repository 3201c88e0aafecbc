#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SelfDataEditForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "pnlEditList" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.VPanel pnlEditList;
        /// <summary>
        /// Gets the control named "usercode" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit usercode;
        /// <summary>
        /// Gets the control named "fullname" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit fullname;
        /// <summary>
        /// Gets the control named "pycode" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit pycode;
        /// <summary>
        /// Gets the control named "field1" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWDynamicEdit field1;
        /// <summary>
        /// Gets the control named "field2" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWDynamicEdit field2;
        /// <summary>
        /// Gets the control named "field3" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MemoEdit field3;
        /// <summary>
        /// Gets the control named "field4" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MemoEdit field4;
        /// <summary>
        /// Gets the control named "btnSelfLayout" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnSelfLayout;
        /// <summary>
        /// Gets the control named "dataTypeid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.HiddenField dataTypeid;
        /// <summary>
        /// Gets the control named "typeid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.HiddenField typeid;
        /// <summary>
        /// Gets the control named "typeName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.HiddenField typeName;
        /// <summary>
        /// Gets the control named "parTypeid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.HiddenField parTypeid;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.pnlEditList = this.GetControl<global::Galbenia.Windows.Controls.VPanel>("pnlEditList");
            this.usercode = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("usercode");
            this.fullname = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("fullname");
            this.pycode = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("pycode");
            this.field1 = this.GetControl<global::Galbenia.Windows.Controls.XWDynamicEdit>("field1");
            this.field2 = this.GetControl<global::Galbenia.Windows.Controls.XWDynamicEdit>("field2");
            this.field3 = this.GetControl<global::Galbenia.Windows.Controls.MemoEdit>("field3");
            this.field4 = this.GetControl<global::Galbenia.Windows.Controls.MemoEdit>("field4");
            this.btnSelfLayout = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnSelfLayout");
            this.dataTypeid = this.GetControl<global::Galbenia.Windows.Controls.HiddenField>("dataTypeid");
            this.typeid = this.GetControl<global::Galbenia.Windows.Controls.HiddenField>("typeid");
            this.typeName = this.GetControl<global::Galbenia.Windows.Controls.HiddenField>("typeName");
            this.parTypeid = this.GetControl<global::Galbenia.Windows.Controls.HiddenField>("parTypeid");
            
            SelfDataEditAction action = (SelfDataEditAction)this.Action;
            
            
            this.fullname.Change += new global::System.EventHandler(action.DoSetPyCode);
            this.field1.LabelClick += new global::System.EventHandler(action.DoLabelClick);
            this.field2.LabelClick += new global::System.EventHandler(action.DoLabelClick);
            this.field3.LabelClick += new global::System.EventHandler(action.DoLabelClick);
            this.field4.LabelClick += new global::System.EventHandler(action.DoLabelClick);
            this.btnSelfLayout.Click += new global::System.EventHandler(action.DoSelfDataLayout);
        }
    }
}

#pragma warning restore 1591
