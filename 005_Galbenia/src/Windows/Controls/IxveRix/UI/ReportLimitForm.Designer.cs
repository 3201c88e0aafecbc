#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class ReportLimitForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "printCount" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.CheckBox printCount;
        /// <summary>
        /// Gets the control named "radioAllCount" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButton radioAllCount;
        /// <summary>
        /// Gets the control named "allCount" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.NumberEdit allCount;
        /// <summary>
        /// Gets the control named "lableAllCount" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Label lableAllCount;
        /// <summary>
        /// Gets the control named "radioCustmorCount" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButton radioCustmorCount;
        /// <summary>
        /// Gets the control named "custmorCount" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.NumberEdit custmorCount;
        /// <summary>
        /// Gets the control named "labelCustmorCount" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Label labelCustmorCount;
        /// <summary>
        /// Gets the control named "inputPassword" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.CheckBox inputPassword;
        /// <summary>
        /// Gets the control named "password" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.PasswordEdit password;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.printCount = this.GetControl<global::Galbenia.Windows.Controls.CheckBox>("printCount");
            this.radioAllCount = this.GetControl<global::Galbenia.Windows.Controls.RadioButton>("radioAllCount");
            this.allCount = this.GetControl<global::Galbenia.Windows.Controls.NumberEdit>("allCount");
            this.lableAllCount = this.GetControl<global::Galbenia.Windows.Controls.Label>("lableAllCount");
            this.radioCustmorCount = this.GetControl<global::Galbenia.Windows.Controls.RadioButton>("radioCustmorCount");
            this.custmorCount = this.GetControl<global::Galbenia.Windows.Controls.NumberEdit>("custmorCount");
            this.labelCustmorCount = this.GetControl<global::Galbenia.Windows.Controls.Label>("labelCustmorCount");
            this.inputPassword = this.GetControl<global::Galbenia.Windows.Controls.CheckBox>("inputPassword");
            this.password = this.GetControl<global::Galbenia.Windows.Controls.PasswordEdit>("password");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            
            ReportLimitAction action = (ReportLimitAction)this.Action;
            
            
            this.printCount.Change += new global::System.EventHandler(action.PrintCount_Change);
            this.inputPassword.Change += new global::System.EventHandler(action.InputPassword_Change);
            __button1.Click += new global::System.EventHandler(action.Button_Sure);
        }
    }
}

#pragma warning restore 1591
