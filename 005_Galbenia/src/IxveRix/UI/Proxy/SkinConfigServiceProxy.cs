/*
 * Client proxy for the server skin configuration service. Each method passes its service method
 * name and a HashObject that maps parameter names to values to the inherited Invoke, together with
 * the success callback.
 */
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.IxveRix.UI.Proxy
{
	public class SkinConfigServiceProxy : PageServiceProxy
	{
		public SkinConfigServiceProxy() : base("Galbenia.XiWa/Galbenia.XiWa.UI.SkinConfigService.ajax")
		{
		}

		/// <summary>
		/// The data hash is wrapped under the key "data", so the server sees a single parameter.
		/// </summary>
		public void SaveSkin(IHashObject data, WebServiceSucceedEventHandler onSuccess)
		{
			Invoke("SaveSkin", new HashObject(new string[]{"data"}, new object[]{data}), onSuccess, null);
		}

		/// <summary>
		/// The call takes no arguments, so an empty HashObject is sent.
		/// </summary>
		public void GetAllSkinName(WebServiceSucceedEventHandler<IHashObject> onSuccess)
		{
			Invoke<IHashObject>("GetAllSkinName", new HashObject(), onSuccess, null);
		}

		public void GetCurrentSkin(string skinFlag, WebServiceSucceedEventHandler<IHashObject> onSuccess)
		{
			Invoke<IHashObject>("GetCurrentSkin", new HashObject(new string[]{"skinFlag"}, new object[]{skinFlag}), onSuccess, null);
		}

		public void GetAllSkin(WebServiceSucceedEventHandler<IHashObject> onSuccess)
		{
			Invoke<IHashObject>("GetAllSkin", new HashObject(), onSuccess, null);
		}
	}
}
