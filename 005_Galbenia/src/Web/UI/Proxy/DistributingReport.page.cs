/*
 * Client proxy for the DistributingReportService page service, which hands its fixed service path
 * to the PageServiceProxy base.
 */
using Galbenia.Collections;
using Galbenia.Data;
namespace Galbenia.Web.UI.Proxy
{
    public class DistributingReportServiceProxy :
		Galbenia.Net.PageServiceProxy
    {
        public DistributingReportServiceProxy() :
            base("Galbenia.XiWa/Galbenia.Web.UI.DistributingReportService.ajax")
        {

        }
    }

}
