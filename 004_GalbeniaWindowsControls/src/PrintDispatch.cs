/*
 * Loads a print-manager ActiveX control in the browser and hands back a script proxy for a named
 * dispatch method. It tries the first class ID in the shared array and falls back to the second. A
 * separate lookup reads a MAC address from the third control, or asks the first control when that
 * property is absent.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using Galbenia.Common;
using Galbenia.Windows.Common;


namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 打印管理器
    /// </summary>
    internal static class PrintDispatch
    {
        static readonly string[] CLSIDS = new string[] 
        {
            // 新打印管理器
            "33118630-4A56-4ABA-9605-5835793915EE",
            // 老打印管理器
            "B1E73642-5229-4623-B37B-BF730280BB7A",
            "803B18D2-97FA-4346-B82A-775F65D09A4D"
        };

        public static ScriptObject CreateActiveX(
            string dspName)
        {
            ScriptObject objRet = null;

            ScriptObject printAdmin =
                BrowserUtils.CreateOcx(CLSIDS[0]);

            // A null Version is taken to mean the control did not load, so the next class ID is
            // tried.
            if (printAdmin.GetProperty("Version") == null)
            {
                printAdmin =
                    BrowserUtils.CreateOcx(CLSIDS[1]);

                if (printAdmin.GetProperty("Version") == null)
                {
                    // Returns null when neither control reports a version.
                    return objRet;
                }
            }

            try
            {
                // dspName is called as a method name, with the product tag as its only argument.
                object objProxy = printAdmin.Invoke(
                    dspName,
                    new object[] { ClientSettings.ProductTag });

                if (null != objProxy)
                {
                    objRet = (ScriptObject)objProxy;
                }
            }
            catch (Exception)
            {
                // Any invocation failure becomes an AbortException with the install-check message,
                // and the original exception is not kept.
                throw new AbortException("请检查打印管理器是否正确安装");
            }

            return objRet;
        }

        public static bool GetMacAddress(out string macAddress)
        {
            ScriptObject objDeirv = BrowserUtils.CreateOcx(CLSIDS[2]);

            if (null != objDeirv.GetProperty("MacAddress"))
            {
                macAddress = (string)objDeirv.GetProperty("MacAddress");
                return true;
            }

            ScriptObject newPrintAdmin =
                BrowserUtils.CreateOcx(CLSIDS[0]);

            if (newPrintAdmin.GetProperty("Version") == null)
            {
                macAddress = string.Empty;
                return false;
            }

            // Returns true with whatever text the method result gives, without checking its
            // content.
            macAddress = newPrintAdmin.Invoke("GetMacAddress", new object[0]).ToString();
            return true;
        }
    }

}
