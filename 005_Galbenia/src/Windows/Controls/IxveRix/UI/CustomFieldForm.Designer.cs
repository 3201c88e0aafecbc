#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class CustomFieldForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "textFieldName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit textFieldName;
        /// <summary>
        /// Gets the control named "textDataSourceName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit textDataSourceName;
        /// <summary>
        /// Gets the control named "dropFieldKind" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit dropFieldKind;
        /// <summary>
        /// Gets the control named "sure" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button sure;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.textFieldName = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("textFieldName");
            this.textDataSourceName = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("textDataSourceName");
            this.dropFieldKind = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("dropFieldKind");
            this.sure = this.GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            
            CustomFieldAction action = (CustomFieldAction)this.Action;
            
            
            this.sure.Click += new global::System.EventHandler(action.Sure_Click);
        }
    }
}

#pragma warning restore 1591
