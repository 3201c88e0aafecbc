/*
 * Proxy that only hands its fixed ajax service path to the PageServiceProxy base constructor.
 */
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
    public class SelfDataLayoutServiceProxy : PageServiceProxy
    {
        public SelfDataLayoutServiceProxy()
            : base("Galbenia.IxveRix/Galbenia.Web.UI.SelfDataLayoutService.ajax")
        {
        }
    }
}
