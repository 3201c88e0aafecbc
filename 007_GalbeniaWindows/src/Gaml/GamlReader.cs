/*
 * Loads a GAML form. It fetches the GAML text for a URL, compiles it to XAML through Gaml, builds
 * the Form with XamlReader, attaches the expression list and, when asked, constructs a page
 * action. The static constructor registers the tag libraries and calls TagLibrary.Init before any
 * loading can run, and calling the empty Init method is enough to trigger it. The text is
 * downloaded from the server when running in the browser with the assembly listed in the
 * resourceAssemblies init parameter; otherwise it is read from resources embedded in the assembly.
 */
using System;
using System.IO;
using System.Windows;
using Galbenia.Collections;
using System.Windows.Browser;
using Galbenia.Windows.Controls;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Common;
using System.Windows.Resources;
using System.Windows.Markup;
using Galbenia.Web.Script.Proxy;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// Gaml阅读器。
    /// </summary>
    public static class GamlReader
    {
        /// <summary>
        /// 注册标签库。
        /// </summary>
        static GamlReader()
        {
            TagLibrary.Register(DefaultTagLibrary.Instance);
            TagLibrary.Register(ExtensionsTagLibrary.Instance);
            TagLibrary.Register(XiWaTagLibrary.Instance);
            TagLibrary.Init();
        }

        internal static void Init()
        {
        }

        /// <summary>
        /// 传入窗体的url載入gaml的窗体檔。
        /// </summary>
        /// <typeparam name="TForm">窗体类型，如果载入的窗体不是该类型，就会抛出一个异常。</typeparam>
        /// <param name="url">窗体的url。</param>
        /// <returns>返回窗体。</returns>
        public static TForm LoadForm<TForm>(string url)
        {
            // 载入窗体
            object o = LoadForm(typeof(TForm).Assembly, url, false);
            // 进行转换
            if (!(o is TForm))
                throw new GamlException(string.Format("表单的类型 {0} 不是要求的 {1}", o.GetType().Name, typeof(TForm).Name));
            // Reached only when the loaded form is a TForm, so the cast cannot fail.
            return (TForm)o;
        }

        /// <summary>
        /// 传入装配件、url地址并载入gaml的窗体档。
        /// </summary>
        /// <param name="assembly">窗体的装配件</param>
        /// <param name="url">窗体的url</param>
        /// <param name="needCreateAction">是否需要创建Action实例</param>
        /// <returns>返回窗体。</returns>
        internal static Form LoadForm(Assembly assembly, string url, bool needCreateAction)
        {
            // Environment.TickCount counts milliseconds; the difference taken at the end, stored
            // as ClientElapsedUI, covers fetching, compiling and XAML loading.
            int startTickCount = Environment.TickCount;
            // 载入窗体
            string assemblyName = ReflectionUtils.GetAssemblyName(assembly);
            string gamlString;

            IList list = BrowserUtils.InitParams.GetValue<IList>("resourceAssemblies");

            // 浏览器启动、并且装配件列表中包含此装配件
            bool flag1 = !BrowserUtils.IsRunningOutOfBrowser && list != null && list.Contains(assemblyName);

            if (flag1)
            {
                // The browser status text shows the URL only while the download call runs and is
                // cleared straight after.
                BrowserUtils.SetWindowStatus("正在下载 " + url);
                gamlString = ServerResource.GetResourceText(assemblyName, url);
                BrowserUtils.SetWindowStatus(string.Empty);
            }
            else
            {
                // Assembly App and url forms/Edit.gaml give the embedded resource path
                // "/App;Component/forms/Edit.gaml".
                string fullUrl = string.Format("/{0};Component/{1}", assemblyName, url);
                gamlString = GetGaml(fullUrl);
            }

            int dotIndex;
            string fullGamlName = null;
            string gamlNamepace;

            // 计算gaml的完整名字
            if (assemblyName != null)
            {
                fullGamlName = assemblyName;
                // The namespace comes from the URL's folder: assembly App and url
                // "forms/orders/Edit.gaml" give "App.forms.orders"; a url without / leaves just
                // "App", and a null assembly name leaves the name null.
                dotIndex = url.LastIndexOf('/');
                if (dotIndex >= 0)
                {
                    gamlNamepace = url.Substring(0, dotIndex);
                    if (!string.IsNullOrEmpty(gamlNamepace))
                        fullGamlName = fullGamlName + '.' + gamlNamepace.Replace('/', '.');
                }
            }

            Gaml gaml = new Gaml(gamlString);
            gaml.NamespaceFromUrl = fullGamlName;
            gaml.ActionAssembly = assembly;

            // 编译 gaml 为 xaml
            string xamlString = gaml.ToXaml();
            Form form;
            try
            {
                form = (Form)XamlReader.Load(xamlString);
            }
            catch (XamlParseException exception)
            {
                // XAML parse errors are rethrown as AbortException with the offending line of the
                // generated XAML, because the reported positions refer to the compiled XAML, not
                // the GAML source.
                throw new AbortException(GetParseErrorMessage(xamlString, exception));
            }

            form.Url = url;
            form.ExpressionList = gaml.ExpressionList;

            // 创建Action
            if (needCreateAction && gaml.ActionType != null)
            {
                // The action type is constructed with the form as its only constructor argument,
                // and only then is it checked to derive from PageAction.
                object obj = Activator.CreateInstance(gaml.ActionType, new object[] { form });
                if (!(obj is PageAction))
                    throw new GamlException(string.Format("{0} 没有从 PageAction 继承", obj.GetType().Name));
            }
            form.ClientElapsedUI = Environment.TickCount - startTickCount;
            return form;
        }

        private static string GetParseErrorMessage(string xamlString, XamlParseException e)
        {
            string[] lines = xamlString.Split('\n');
            string line = xamlString;
            if (e.LineNumber > 0 && e.LineNumber <= lines.Length)
            {
                line = lines[e.LineNumber - 1];
                if (e.LinePosition > 0)
                {
                    // 在前面空格的地方加上 -，以便定位完整
                    string positioner = (e.LinePosition > 1 ? new String('-', e.LinePosition - 1) : null) + '\v';
                    line = line + '\n' + positioner;
                }
            }
            return "gaml语法错，" + e.Message + "\n\n" + line;
        }

        /// <summary>
        /// 获取gaml
        /// </summary>
        /// <param name="fullUrl"></param>
        /// <returns></returns>
        private static string GetGaml(string fullUrl)
        {
            // The relative URI is resolved by Application.GetResourceStream; a null result means
            // there is no such resource, and the error names the full URI.
            StreamResourceInfo resourceInfo = Application.GetResourceStream(new Uri(fullUrl, UriKind.Relative));
            if (resourceInfo == null)
                throw new GamlException("找不到 " + fullUrl);

            using (StreamReader sr = new StreamReader(resourceInfo.Stream))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
