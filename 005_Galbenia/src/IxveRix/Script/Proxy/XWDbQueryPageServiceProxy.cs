/*
 * Binds the base page-service proxy to the XWDbQueryPageService ajax endpoint and adds no methods
 * of its own.
 */
using Galbenia.Net;

namespace Galbenia.IxveRix.Script.Proxy
{
    public class XWDbQueryPageServiceProxy : PageServiceProxy
    {
        public XWDbQueryPageServiceProxy()
            : base("Galbenia.IxveRix/Galbenia.IxveRix.Script.XWDbQueryPageService.ajax")
        {
        }
    }
}
