/*
 * Contract for handle-based receipt printing: driver and port lists, template parsing, opening a
 * printer, printing lines, feeding, cutting and closing.
 */
using System;

namespace Galbenia.BaseOcx.Common
{
    public interface IBillPrintService
    {
        String[] GetPrinterDrivers();

        String[] GetPortList(String driverName);        

        String ParseTemplate(String template, Int32 type, Boolean limitFieldWidth, Int32 decimalNum, Int32 tableType);

        String GetTemplateFileName();

        String[] GetFileNames();

        /// <summary>
        /// BillPrintService throws when the host answers 0 and returns a handle already past
        /// BeginPrint.
        /// </summary>
        Int32 OpenPrinter(String driverName, String port, String portAddr, Int32 waitTimeout);

        void ClosePrinter(Int32 handle);

        void PrintSingleLine(Int32 handle, String text);

        void SetFontSize(Int32 handle, Boolean doubleWidth, Boolean doubleHeight);

        void FeedLine(Int32 handle, Int32 lineCount);
        
        void PreviewPrint(Int32 width);

        void CutPaper(Int32 handle);

        Int32 GetPrintLimitTimes(); 

        void SetFirstError(String error);     
    }
}
