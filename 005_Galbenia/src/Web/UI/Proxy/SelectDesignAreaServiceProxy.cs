/*
 * Proxy that only hands its fixed ajax service path to the PageServiceProxy base constructor.
 */
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
    public class SelectDesignAreaServiceProxy : PageServiceProxy
    {
        public SelectDesignAreaServiceProxy()
            : base("Galbenia.IxveRix/Galbenia.Web.UI.SelectDesignAreaService.ajax")
        {
        }
    }
}
