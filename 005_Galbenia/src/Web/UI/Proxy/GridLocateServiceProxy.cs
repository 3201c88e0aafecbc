/*
 * Client proxy for a grid-locate page service with one call. GetFirstRowPos packs its two
 * arguments into a named hash and delivers the integer result through the success callback.
 */
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
    public class GridLocateServiceProxy : PageServiceProxy
    {
        public GridLocateServiceProxy()
            : base("Galbenia.XiWa/Galbenia.Web.UI.GridLocateService.ajax")
        {
        }

        public void GetFirstRowPos(string pagerId, IHashObject searchInfo, WebServiceSucceedEventHandler<int> onSuccess)
        {
            IHashObject args = new HashObject(new string[] { "pagerId", "searchInfo" }, new object[] { pagerId, searchInfo });
            Invoke<int>("GetFirstRowPos", args, onSuccess, (WebServiceFailedEventHandler)null);
        }
    }
}
