/*
 * Wraps one facade object that is created only when the app runs inside the host browser, and
 * registers it with the page's script bridge under a fixed name. Every other member forwards to
 * that facade and returns nothing, null or false when it does not exist, so Initialize has to run
 * before the facade can be used. The version checks use the part of the version string before the
 * first comma, and they report the version as current when no version is known.
 */
using System.Windows.Browser;

using Galbenia.Common;

namespace Galbenia.Windows.Common
{
    public static class GalbeniaBrowser
    {
        /// <summary>
        /// Stays null until Initialize runs while IsRunning is true, which is why every member
        /// checks it before use.
        /// </summary>
        private static Internal.GalbeniaFacade galbeniaFacade;
        public static void Initialize()
        {
            if (IsRunning)
            {
                galbeniaFacade = new Internal.GalbeniaFacade();
                // Registration makes the facade callable from page script under this name.
                HtmlPage.RegisterScriptableObject("__GalbeniaFacade", galbeniaFacade);
            }
        }
        
        public static bool IsRunning
        {
            get { return BrowserUtils.IsRunningInGalbeniaBrowser; }
        }
        
        public static void ShowNewMessageHint(int newMessageCount, string clickCommand) 
        {
            if (galbeniaFacade != null)
            {
                galbeniaFacade.ShowNewMessageHint(newMessageCount, clickCommand);
            }
        }
        public static byte[] GetCaptureImage(int Amode) 
        {
            if (galbeniaFacade != null)
            {
                return galbeniaFacade.GetCaptureImage(Amode);
            }
            return null;
        }

        public static bool RegisterHotKey(int id, int modifier, int vk, object facade) 
        {
            if (galbeniaFacade != null)
            {
                return galbeniaFacade.RegisterHotKey(id, modifier, vk, facade);
            }
            return false;
        }

        public static void Close()
        {
            if (galbeniaFacade != null)
            {
                galbeniaFacade.Close();
            }
        }

        public static void Refresh()
        {
            if (galbeniaFacade != null)
            {
                galbeniaFacade.Refresh();
            }
        }

        public static void RegisterHotKeyMethod(Controls.Form form, Controls.Shortcut shorcut, Internal.HotKeyMethod m)
        {
            if (galbeniaFacade != null)
            {
                galbeniaFacade.RegisterHotKeyMethod(form,shorcut,m);
            }
        }

        public static string VersionInfo
        {
            get
            {
                if (galbeniaFacade != null)
                {
                    // Returns the full string, including anything after a comma, unlike the
                    // private Version property.
                    return galbeniaFacade.Version;
                }
                return null;
            }
        }
        private static string Version 
        {
            get
            {
                if (galbeniaFacade != null)
                {
                    string v=galbeniaFacade.Version;
                    if (!string.IsNullOrEmpty(v))
                        return v.Split(',')[0];
                }
                return null;
            }
        }

        public static bool IsLatestVersion(string requiredVersion)
        {
            // An unknown version counts as meeting the requirement, so this returns true outside
            // the host browser.
            if (Version==null)
                return true;
            int result = VersionUtils.CompareVersion(Version, requiredVersion);
            // A comparison result of zero or more is taken as meeting the required version.
            return  (result >= 0);
        }

        public static bool IsInstalledLatestVersion() 
        {
            if (IsRunning && Version!=null)
            {
                int result = VersionUtils.CompareVersion(Version, ClientSettings.RequiredGalbeniaBrowserVersion);
                return (result >= 0);
            }
            // Reports true when not running in the host browser or when no version is available.
            return true;
        }
    }
}
