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
        ///     浏览器是否为 IE：用户代理中带有 MSIE（IE 10 及以前）或 Trident（IE 11）。
        /// </summary>
        public static bool IsIE
        {
            get
            {
                string userAgent = HtmlPage.BrowserInformation.UserAgent;
                return userAgent != null && (userAgent.IndexOf("MSIE", StringComparison.OrdinalIgnoreCase) >= 0
                    || userAgent.IndexOf("Trident", StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        /// <summary>
        ///     是否为 64 位 Windows：用户代理中带有 Win64（64 位浏览器）或 WOW64（64 位系统上的 32 位浏览器）。
        /// </summary>
        public static bool Is64System
        {
            get
            {
                string userAgent = HtmlPage.BrowserInformation.UserAgent;
                return userAgent != null && (userAgent.IndexOf("Win64", StringComparison.OrdinalIgnoreCase) >= 0
                    || userAgent.IndexOf("WOW64", StringComparison.OrdinalIgnoreCase) >= 0);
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
        ///     在页面中加入 ActiveX 控件（classid 为 clsid 的 object 元素）并返回它的脚本对象。
        ///     控件没有安装时，返回的仍是这个元素，它的属性都为 null（调用者据此判断是否安装），调用其方法则出错。
        /// </summary>
        public static ScriptObject CreateOcx(string clsid)
        {
            HtmlElement element = HtmlPage.Document.CreateElement("object");
            element.SetStyleAttribute("width", "0px");
            element.SetStyleAttribute("height", "0px");
            element.SetAttribute("classid", "clsid:" + clsid);
            HtmlPage.Document.Body.AppendChild(element);
            return element;
        }

        /// <summary>
        ///     以模式对话框打开 url（宽 width、高 height 像素），等对话框关闭后返回它的 returnValue。
        /// </summary>
        public static object ShowModalDialog(string url, int width, int height)
        {
            string features = string.Format("dialogWidth:{0}px;dialogHeight:{1}px;center:yes;help:no;status:no", width, height);
            return HtmlPage.Window.Invoke("showModalDialog", url, null, features);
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

        #region 页面跳转

        /// <summary>
        ///     在新的浏览器窗口中打开 url（如附件的下载地址）。
        /// </summary>
        public static void Navigate(string url)
        {
            HtmlPage.Window.Navigate(new Uri(url, UriKind.RelativeOrAbsolute), "_blank");
        }

        #endregion
    }
}
