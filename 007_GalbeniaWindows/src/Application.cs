/*
 * Subclass of the platform application that attaches its own Startup and unhandled-exception
 * handlers in the constructor. On startup it prepares themes, Gaml, client settings, the report
 * and web-service hooks and the default form assembly. It then builds a main window sized to the
 * host's content, shows it, and only then calls the overridable DoStartup.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows
{
    /// <summary>
    /// 程序的基类。启动时载入皮肤、注册 Gaml 标签库、以程序的装配件为窗体的默认装配件，然后调用 DoStartup。
    /// </summary>
    public class Application : System.Windows.Application
    {
        public Application()
        {
            this.Startup += new StartupEventHandler(this.Application_Startup);
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.Application_DispatcherUnhandledException);
        }

        /// <summary>
        /// 承载程序的插件，含启动参数和显示区域的大小。
        /// </summary>
        public SilverlightHost Host
        {
            // The cast reaches the base class's Host; without it this getter would call itself.
            get { return ((System.Windows.Application)this).Host; }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Theme.Load(ClientSettings.DefaultSkinName);
            GamlReader.Init();
            XWClientSettings.Init();
            ReportAction.BusinessReportInterceptor = new Galbenia.Windows.Controls.IxveRix.Common.XWBusinessReportInterceptor();
            Form.DefaultAssembly = this.GetType().Assembly;
            WebServiceProxy.Progressor = new WebServiceProgressor();
            this.MainWindow = new Window
            {
                Width = this.Host.Content.ActualWidth,
                Height = this.Host.Content.ActualHeight,
                Content = UIUtils.ApplicationRootVisual
            };
            this.MainWindow.Show();
            // Runs last, so an override finds every hook above already installed and the main
            // window shown.
            this.DoStartup();
        }

        /// <summary>
        /// 未处理的异常（包括 AbortException 和服务回调中抛出的异常）显示给用户，程序不结束。
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            UIUtils.HandleException(e.Exception);
            // Marking the exception handled keeps the dispatcher from ending the application.
            e.Handled = true;
        }

        /// <summary>
        /// 显示第一个页面，由程序重写。
        /// </summary>
        protected virtual void DoStartup()
        {
        }
    }
}
