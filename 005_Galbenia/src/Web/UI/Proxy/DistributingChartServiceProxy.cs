using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
	/// <summary>
	/// DistributingChartServiceProxy
	/// </summary>
	public class DistributingChartServiceProxy : PageServiceProxy
	{
        /// <summary>
        /// DistributingChartServiceProxy
        /// </summary>
        public DistributingChartServiceProxy()
            : base("Galbenia.XiWa/Galbenia.Web.UI.DistributingChartService.ajax")
        {
        }
	}
}
