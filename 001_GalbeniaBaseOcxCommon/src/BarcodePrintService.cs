/*
 * Forwards barcode-printer calls by name to the host script object from LocalService.Service,
 * passing arguments unchanged except colours, which SetTextStyle packs into an integer. The host
 * returns driver, port and type lists as one ';'-separated string, which is split here.
 * OpenPrinter and GetBarPrintLimitTimes turn the host's result into an Int32. Methods that take a
 * handle only pass it on: nothing here keeps it, checks it or tracks whether a printer or page is
 * open, so the order of the Begin and End calls is left to the caller and the host.
 */
using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Wrapper over the host's barcode printer; each member forwards to the host method of the same name. Colours travel as integers.
    /// </summary>
    internal class BarcodePrintService : LocalService, IBarcodePrintService
    {
        public String[] GetDriverNames()
        {
            // The host's answer is one ';'-separated string, and SplitString cuts it and strips
            // one pair of surrounding quotes from each element, so "A";B gives A and B. An empty
            // answer gives a one-element array holding "", and a null answer makes ToString throw.
            return AppUtils.SplitString(Service.Invoke("GetDriverNames", new object[] { }).ToString(), ';');
        }

        public String[] GetPortList(String driverName)
        {
            return AppUtils.SplitString(Service.Invoke("GetPortList", new object[] { driverName }).ToString(), ';');
        }

        public String[] GetSupportTypes(String driverName)
        {
            return AppUtils.SplitString(Service.Invoke("GetSupportTypes", new object[] { driverName }).ToString(), ';');
        }

        public Int32 OpenPrinter(String driverName, String port, String portAddr, Int32 waitTimerout)
        {
            // Convert.ToInt32 accepts whatever numeric or numeric-text value the host returns,
            // where a cast would need an exact boxed Int32.
            return Convert.ToInt32(Service.Invoke("OpenPrinter", new object[] { driverName, port, portAddr, waitTimerout }));
        }

        public void ClosePrinter(Int32 handle)
        {
            Service.Invoke("ClosePrinter", new object[] { handle });
        }

        public void BeginPrint(Int32 handle)
        {
            Service.Invoke("BeginPrint", new object[] { handle });
        }

        public void EndPrint(Int32 handle)
        {
            Service.Invoke("EndPrint", new object[] { handle });
        }

        public void BeginPage(Int32 handle)
        {
            Service.Invoke("BeginPage", new object[] { handle });
        }

        public void EndPage(Int32 handle)
        {
            Service.Invoke("EndPage", new object[] { handle });
        }

        public void PrintText(Int32 handle, String text, Double left, Double top, Double width, Double height)
        {
            Service.Invoke("PrintText", new object[] { handle, text, left, top, width, height });
        }

        public void PrintBarcode(Int32 handle, String barcode, Double left, Double top, Double width, Double height, Int32 barcodeType)
        {
            Service.Invoke("PrintBarcode", new object[] { handle, barcode, left, top, width, height, barcodeType });
        }

        public void SetPageSize(Int32 handle, Double width, Double height)
        {
            Service.Invoke("SetPageSize", new object[] { handle, width, height });
        }

        public void SetDpi(Int32 handle, Double x, Double y)
        {
            Service.Invoke("SetDpi", new object[] { handle, x, y });
        }

        public void SetBarcodeLabelPos(Int32 handle, Boolean visible, Int32 position, Double distance)
        {
            Service.Invoke("SetBarcodeLabelPos", new object[] { handle, visible, position, distance });
        }

        public void SetTextStyle(Int32 handle, String fontName, Double fontSize, System.Windows.Media.Color textColor)
        {
            // ColorToInt packs the colour as 0xAARRGGBB: opaque red (A 255, R 255) becomes
            // 0xFFFF0000, which is -65536 as an Int32, so any opaque colour reaches the host as a
            // negative number.
            Service.Invoke("SetTextStyle", new object[] { handle, fontName, fontSize, ConvertUtils.ColorToInt(textColor) });
        }

        public void SetFontStyle(Int32 handle, Boolean bold, Boolean italic, Boolean underline)
        {
            Service.Invoke("SetFontStyle", new object[] { handle, bold, italic, underline });
        }

        public void SetBarcodeSize(Int32 handle, Int32 lineWidth, Int32 ratio)
        {
            Service.Invoke("SetBarcodeSize", new object[] { handle, lineWidth, ratio });
        }

        /// <summary>
        /// This takes no handle, so it goes to the host object as a whole rather than to an opened
        /// printer.
        /// </summary>
        public void IncPrintTotalCount()
        {
            Service.Invoke("IncPrintTotalCount", new object[] { });
        }

        public Int32 GetBarPrintLimitTimes()
        {
            return Convert.ToInt32(Service.Invoke("GetBarPrintLimitTimes", new object[] { }));
        }

        public void SetFirstError(String error)
        {
            Service.Invoke("SetFirstError", new object[] { error });
        }
    }
}
