/*
 * Calls two server operations on the CustomProcedureService ajax endpoint through the base proxy's
 * Invoke. Each call wraps its single argument in a one-entry hash keyed by the server parameter
 * name.
 */
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.IxveRix.UI.Proxy
{
    public class CustomProcedureServiceProxy : PageServiceProxy
    {
        public CustomProcedureServiceProxy()
            : base("Galbenia.IxveRix/Galbenia.IxveRix.UI.CustomProcedureService.ajax")
        {
        }

        public void AlterProcedure(IHashObject data, WebServiceSucceedEventHandler onSuccess)
        {
            IHashObject parameters = new HashObject(new string[] { "data" }, new object[] { data });
            // No failure handler is passed, so the caller only hears back through onSuccess.
            this.Invoke("AlterProcedure", parameters, onSuccess, (WebServiceFailedEventHandler)null);
        }

        public void RevertProcedure(string procedureName, WebServiceSucceedEventHandler onSuccess)
        {
            IHashObject parameters = new HashObject(new string[] { "procedureName" }, new object[] { procedureName });
            this.Invoke("RevertProcedure", parameters, onSuccess, (WebServiceFailedEventHandler)null);
        }
    }
}
