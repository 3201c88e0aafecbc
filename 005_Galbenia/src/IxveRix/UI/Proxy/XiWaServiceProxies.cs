/*
 * Declares three client proxies for page services. Each one adds nothing to PageServiceProxy
 * except passing its own fixed service path to the base constructor, so every call goes through
 * the inherited members.
 */
using Galbenia.Net;

namespace Galbenia.IxveRix.UI.Proxy
{
    public class ReportLimitPasswordServiceProxy : PageServiceProxy
    {
        public ReportLimitPasswordServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.UI.ReportLimitPasswordService.ajax")
        {
        }
    }

    public class InterfaceConfigWayEditServiceProxy : PageServiceProxy
    {
        public InterfaceConfigWayEditServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.UI.InterfaceConfigWayEditService.ajax")
        {
        }
    }

    public class GridFilterExServiceProxy : PageServiceProxy
    {
        public GridFilterExServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.UI.GridFilterExService.ajax")
        {
        }
    }
}
