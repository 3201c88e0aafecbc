using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Report.Common;
using System.Windows.Browser;
using Galbenia.Report.Kernel;
namespace Galbenia.Report
{
    /// <summary>
    /// Provides application specific behavior to supplement the default Application class.
    /// </summary>
    public class App : Galbenia.Windows.Application
    {
        /// <summary>
        /// Runs once before any App instance; the skin, host service and script object must be in
        /// place before startup navigation.
        /// </summary>
        static App()
        {
            ClientSettings.DefaultSkinName = "DeepBlue";
            UIUtils.HostService = new HostService();

            // Exposes the Facade to page script under the name "Facade"; registration must happen
            // before script calls it.
            HtmlPage.RegisterScriptableObject("Facade", new Facade());
            ClientSettings.AddLanguagePack(LanguageKind.TraditionalChinese, typeof(App), "Resources/lang_tc.ini");

        }

        protected override void DoStartup()
        {
            string command;
            // The host passes GalbeniaHostCommand=Init to start on the logo page; any other or
            // missing value opens the main page.
            if (base.Host.InitParams.TryGetValue("GalbeniaHostCommand", out command) && command == "Init")
            {
                PageManager.Navigate("UI/Logo.xaml");
            }
            else
                PageManager.Navigate("Main.gaml");
        }
    }
}
