/*
 * Client proxy for the server number configuration service, with one save call in two forms. One
 * form takes a success callback; the other omits it and uses the shorter Invoke overload.
 */
using System.Collections;
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
	public class NumberConfigServiceProxy : PageServiceProxy
	{
		public NumberConfigServiceProxy() : base("Galbenia.XiWa/Galbenia.Web.UI.NumberConfigService.ajax")
		{
		}

		/// <summary>
		/// The list is sent under the parameter name "numberTypesInfos", and onSuccess is passed to
		/// Invoke.
		/// </summary>
		public void SaveNumberTypesInfo(IList numberTypesInfos, WebServiceSucceedEventHandler onSuccess)
		{
			Invoke("SaveNumberTypesInfo", new HashObject(new string[]{"numberTypesInfos"}, new object[]{numberTypesInfos}), onSuccess, null);
		}

		public void SaveNumberTypesInfo(IList numberTypesInfos)
		{
			Invoke("SaveNumberTypesInfo", new HashObject(new string[]{"numberTypesInfos"}, new object[]{numberTypesInfos}));
		}
	}
}
