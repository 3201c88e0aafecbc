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

        /// <summary>
        /// Measurements are truncated to whole units, as MeasureTextHeight.
        /// </summary>
        Int32 MeasureEnglishCharHeight(Int32 printerIndex, String s, Int32 width, Boolean textWrapping);

        /// <summary>
        /// Converts a template of the older format; the host answers the converted templates as
        /// one ';'-separated list.
        /// </summary>
        String[] ConvertTemplate(String fileName, String templateName);

        void ShowHelp();

        void PosPrint(String moduleFileName, Boolean design, Int32 detailTableCount);

        void GalbeniaPosPrint(String moduleFileName, Boolean design, Int32 detailTableCount);

        void PosPreview(Int32 paperWidth, String moduleFileName, Int32 detailTableCount);

        void SetIsPosPrintLimit(Boolean isLimit, Boolean useGalbeniaPos);

        void SetPosPrintLimitTimes(Int32 times, Boolean useGalbeniaPos);

        /// <summary>
        /// The POS prints made by the last POS print or preview.
        /// </summary>
        Int32 GetPosPrintCount();

        void SetIsBarPrintLimit(Boolean isLimit);

        void SetBarPrintLimitTimes(Int32 times);

        /// <summary>
        /// The barcode prints made by the last PrintBarcode or BarcodeConfig.
        /// </summary>
        Int32 GetBarcodePrintCount();

        void PrintBarcode(Int32 count);

        void BarcodeConfig();
    }
}
