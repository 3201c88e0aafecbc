using System;
using System.Windows.Browser;

namespace Galbenia.Common
{
    /// <summary>
    ///     浏览器宿主的辅助方法：站点地址与 URL。
    /// </summary>
    public static class BrowserUtils
    {
        /// <summary>
        ///     站点根地址，以“/”结尾：宿主页面地址去掉查询串和页面文件名。
        /// </summary>
        public static string SitePath
        {
            get
            {
                string url = HtmlPage.Document.DocumentUri.GetLeftPart(UriPartial.Path);
                return url.Substring(0, url.LastIndexOf('/') + 1);
            }
        }

        /// <summary>
        ///     把以“~/”开头的地址换成站点下的完整地址；其他地址原样返回。
        /// </summary>
        public static string ConvertUrl(string url)
        {
            if (url != null && url.StartsWith("~/", StringComparison.Ordinal))
            {
                return SitePath + url.Substring(2);
            }

            return url;
        }

        /// <summary>
        ///     系统界面页面（站点的 _Sys/UI/ 下）的完整地址。
        /// </summary>
        public static string GetSysUIUrl(string url)
        {
            return ConvertUrl("~/_Sys/UI/" + url);
        }

        /// <summary>
        ///     在地址后加一个查询参数，值经 URL 编码。
        /// </summary>
        public static string AddUrlParam(string url, string name, string value)
        {
            return url + (url.IndexOf('?') < 0 ? "?" : "&") + name + "=" + Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
