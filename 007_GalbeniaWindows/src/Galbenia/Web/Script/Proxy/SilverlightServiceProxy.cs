using Galbenia.Net;
using Galbenia.Collections;
using System.Collections.Generic;
using System.Collections;
namespace Galbenia.Web.Script.Proxy
{
	/// <summary>
	/// Represent a web service proxy class for <see cref="Galbenia.Web.Script.SilverlightService"/>.
	/// </summary>
	public class SilverlightServiceProxy : WebServiceProxy
	{
		/// <summary>
		/// Initializes a new instance of <see cref="SilverlightServiceProxy"/> using default url.
		/// </summary>
		public SilverlightServiceProxy() : base("Galbenia.Web/Galbenia.Web.Script.SilverlightService.ajax") {}
		
		/// <summary>
		/// Web service <see cref="Galbenia.Web.Script.SilverlightService.GetChartData"/> proxy method with completed handler parameter.
		/// </summary>
		public void GetChartData(string chartId, Galbenia.Collections.IHashObject queryParams, WebServiceSucceedEventHandler<object> onSuccess, WebServiceFailedEventHandler onFailure)
		{
			// The method and parameter names must match the server method exactly, since they are
			// sent as the call name and argument keys.
			string methodName = "GetChartData";
			string[] paramNames = new string[]{"chartId","queryParams"};
            // Asynchronous: the result comes only through onSuccess or onFailure, never as a
            // return value.
            base.Invoke<object>(methodName, new HashObject(paramNames, new object[]{chartId, queryParams}), onSuccess, onFailure);
		}
		
		/// <summary>
		/// Web service <see cref="Galbenia.Web.Script.SilverlightService.GetResourceText"/> proxy method.
		/// </summary>
		public string GetResourceText(string assemblyName, string url)
		{
			string methodName = "GetResourceText";
			string[] paramNames = new string[]{"assemblyName","url"};
			// Unlike the other methods this call returns its result directly, so the caller waits
			// for the server's answer.
			return (string)base.Invoke<string>(methodName, new HashObject(paramNames, new object[]{assemblyName, url}));
		}
		
		/// <summary>
		/// Web service <see cref="Galbenia.Web.Script.SilverlightService.GetRootFolders"/> proxy method with completed handler parameter.
		/// </summary>
		public void GetRootFolders(string productKey, string defaultFolder, WebServiceSucceedEventHandler<Galbenia.Collections.IHashObject> onSuccess, WebServiceFailedEventHandler onFailure)
		{
			string methodName = "GetRootFolders";
			string[] paramNames = new string[]{"productKey","defaultFolder"};
            // Folder calls are scoped by productKey, so the same folder name can differ between
            // products.
            base.Invoke<Galbenia.Collections.IHashObject>(methodName, new HashObject(paramNames, new object[]{productKey, defaultFolder}), onSuccess, onFailure);
		}
		
		/// <summary>
		/// Web service <see cref="Galbenia.Web.Script.SilverlightService.GetSubFolders"/> proxy method with completed handler parameter.
		/// </summary>
		public void GetSubFolders(string productKey, string parentFolder, WebServiceSucceedEventHandler<IList> onSuccess, WebServiceFailedEventHandler onFailure)
		{
			string methodName = "GetSubFolders";
			string[] paramNames = new string[]{"productKey","parentFolder"};
            base.Invoke<IList>(methodName, new HashObject(paramNames, new object[]{productKey, parentFolder}), onSuccess, onFailure);
		}
		
		/// <summary>
		/// Web service <see cref="Galbenia.Web.Script.SilverlightService.GetFolderFiles"/> proxy method with completed handler parameter.
		/// </summary>
		public void GetFolderFiles(string productKey, string folder, WebServiceSucceedEventHandler<IList> onSuccess, WebServiceFailedEventHandler onFailure)
		{
			string methodName = "GetFolderFiles";
			string[] paramNames = new string[]{"productKey","folder"};
            base.Invoke<IList>(methodName, new HashObject(paramNames, new object[]{productKey, folder}), onSuccess, onFailure);
		}
	}
	
}
