/*
 * Client stub for a business-parameter configuration service. The constructor fixes the .ajax
 * service path passed to PageServiceProxy, and both overloads send one operation name with a
 * single-entry argument map. One overload delivers the object result to a handler, and the other
 * returns it.
 */
using Galbenia.Net;
using Galbenia.Collections;
namespace Galbenia.IxveRix.UI.Proxy
{
	/// <summary>
	/// BusinessParamsConfigServiceProxy
	/// </summary>
	public class BusinessParamsConfigServiceProxy : PageServiceProxy
	{
        /// <summary>
        /// BusinessParamsConfigServiceProxy
        /// </summary>
        public BusinessParamsConfigServiceProxy()
            : base("Galbenia.XiWa/Galbenia.XiWa.UI.BusinessParamsConfigService.ajax")
        {
        }

        #region GetBusinessDataParams

		/// <summary>
		/// GetBusinessDataParams
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.UI.BusinessParamsConfigService.GetBusinessDataParams]</para>
		/// </summary>
		/// <param name="businessDataName"></param>
		/// <param name="onSuccess"></param>
		public void GetBusinessDataParams(
			string businessDataName,
			WebServiceSucceedEventHandler<object>  onSuccess)
		{
            // The key businessDataName is a hand-written string, so renaming the parameter does
            // not change it. The result is typed only as object.
            base.Invoke<object>(
				"GetBusinessDataParams",
				new HashObject(
					new string[]{"businessDataName"},
					new object[]{businessDataName}),onSuccess);
		}

		/// <summary>
		/// GetBusinessDataParams
        /// <para>服务异步方法调用</para>
        /// <para>方法:[Galbenia.XiWa.UI.BusinessParamsConfigService.GetBusinessDataParams]</para>
		/// </summary>
		/// <param name="businessDataName"></param>
		public object  GetBusinessDataParams(
			string businessDataName)
		{
            // Builds the same single-entry map as the callback overload and returns the object
            // result directly, so callers must cast it.
            return base.Invoke<object>(
				"GetBusinessDataParams",
				new HashObject(
					new string[]{"businessDataName"},
					new object[]{businessDataName}));
		}

        #endregion

	}
}
