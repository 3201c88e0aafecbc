/*
 * Client proxy for the user column edit service endpoint. It gets the numeric column settings from
 * the server and passes the reply to a callback.
 */
using Galbenia.Net;
using Galbenia.Collections;

namespace Galbenia.IxveRix.UI.Proxy {
	/// <summary>
	/// 定义成JS方便调用的类
	/// </summary>
	public class UserColumnEditServiceProxy : PageServiceProxy {
		/// <summary>
		/// 默认构造方法
		/// </summary>
		public UserColumnEditServiceProxy()
			: base("Galbenia.XiWa/Galbenia.XiWa.UI.UserColumnEditService.ajax") {
		}

		/// <summary>
		/// 获取数值列设置
		/// </summary>
		/// <param name="onSuccess">成功的回调函数</param>
		public void GetNumberConfig(WebServiceSucceedEventHandler<IHashObject> onSuccess)
		{
			// The call takes no arguments, so an empty HashObject is sent, and the server's reply
			// goes to onSuccess.
			base.Invoke("GetNumberConfig", new HashObject(),onSuccess);
		}
	}
}
