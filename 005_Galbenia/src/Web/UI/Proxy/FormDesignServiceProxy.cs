/*
 * Wraps calls to a remote service at a fixed ajax path, with asynchronous and synchronous
 * variants. Each method packs its arguments into a HashObject keyed by parameter name and hands it
 * to the inherited Invoke. Asynchronous calls deliver their result through the supplied callback,
 * and synchronous calls return an IList directly. SaveConfig exists only in its asynchronous form.
 */
using System.Collections;
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
    public class FormDesignServiceProxy : PageServiceProxy
    {
        public FormDesignServiceProxy()
            : base("Galbenia.XiWa/Galbenia.Web.UI.FormDesignService.ajax")
        {
        }

        /// <summary>
        /// 异步GetBaseInfoConfig
        /// </summary>
        public void GetBaseInfoConfig(string typeName, WebServiceSucceedEventHandler<IList> onSuccess)
        {
            string methodName = "GetBaseInfoConfig";
            // Names pair with the values array by position, so both arrays must list parameters in
            // the same order.
            string[] fieldNames = new string[] { "typeName" };
            base.Invoke<IList>(methodName, new HashObject(fieldNames, new object[] { typeName }), onSuccess, null);
        }

        /// <summary>
        /// 同步GetBaseInfoConfig
        /// </summary>
        public IList GetBaseInfoConfig(string typeName)
        {
            string methodName = "GetBaseInfoConfig";
            string[] fieldNames = new string[] { "typeName" };
            return base.Invoke<IList>(methodName, new HashObject(fieldNames, new object[] { typeName }));
        }

        /// <summary>
        /// 异步GetBusinessDataNames
        /// </summary>
        public void GetBusinessDataNames(WebServiceSucceedEventHandler<IList> onSuccess)
        {
            string methodName = "GetBusinessDataNames";
            // An empty HashObject is sent because the service method takes no arguments.
            base.Invoke<IList>(methodName, new HashObject(), onSuccess, null);
        }

        /// <summary>
        /// 同步GetBusinessDataNames
        /// </summary>
        public IList GetBusinessDataNames()
        {
            string methodName = "GetBusinessDataNames";
            return base.Invoke<IList>(methodName, new HashObject());
        }

        /// <summary>
        /// 异步SaveConfig
        /// </summary>
        public void SaveConfig(string typeName, object data, WebServiceSucceedEventHandler onSuccess)
        {
            string methodName = "SaveConfig";
            // The data object is passed through unchanged alongside the type name.
            string[] fieldNames = new string[] { "typeName", "data" };
            base.Invoke(methodName, new HashObject(fieldNames, new object[] { typeName, data }), onSuccess, null);
        }
    }
}
