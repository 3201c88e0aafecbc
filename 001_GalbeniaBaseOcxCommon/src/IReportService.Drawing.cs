/*
 * Declares the drawing, printer, file and dataset members that ReportService forwards to the host.
 * Most members take a printer index; coordinates and sizes are Int32 except in Ellipse,
 * SetPrinterPaperSize and FillRect's Rect, and colors are Color values the implementation turns
 * into integers. The dataset members return Int32 indices that later calls take to address tables,
 * columns and rows.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Galbenia.BaseOcx.Common
{
    public partial interface IReportService
    {
        /// <summary>
        /// ReportService truncates the host's Double toward zero, so 95.9 is returned as 95.
        /// </summary>
        int GetScreenDpi(string productKey);

        Int32 GetPrinterDpiX(Int32 printerIndex);

        Int32 GetPrinterDpiY(Int32 printerIndex);

        void SetFontStyle(Int32 printerIndex, Boolean bold, Boolean italic, Boolean underline);

        void MoveTo(Int32 printerIndex, Int32 x, Int32 y);

        void LineTo(Int32 printerIndex, Int32 x, Int32 y);

        /// <summary>
        /// ReportService rounds each Rect value to the nearest integer with ties to even before
        /// sending it.
        /// </summary>
        void FillRect(Int32 printerIndex, Color color, Rect rect);

        Int32 MeasureTextHeight(Int32 printerIndex, String s, Int32 width, Boolean textWrapping);

        Int32 MeasureTextWidth(Int32 printerIndex, String s);

        void SetLineStyle(Int32 printerIndex, Int32 width, Int32 lineKind, Color lineColor);

        void DrawText(Int32 printerIndex, String text, Int32 x, Int32 y, Int32 width, Int32 height, Boolean textWrapping);

        void SetTextStyle(Int32 printerIndex, String fontName, Double fontSize, Color textColor);

        void BeginPage(Int32 printerIndex);

        void EndPage(Int32 printerIndex);

        void BeginDoc(Int32 printerIndex);

        void EndDoc(Int32 printerIndex);

        void SaveDatasetToFile();

        String[] GetPrinterPapers(Int32 printerIndex);

        /// <summary>
        /// The host's "width;height" answer, in hundredths of a millimetre.
        /// </summary>
        String GetPrinterPaperSize(Int32 printerIndex, Int32 paperIndex);

        void SetPrinterPaper(Int32 printerIndex, Int32 paperIndex);

        void SetPrinterPaperOrientation(Int32 printerIndex, Int32 paperOrientation);

        void SetPrinterPaperSize(Int32 printerIndex, Double width, Double height);

        void SaveTextFile(String filename, String content);

        void MoveTextFile(String existingFileName, String newFileName);

        String LoadTextFile(String filename);

        Boolean DeleteTextFile(String filename);

        String[] GetFontNames();

        void Ellipse(Int32 printerIndex, Double x1, Double y1, Double x2, Double y2);

        /// <summary>
        /// The image is given as bytes; ReportService sends it to the host as Base64 text.
        /// </summary>
        void Image(Int32 printerIndex, Int32 x, Int32 y, Int32 width, Int32 height, Byte[] data, Int32 imageRenderStyle);

        Int32 SplitText(Int32 printerIndex, String text, Int32 availableWidth, Int32 availableHeight);

        /// <summary>
        /// Built from two host calls, X then Y, with both values kept as Double.
        /// </summary>
        Point GetPrinterPhysicalOffset(Int32 printerIndex);

        string GetPrinterBinNames(int printerIndex);

        void ClearDataSet(Int32 reserved);

        /// <summary>
        /// Returns the index the host assigns; AddDataColumn and AddDataRow take it as tableIndex.
        /// </summary>
        Int32 AddDataTable(String tableName);

        Int32 AddDataColumn(Int32 tableIndex, String columnName, Int32 dataType);

        Int32 AddDataRow(Int32 tableIndex);

        void SetRowStr(Int32 tableIndex, Int32 rowIndex, Int32 columnIndex, String value);

        /// <summary>
        /// Unlike Image, takes the bytes already Base64-encoded.
        /// </summary>
        void SetRowBytes(Int32 tableIndex, Int32 rowIndex, Int32 columnIndex, String base64);
    }
}
