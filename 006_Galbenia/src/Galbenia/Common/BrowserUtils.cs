using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using Galbenia.Collections;
using Galbenia.Serialization.Json;

namespace Galbenia.Common
{
    /// <summary>
    ///     浏览器宿主的辅助方法：站点地址与 URL、启动参数、页面标题与状态栏。
    /// </summary>
    public static class BrowserUtils
    {
        private static IHashObject initParams;

        /// <summary>
        ///     插件的启动参数。看起来是 JSON 的值（数组、对象、true/false、数字）按 JSON 解出，其余为字符串。
        /// </summary>
        public static IHashObject InitParams
        {
            get
            {
                if (initParams == null)
                {
                    IHashObject result = new HashObject();
                    foreach (KeyValuePair<string, string> pair in Application.Current.Host.InitParams)
                    {
                        result[pair.Key] = ParseInitParam(pair.Value);
                    }
                    initParams = result;
                }
                return initParams;
            }
        }

        private static object ParseInitParam(string value)
        {
            string text = value == null ? string.Empty : value.Trim();
            if (text.StartsWith("[") || text.StartsWith("{") || text == "true" || text == "false")
            {
                return JavaScriptSerializer.CreateInstance().Deserialize<object>(text);
            }
            return value;
        }

        /// <summary>
        ///     是否在浏览器外运行（安装到桌面的插件）。
        /// </summary>
        public static bool IsRunningOutOfBrowser
        {
            get { return Application.Current.IsRunningOutOfBrowser; }
        }

        public static bool IsRunningInBrowser
        {
            get { return !IsRunningOutOfBrowser; }
        }

        /// <summary>
        ///     是否运行在 Galbenia 浏览器外壳中：外壳在用户代理中带上它的名字。
        /// </summary>
        public static bool IsRunningInGalbeniaBrowser
        {
            get
            {
                string userAgent = HtmlPage.BrowserInformation.UserAgent;
                return userAgent != null && userAgent.IndexOf("GalbeniaBrowser", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        ///     启动参数 debug 为 true 时为调试状态。
        /// </summary>
        public static bool IsDebugging
        {
            get { return InitParams.GetValue<bool>("debug", false); }
        }

        /// <summary>
        ///     页面标题。
        /// </summary>
        public static string DocumentTitle
        {
            get { return (string)HtmlPage.Document.GetProperty("title"); }
            set { HtmlPage.Document.SetProperty("title", value); }
        }

        /// <summary>
        ///     设置浏览器状态栏的文字。
        /// </summary>
        public static void SetWindowStatus(string text)
        {
            HtmlPage.Window.SetProperty("status", text);
        }

        /// <summary>
        ///     设置页面地址中的书签（# 之后的部分），null 为清除。
        /// </summary>
        public static void SetCurrentBookmark(string bookmark)
        {
            HtmlPage.Window.CurrentBookmark = bookmark ?? string.Empty;
        }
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
