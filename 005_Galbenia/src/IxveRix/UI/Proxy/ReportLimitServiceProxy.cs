using Galbenia.Windows.Controls;
using Galbenia.Net;
using Galbenia.Collections;

namespace Galbenia.IxveRix.UI.Proxy {
	/// <summary>
	/// 提供ReportLimitService.ajax服务的代理类
	/// </summary>
	public class ReportLimitServiceProxy : PageServiceProxy
	{
		/// <summary>
		/// 默认构造方法
		/// </summary>
		public ReportLimitServiceProxy() : base("Galbenia.XiWa/Galbenia.XiWa.UI.ReportLimitService.ajax") { }

		/// <summary>
		/// 保存数据
		/// </summary>
		/// <param name="data">需要保存的数据</param>
		/// <param name="onSuccess">服务器成功的回调函数</param>
		public void SaveData(IHashObject data, WebServiceSucceedEventHandler onSuccess)
		{
			// The payload is wrapped under the key "data", so the server side must read that key
			// rather than the top-level fields.
			this.Invoke("SaveData", new HashObject("data", data), onSuccess);
		}

		/// <summary>
		/// 获取数据
		/// </summary>
		/// <param name="onSuccess">服务器成功的回调函数</param>
		public void GetData(WebServiceSucceedEventHandler<IHashObject> onSuccess)
		{
			// Takes no arguments; the typed callback receives the stored data as an IHashObject.
			this.Invoke<IHashObject>("GetData",new HashObject(),onSuccess);
		}
	}
}
