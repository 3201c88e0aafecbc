/*
 * Client proxy for the XWSelfDataSelectorPageService page service, which hands its fixed service
 * path to the PageServiceProxy base.
 */
using Galbenia.Collections;
using Galbenia.Data;
namespace Galbenia.Web.UI.Proxy
{
    public class XWSelfDataSelectorPageServiceProxy :
		Galbenia.Net.PageServiceProxy
    {
        public XWSelfDataSelectorPageServiceProxy() :
            base("Galbenia.XiWa/Galbenia.Web.UI.XWSelfDataSelectorPageService.ajax")
        {

        }
    }

}
