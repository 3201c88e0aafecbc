/*
 * Forwards receipt-printer calls to a host script object through Service.Invoke, splitting
 * ';'-separated host answers into arrays with AppUtils.SplitString. A print session runs
 * OpenPrinter, then calls that pass the returned handle, such as PrintSingleLine, SetFontSize,
 * FeedLine and CutPaper, then ClosePrinter with the same handle. OpenPrinter already issues the
 * host's BeginPrint and ClosePrinter issues EndPrint; this class exposes neither on its own.
 */
using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    internal class BillPrintService : LocalService, IBillPrintService
    {
        public String[] GetPrinterDrivers()
        {
            // A direct cast rather than ToString, so a host answer that is not a string throws
            // InvalidCastException.
            String str = (String)Service.Invoke("GetPrinterDrivers", new object[] { });
            return AppUtils.SplitString(str, ';');
        }

        public String[] GetPortList(String driverName)
        {
            String str = Service.Invoke("GetPortList", new object[] { driverName }).ToString();
            return AppUtils.SplitString(str, ';');
        }

        public String ParseTemplate(String template, Int32 type, Boolean limitFieldWidth, Int32 decimalNum, Int32 tableType)
        {
            return Service.Invoke("ParseTemplate", new object[] { template, type, limitFieldWidth, decimalNum, tableType}).ToString();
        }

        public String GetTemplateFileName()
        {
            return Service.Invoke("GetTemplateFileName", new object[] { }).ToString();
        }

        public String[] GetFileNames()
        {
            String str = Service.Invoke("GetFileNames", new object[] { }).ToString();
            return AppUtils.SplitString(str, ';');
        }

        public Int32 OpenPrinter(String driverName, String port, String portAddr, Int32 waitTimeout)
        {
            // Convert.ToInt32 accepts the Double a script number arrives as, rounding to the
            // nearest integer; an answer of 0 is treated as failure.
            Int32 handle = Convert.ToInt32(Service.Invoke("OpenPrinter", new object[] { driverName, port, portAddr, waitTimeout }));
            if (handle == 0)
                throw new Exception("打开设备失败");                
            try
            {
                // BeginPrint runs inside the open so the returned handle is ready for printing; if
                // it throws, the printer is closed before the exception is passed on, so a failed
                // open leaves no device held.
                Service.Invoke("BeginPrint", new object[] { handle});
            }
            catch
            {
                Service.Invoke("ClosePrinter", new object[] { handle});
                throw;
            }
            return handle;
        }

        public void ClosePrinter(Int32 handle)
        {
            try
            {
                // The finally block closes the device even when EndPrint throws, and that
                // exception still reaches the caller.
                Service.Invoke("EndPrint", new object[] { handle });
            }
            finally
            {
                Service.Invoke("ClosePrinter", new object[] { handle });
            }
        }

        public void PrintSingleLine(Int32 handle, String text)
        {
            Service.Invoke("PrintSingleLine", new object[] { handle, text});
        }

        public void SetFontSize(Int32 handle, Boolean doubleWidth, Boolean doubleHeight)
        {
            Service.Invoke("SetFontSize", new object[] {handle, doubleWidth, doubleHeight });
        }

        public void FeedLine(Int32 handle, Int32 lineCount)
        {
            Service.Invoke("FeedLine", new object[] { handle, lineCount});
        }

        public void PreviewPrint(Int32 width)
        {
            // Takes a width but no handle, so it needs no OpenPrinter call first.
            Service.Invoke("PreviewPrint", new object[] { width});
        }

        public void CutPaper(Int32 handle)
        {
            Service.Invoke("CutPaper", new object[] { handle});
        }

        public Int32 GetPrintLimitTimes()
        {
          return  Convert.ToInt32(Service.Invoke("GetPrintLimitTimes", new object[] { }));
        }

        public void SetFirstError(String error)
        {
            Service.Invoke("SetFirstError", new object[] { error });
        }
    }
}
