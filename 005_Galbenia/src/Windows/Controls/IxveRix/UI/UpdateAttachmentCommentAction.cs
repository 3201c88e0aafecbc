/*
 * Hosts the form for editing an attachment comment, loaded from a GAML file by path. The
 * NewComment value fills the comment box when the action is initialized. The save handler copies
 * the edited text back into NewComment before calling the form's OK step and closing it. Cancel
 * closes the form and leaves NewComment as it was.
 */
using System;
using Galbenia.IxveRix;
using Galbenia.IxveRix.UI;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class UpdateAttachmentCommentAction : PageAction<UpdateAttachmentCommentForm,UpdateAttachmentCommentServiceProxy>
	{
		public UpdateAttachmentCommentAction ():base(){ }
		public UpdateAttachmentCommentAction (UpdateAttachmentCommentForm form):base(form) {}
		protected override UpdateAttachmentCommentForm CreateForm ()
		{
			return GamlReader.LoadForm<UpdateAttachmentCommentForm>("IxveRix/UI/UpdateAttachmentComment.gaml");
		}

		public override void Initialize ()
		{
			base.Initialize ();
			// The opener sets NewComment first: the box starts with the current comment
			Form.Comment.Text = newComment;
		}
		

		public string NewComment {
			get{
				return newComment;
			}
			set{
				newComment = value;
			}
		}

		private string newComment;

		internal void DoSave(object sender,EventArgs e){
		    // The text is copied before DoOk runs, so anything DoOk triggers already reads the
		    // edited comment from NewComment.
		    newComment = Form.Comment.Text;
			Form.DoOk();
			Form.Close ();
		}

		internal void DoCancel(object sender,EventArgs e){
			Form.Close ();
		}
	}
}
