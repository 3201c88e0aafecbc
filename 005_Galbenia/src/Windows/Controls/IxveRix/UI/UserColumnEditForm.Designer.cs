#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class UserColumnEditForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "feild" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit feild;
        /// <summary>
        /// Gets the control named "dataKind" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit dataKind;
        /// <summary>
        /// Gets the control named "valueKind" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit valueKind;
        /// <summary>
        /// Gets the control named "lengthText" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.SpinEdit lengthText;
        /// <summary>
        /// Gets the control named "digit" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.SpinEdit digit;
        /// <summary>
        /// Gets the control named "expressionsMemo" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MemoEdit expressionsMemo;
        /// <summary>
        /// Gets the control named "hideExpressions" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.MemoEdit hideExpressions;
        /// <summary>
        /// Gets the control named "define" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button define;
        /// <summary>
        /// Gets the control named "clear" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button clear;
        /// <summary>
        /// Gets the control named "sure" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button sure;
        /// <summary>
        /// Gets the control named "cancel" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button cancel;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.feild = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("feild");
            this.dataKind = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("dataKind");
            this.valueKind = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("valueKind");
            this.lengthText = this.GetControl<global::Galbenia.Windows.Controls.SpinEdit>("lengthText");
            this.digit = this.GetControl<global::Galbenia.Windows.Controls.SpinEdit>("digit");
            this.expressionsMemo = this.GetControl<global::Galbenia.Windows.Controls.MemoEdit>("expressionsMemo");
            this.hideExpressions = this.GetControl<global::Galbenia.Windows.Controls.MemoEdit>("hideExpressions");
            this.define = this.GetControl<global::Galbenia.Windows.Controls.Button>("define");
            this.clear = this.GetControl<global::Galbenia.Windows.Controls.Button>("clear");
            this.sure = this.GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            this.cancel = this.GetControl<global::Galbenia.Windows.Controls.Button>("cancel");
            
            UserColumnEditAction action = (UserColumnEditAction)this.Action;
            
            
            this.feild.KeyPress += new global::System.EventHandler<KeyPressEventArgs>(action.DoKeyPress);
            this.dataKind.Change += new global::System.EventHandler(action.DoDataKindChange);
            this.valueKind.Change += new global::System.EventHandler(action.DoValueKindChange);
            this.lengthText.LostFocus += new global::System.EventHandler(action.LengthLostFocus);
            this.digit.LostFocus += new global::System.EventHandler(action.DigitLostFocus);
            this.define.Click += new global::System.EventHandler(action.DoDefine);
            this.clear.Click += new global::System.EventHandler(action.DoClear);
            this.sure.Click += new global::System.EventHandler(action.DoSure);
            this.cancel.Click += new global::System.EventHandler(action.DoCancel);
        }
    }
}

#pragma warning restore 1591
