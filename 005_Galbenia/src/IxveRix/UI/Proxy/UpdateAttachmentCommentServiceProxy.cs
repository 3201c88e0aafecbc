/*
 * Client proxy bound to the UpdateAttachmentCommentService ajax endpoint, with all request
 * handling inherited from PageServiceProxy.
 */
namespace Galbenia.IxveRix.UI.Proxy
{
    using Galbenia.Net;
    
    
    public class UpdateAttachmentCommentServiceProxy : PageServiceProxy
    {
        
        public UpdateAttachmentCommentServiceProxy() : 
                base("Galbenia.XiWa/Galbenia.XiWa.UI.UpdateAttachmentCommentService.ajax")
        {
        }
    }
}
