/*
 * Binds a page service proxy to the AddStaticAreaFieldService ajax endpoint without adding any
 * calls.
 */
namespace Galbenia.IxveRix.UI.Proxy
{
    using Galbenia.Net;

    public class AddStaticAreaFieldServiceProxy : PageServiceProxy
    {
        public AddStaticAreaFieldServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.UI.AddStaticAreaFieldService.ajax")
        {
        }
    }
}
