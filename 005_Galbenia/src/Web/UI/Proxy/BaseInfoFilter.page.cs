/*
 * Client proxy for the BaseInfoFilterService page service, which passes its fixed service path to
 * PageServiceProxy.
 */
using Galbenia.Collections;
using Galbenia.Data;
namespace Galbenia.Web.UI.Proxy
{
    public class BaseInfoFilterServiceProxy :
		Galbenia.Net.PageServiceProxy
    {
        public BaseInfoFilterServiceProxy() :
            base("Galbenia.XiWa/Galbenia.Web.UI.BaseInfoFilterService.ajax")
        {

        }
    }

}
