/*
 * Builds the printer list from the print service's semicolon-separated names, with one entry per
 * name, and stores it on the engine.
 */
using Galbenia.Collections;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 打印机的操作
    /// </summary>
    internal static class PrinterOperate
    {
        /// <summary>
        /// 向打印服务取打印机列表，存于 Engine.PrinterList：每项的 Text 为打印机名称，Value 为其 PrinterInfo
        /// </summary>
        internal static void GetPrinters()
        {
            IHashObjectList list = new HashObjectList();
            string printers = ReportService.Instance.GetPrinters();
            // A blank reply still replaces Engine.PrinterList, with an empty list. Names are not
            // trimmed, and "A;B" gives two entries with indexes 0 and 1.
            if (!string.IsNullOrEmpty(printers.Trim()))
            {
                string[] printerNames = printers.Split(';');
                for (int i = 0; i < printerNames.Length; i++)
                {
                    PrinterInfo info = new PrinterInfo();
                    info.PrinterIndex = i;
                    info.PrinterType = printerNames[i];
                    list.Add(new HashObject(new string[] { "Text", "Value" }, printerNames[i], info));
                }
            }
            Engine.Instance.PrinterList = list;
        }
    }
}
