/*
 * Binds the base page-service proxy to the CustomReportService ajax endpoint and adds no methods
 * of its own.
 */
using Galbenia.Net;

namespace Galbenia.IxveRix.UI.Proxy
{
    public class CustomReportServiceProxy : PageServiceProxy
    {
        public CustomReportServiceProxy()
            : base("Galbenia.IxveRix/Galbenia.IxveRix.UI.CustomReportService.ajax")
        {
        }
    }
}
