/*
 * Gives pages a service proxy whose base is built with the fixed service path shown.
 */
namespace Galbenia.Web.UI.Proxy
{
    public class DateDistributingReportServiceProxy : Galbenia.Net.PageServiceProxy
    {
        public DateDistributingReportServiceProxy() : base("Galbenia.XiWa/Galbenia.Web.UI.DateDistributingReportService.ajax") 
	    { 
	    } 
    }
}
