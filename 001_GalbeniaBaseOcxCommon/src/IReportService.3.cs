using System;

namespace Galbenia.BaseOcx.Common
{
    public partial interface IReportService
    {
        Boolean PosPrint(String moduleFileName, Boolean design);

        String CopyFile(String fromFilename, String toFilename);

        void OpenDir(String dir);

        void ProcessMessages();

        String GetVersionInfo();

        void CopyTextToClipboard(String text);

        String GetPrinterPortName(Int32 printerIndex);

        String GetPrinterStatus(Int32 printerIndex);

        String GetPrinterDriverName(Int32 printerIndex);

        /// <summary>
        /// Returns the printer's comment text from the host.
        /// </summary>
        String GetPrinterDesc(Int32 printerIndex);

        /// <summary>
        /// Shows the host's printer property dialog. The result must be a Boolean or the cast
        /// throws.
        /// </summary>
        Boolean ShowPrinterPropertyDlg(Int32 printerIndex);

        void SetIsTransparence(Boolean isTransparence);
    }
}
