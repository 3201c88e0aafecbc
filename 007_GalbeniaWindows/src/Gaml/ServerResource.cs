/*
 * Fetches the text of a resource file from the server, by assembly name and URL, through a
 * SilverlightServiceProxy; a shortcut uses the default form assembly, and GamlReader calls
 * GetResourceText when GAML must be downloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Web.Script.Proxy;

namespace Galbenia.Windows.Gaml
{
    public static class ServerResource
    {
        /// <summary>
        /// 获取指定文件的 String 。
        /// </summary>
        /// <param name="url">文件Url地址。</param>
        /// <returns>指定文件内容的 String。</returns>
        public static string GetDefaultAssemblyResourceText(string url)
        {
            // 获取GAML装配件    
            string assemblyName = Galbenia.Windows.Controls.Form.DefaultAssemblyName;
            return GetResourceText(assemblyName, url);
        }

        internal static string GetResourceText(string assemblyName, string url)
        {
            string gamlString;
            // A new proxy is created for every call, and the text comes back directly as the
            // call's return value.
            SilverlightServiceProxy gamlWebService = new SilverlightServiceProxy();
            gamlString = gamlWebService.GetResourceText(assemblyName, url);
            return gamlString;
        }
    }
}
