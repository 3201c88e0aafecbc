/*
 * Binds a page service proxy to the CustomFieldService ajax endpoint. GetNumberConfig sends an
 * empty parameter set and passes the returned hash object to onSuccess.
 */
namespace Galbenia.IxveRix.UI.Proxy
{
    using Galbenia.Collections;
    using Galbenia.Net;

    public class CustomFieldServiceProxy : PageServiceProxy
    {
        public CustomFieldServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.UI.CustomFieldService.ajax")
        {
        }

        public void GetNumberConfig(WebServiceSucceedEventHandler<IHashObject> onSuccess)
        {
            IHashObject parameters = new HashObject();
            // The last argument is null, so only a success callback is supplied.
            base.Invoke<IHashObject>("GetNumberConfig", parameters, onSuccess, null);
        }
    }
}
