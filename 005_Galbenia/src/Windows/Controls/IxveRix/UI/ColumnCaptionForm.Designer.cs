#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class ColumnCaptionForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "colCaption" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit colCaption;
        /// <summary>
        /// Gets the control named "btnOk" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.OkButton btnOk;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.colCaption = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("colCaption");
            this.btnOk = this.GetControl<global::Galbenia.Windows.Controls.OkButton>("btnOk");
            
            ColumnCaptionAction action = (ColumnCaptionAction)this.Action;
            
        }
    }
}

#pragma warning restore 1591
