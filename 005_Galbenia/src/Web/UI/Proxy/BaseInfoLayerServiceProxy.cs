using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
	/// <summary>
	/// BaseInfoLayerServiceProxy
	/// </summary>
	public class BaseInfoLayerServiceProxy : PageServiceProxy
	{
        /// <summary>
        /// BaseInfoLayerServiceProxy
        /// </summary>
        public BaseInfoLayerServiceProxy()
            : base("Galbenia.XiWa/Galbenia.Web.UI.BaseInfoLayerService.ajax")
        {
        }
	}
}
