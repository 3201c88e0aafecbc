using Galbenia.Web.UI;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy {
    /// <summary>
    /// 给DateGroupService.ajax通过JSON访问提供强类型视为
    /// </summary>
	public class DateGroupServiceProxy : PageServiceProxy {
		/// <summary>
		/// 默认构造方法
		/// </summary>
		public DateGroupServiceProxy()
			: base("Galbenia.XiWa/Galbenia.Web.UI.DateGroupService.ajax") {
		}
	}
}
