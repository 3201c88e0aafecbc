/*
 * Declares client proxies for server page services, and each constructor binds its proxy to one
 * fixed ".ajax" service path through the PageServiceProxy base. The proxies add no members of
 * their own except the custom report config proxy. That proxy wraps three remote calls: it packs
 * the arguments into a HashObject keyed by parameter name and passes the success callback to
 * Invoke.
 */
using System;
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
    public class ColumnCaptionServiceProxy : PageServiceProxy
    {
        public ColumnCaptionServiceProxy()
            : base("Galbenia.XiWa/Galbenia.Web.UI.ColumnCaptionService.ajax")
        {
        }
    }
}

namespace Galbenia.IxveRix.UI.Proxy
{
	public class SelfDataTypeServiceProxy : PageServiceProxy 
	{
		public SelfDataTypeServiceProxy()
			: base("Galbenia.XiWa/Galbenia.XiWa.UI.SelfDataTypeService.ajax") 
		{ 
		}
	}

	public class MainMenuConfigServiceProxy : PageServiceProxy
	{
		public MainMenuConfigServiceProxy()
			: base("Galbenia.XiWa/Galbenia.XiWa.UI.MainMenuConfigService.ajax")
		{

		}
	}

	public class CustomReportFieldsConfigServiceProxy : PageServiceProxy
	{
		public CustomReportFieldsConfigServiceProxy()
			: base("Galbenia.XiWa/Galbenia.XiWa.UI.CustomReportFieldsConfigService.ajax")
		{

		}
	}
}

namespace Galbenia.Web.UI.Proxy
{
	public class CustomReportConfigServiceProxy : PageServiceProxy
	{
		public CustomReportConfigServiceProxy()
			: base("Galbenia.XiWa/Galbenia.Web.UI.CustomReportConfigService.ajax")
		{

		}

		/// <summary>
		/// Sends the upload description under the key "fileInfo"; the server's answer comes back as
		/// an IHashObject through onSuccess.
		/// </summary>
		public void SaveUploadData(IHashObject fileInfo, WebServiceSucceedEventHandler<IHashObject> onSuccess)
		{
			Invoke<IHashObject>("SaveUploadData", new HashObject(new string[] { "fileInfo" }, new object[] { fileInfo }),
				onSuccess,
				null);
		}

		/// <summary>
		/// Asks the service to delete the named procedure, using a callback without a result.
		/// </summary>
		public void DeleteProc(string procedureName, WebServiceSucceedEventHandler onSuccess) {
			Invoke(
                 "DeleteProc", new HashObject(
                 new String[] { "procedureName" },
                 new Object[] { procedureName }),
                 onSuccess, null);
		}

		/// <summary>
		/// The five key names must match the server method's parameter names because arguments
		/// travel by name. isAddState is sent as a string while isSystemReport stays a bool.
		/// </summary>
		public void SaveData(string procedureName, string caption, string reportInfo, string isAddState, bool isSystemReport, WebServiceSucceedEventHandler onSuccess)
		{
			Invoke(
                 "SaveData", new HashObject(
                 new String[] { "procedureName", "caption", "reportInfo", "isAddState", "isSystemReport" },
                 new Object[] { procedureName, caption, reportInfo, isAddState, isSystemReport }),
                 onSuccess, null);
		}
	}
}
