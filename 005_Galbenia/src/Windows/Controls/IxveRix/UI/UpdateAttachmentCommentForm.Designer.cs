#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class UpdateAttachmentCommentForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "title" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Label title;
        /// <summary>
        /// Gets the control named "Comment" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit Comment;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.title = this.GetControl<global::Galbenia.Windows.Controls.Label>("title");
            this.Comment = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("Comment");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            global::Galbenia.Windows.Controls.Button __button2 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button2");
            
            UpdateAttachmentCommentAction action = (UpdateAttachmentCommentAction)this.Action;
            
            
            __button1.Click += new global::System.EventHandler(action.DoSave);
            __button2.Click += new global::System.EventHandler(action.DoCancel);
        }
    }
}

#pragma warning restore 1591
