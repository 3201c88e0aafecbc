/*
 * Forwards report, printer, drawing, file and dataset calls to the host's ReportService script
 * object, one Service.Invoke per member except GetPrinterPhysicalOffset, which makes two. A static
 * cache holds the process-wide wrapper: Instance takes it from BaseService.Instance.ReportService
 * on first read, Close disposes and clears it, and Init clears it and rebinds BaseService. Host
 * numbers arrive as Double and most are truncated to Int32, colors go out as integers from
 * ConvertUtils, byte arrays go out as Base64 text, and several ';'-separated answers are split by
 * a private helper that strips surrounding quotes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Every instance member goes through the Service property inherited from LocalService.
    /// </summary>
    public class ReportService : LocalService, IReportService
    {
        /// <summary>
        /// Holds the wrapper handed out by Instance; it is cleared only by Close, which Init also
        /// calls.
        /// </summary>
        private static IReportService instance = null;

        /// <summary>
        /// Hides the inherited Instance and returns the report wrapper typed as IReportService.
        /// </summary>
        public static new IReportService Instance
        {
            get
            {
                // Reading BaseService.Instance creates a BaseService without a page object if Init
                // never ran; BaseService.ReportService builds a new wrapper on each read, so this
                // cache is what keeps one wrapper across Instance reads.
                if (instance == null)
                    instance = BaseService.Instance.ReportService;
                return instance;
            }
        }

        public Byte[] LoadBinaryFile(String fileName)
        {
            String str = Service.Invoke("LoadBinaryFile", new object[] { fileName }).ToString();
            return ConvertUtils.StringToBytes(str);
        }

        public String GetOpenFileName(String filter)
        {
            return Service.Invoke("GetOpenFileName", new object[] { filter }).ToString();
        }

        public String GetSaveFileName(String filter, String defaultExt)
        {
            // Passes an empty default file name to the three-argument overload.
            return (GetSaveFileName("", filter, defaultExt)).ToString();
        }

        public String GetSaveFileName(String defaultFilename, String filter, String defaultExt)
        {
            return Service.Invoke("GetSaveFileName", new object[] { defaultFilename, filter, defaultExt }).ToString();
        }

        public void OpenExcelFile(String filename)
        {
            Service.Invoke("OpenExcelFile", new object[] { filename });
        }

        public void Log(String message)
        {
            Service.Invoke("Log", new object[] { message });
        }

        public void SetTextAlign(Int32 textHAlign, Int32 textVAlign)
        {
            Service.Invoke("SetTextAlign", new object[] { textHAlign, textVAlign });
        }

        public void SaveBinaryFile(String fileName, Byte[] data)
        {
            // Convert.ToBase64String throws ArgumentNullException on null data; the three bytes 1,
            // 2, 3 go out as AQID.
            string base64 = Convert.ToBase64String(data);
            Service.Invoke("SaveBinaryFile", new object[] { fileName, base64 });
        }

        public Int32 GetScreenDpi(string productKey)
        {
            // Script numbers arrive boxed as Double, so the value is unboxed as Double first; the
            // Int32 cast then truncates toward zero, so 96.9 becomes 96. A non-numeric answer
            // throws InvalidCastException.
            Double dpi = (Double)Service.Invoke("GetScreenDpi",new object[] { productKey });
            return (Int32)dpi;
        }

        public Int32 GetPrinterDpiX(Int32 printerIndex)
        {
            Double dpiX = (Double)Service.Invoke("GetPrinterDpiX", new object[] { printerIndex });
            return (Int32)dpiX;
        }

        public Int32 GetPrinterDpiY(Int32 printerIndex)
        {
            Double dpiY = (Double)Service.Invoke("GetPrinterDpiY", new object[] { printerIndex });
            return (Int32)dpiY;
        }

        public void SetFontStyle(Int32 printerIndex, Boolean bold, Boolean italic, Boolean underline)
        {
            Service.Invoke("SetFontStyle", new object[] { printerIndex, bold, italic, underline });
        }

        public void MoveTo(Int32 printerIndex, Int32 x, Int32 y)
        {
            Service.Invoke("MoveTo", new object[] { printerIndex, x, y });
        }

        public void LineTo(Int32 printerIndex, Int32 x, Int32 y)
        {
            Service.Invoke("LineTo", new object[] { printerIndex, x, y });
        }

        public void FillRect(Int32 printerIndex, Color color, Rect rect)
        {
            // The color goes to the host as the integer ConvertUtils.ColorToInt builds.
            Int32 colorInt = ConvertUtils.ColorToInt(color);
            // Math.Round ties to even, so a Rect with Left 10.5, Top 11.5, Width 100.4 and Height
            // 20.6 goes out as 10, 12, 100, 21.
            Service.Invoke("FillRect", new object[] { printerIndex, colorInt, (Int32)Math.Round(rect.Left), (Int32)Math.Round(rect.Top), (Int32)Math.Round(rect.Width), (Int32)Math.Round(rect.Height) });
        }

        public Int32 MeasureTextHeight(Int32 printerIndex, String s, Int32 width, Boolean textWrapping)
        {
            Double height = (Double)Service.Invoke("MeasureTextHeight", new object[] { printerIndex, s, width, textWrapping });
            // Truncation, not rounding: a measured height of 14.99 is reported as 14.
            return (Int32)height;
        }

        public Int32 MeasureTextWidth(Int32 printerIndex, String s)
        {
            Double width = (Double)Service.Invoke("MeasureTextWidth", new object[] { printerIndex, s });
            return (Int32)width;
        }

        public void SetLineStyle(Int32 printerIndex, Int32 width, Int32 lineKind, Color lineColor)
        {
            Int32 lineColorInt = ConvertUtils.ColorToInt(lineColor);
            // As in FillRect, the line color goes out as the ConvertUtils integer, while width and
            // kind pass unchanged.
            Service.Invoke("SetLineStyle", new object[] { printerIndex, width, lineKind, lineColorInt });
        }

        public void DrawText(Int32 printerIndex, String text, Int32 x, Int32 y, Int32 width, Int32 height, Boolean textWrapping)
        {
            Service.Invoke("DrawText", new object[] { printerIndex, text, x, y, width, height, textWrapping });
        }

        public void SetTextStyle(Int32 printerIndex, String fontName, Double fontSize, Color textColor)
        {            
            Int32 textColorInt = ConvertUtils.ColorToInt(textColor);
            // A null font name is sent as an empty string, so the host receives a string argument
            // in every case.
            Service.Invoke("SetTextStyle", new object[] { printerIndex, fontName == null ? "" : fontName, fontSize, textColorInt });
        }

        public void BeginPage(Int32 printerIndex)
        {
            Service.Invoke("BeginPage", new object[] { printerIndex });
        }

        public void EndPage(Int32 printerIndex)
        {
            Service.Invoke("EndPage", new object[] { printerIndex });
        }

        public void BeginDoc(Int32 printerIndex)
        {
            Service.Invoke("BeginDoc", new object[] { printerIndex });
        }

        public void EndDoc(Int32 printerIndex)
        {
            Service.Invoke("EndDoc", new object[] { printerIndex });
        }

        public Int32 GetPrinterIndex()
        {
            // Same unbox-as-Double-then-truncate conversion as the DPI getters.
            Double rs = (Double)Service.Invoke("GetPrinterIndex", new object[] { });
            return (Int32)rs;
        }

        public String GetPrinters()
        {
            // The host returns one ';'-separated list; the caller splits it.
            return (Service.Invoke("GetPrinters", new object[] { })).ToString();
        }

        public void SaveDatasetToFile()
        {
            Service.Invoke("SaveDatasetToFile", new object[] { });
        }

        public String[] GetPrinterPapers(Int32 printerIndex)
        {
            // The direct cast lets a null answer through to SplitString, where s.Split throws
            // NullReferenceException.
            return SplitString((String)Service.Invoke("GetPrinterPapers", new object[] { printerIndex }), ';');
        }

        public String GetPrinterPaperSize(Int32 printerIndex, Int32 paperIndex)
        {
            // The host answers "width;height" in hundredths of a millimetre, so A4 is
            // "21000;29700"; the caller splits it.
            return (Service.Invoke("GetPrinterPaperSize",new object[] {printerIndex, paperIndex })).ToString();
        }

        public void SetPrinterPaper(Int32 printerIndex, Int32 paperIndex)
        {
            Service.Invoke("SetPrinterPaper", new object[] {printerIndex, paperIndex});
        }

        public void SetPrinterPaperOrientation(Int32 printerIndex, Int32 paperOrientation)
        {
            Service.Invoke("SetPrinterPaperOrientation", new object[] {printerIndex, paperOrientation});
        }

        public void SetPrinterPaperSize(Int32 printerIndex, Double width, Double height)
        {
            Service.Invoke("SetPrinterPaperSize", new object[] {printerIndex, width, height});
        }

        public void SaveTextFile(String filename, String content)
        {
            Service.Invoke("SaveTextFile", new object[] { filename, content });
        }

        public void MoveTextFile(String existingFileName, String newFileName)
        {
            Service.Invoke("MoveTextFile", new object[] { existingFileName, newFileName });
        }

        public String LoadTextFile(String filename)
        {
            // The direct cast passes a null answer through as null instead of throwing.
            return (String)Service.Invoke("LoadTextFile", new object[] { filename });
        }

        public Boolean DeleteTextFile(String filename)
        {
            return (Boolean)Service.Invoke("DeleteTextFile", new object[] { filename });
        }

        /// <summary>
        /// Splits on the separator and removes one pair of double quotes wrapping a whole piece, so
        /// the answer "Arial";Tahoma yields Arial and Tahoma. Quotes don't protect a separator:
        /// "a;b" in quotes yields two pieces, each keeping its one quote. An empty input gives a
        /// single empty element.
        /// </summary>
        private String[] SplitString(String s, Char separator)
        {
            String[] list = s.Split(separator);
            for (int i = 0; i < list.Length; i++)
            {                
                String tmp = list[i];
                // Pieces shorter than two characters are left alone; a lone quote would otherwise
                // match both ends and Substring(1, -1) would throw.
                if (tmp.Length < 2) 
                    continue;
                if (tmp[0] == '\"' && (tmp[tmp.Length - 1] == '\"'))
                {
                    list[i] = tmp.Substring(1, tmp.Length - 2);                    
                }
            }
            return list;
        }

        public String[] GetFontNames()
        {
            return SplitString((String)Service.Invoke("GetFontNames", new object[] { -1 }), ';');
        }

        public void Ellipse(Int32 printerIndex, Double x1, Double y1, Double x2, Double y2)
        {
            Service.Invoke("Ellipse", new object[] { printerIndex, x1, y1, x2, y2 });
        }
         
        public void Image(Int32 printerIndex, Int32 x, Int32 y, Int32 width, Int32 height, Byte[] data, Int32 imageRenderStyle)
        {
            string base64 = Convert.ToBase64String(data);
            // Sent as Base64 text like SaveBinaryFile, so data must not be null.
            Service.Invoke("Image", new object[] { printerIndex, x, y, width, height, base64, imageRenderStyle });
        }

        public Int32 SplitText(Int32 printerIndex, String text, Int32 availableWidth, Int32 availableHeight)
        {
            Double rs = (Double)Service.Invoke("SplitText", new object[] { printerIndex, text, availableWidth, availableHeight });
            return (Int32)rs;
        }

        public Point GetPrinterPhysicalOffset(Int32 printerIndex)
        {
            // Two host calls, X first; the values stay Double, unlike the truncated measurements.
            Double x = (Double)Service.Invoke("GetPrinterPhysicalOffsetX", new object[] { printerIndex });
            Double y = (Double)Service.Invoke("GetPrinterPhysicalOffsetY", new object[] { printerIndex });
            return new Point(x, y);
        }

        public String GetPrinterBinNames(Int32 printerIndex)
        {
            return Service.Invoke("GetPrinterBinNames", new object[] { printerIndex }).ToString();
        }

        public void ClearDataSet(Int32 reserved)
        {
            Service.Invoke("ClearDataSet", new object[] {});
        }

        public Int32 AddDataTable(String tableName)
        {
            Double result = (Double)Service.Invoke("AddDataTable", new object[] {tableName});
            // Convert.ToInt32 rounds to nearest with ties to even instead of truncating, so 2.5
            // gives 2 and 3.5 gives 4; for a whole number both conversions agree.
            return Convert.ToInt32(result);
        }

        public Int32 AddDataColumn(Int32 tableIndex, String columnName, Int32 dataType)
        {
            Double result = (Double)Service.Invoke("AddDataColumn", new object[] {tableIndex, columnName, dataType});
            return Convert.ToInt32(result);
        }

        public Int32 AddDataRow(Int32 tableIndex)
        {
            Double result = (Double)Service.Invoke("AddDataRow", new object[] { tableIndex });
            // Same rounding as AddDataTable; the result is the rowIndex that SetRowStr and
            // SetRowBytes take.
            return Convert.ToInt32(result);
        }

        public void SetRowStr(Int32 tableIndex, Int32 rowIndex, Int32 columnIndex, String value)
        {
            Service.Invoke("SetRowStr", new object[] {tableIndex, rowIndex, columnIndex, value});
        }

        public void SetRowBytes(Int32 tableIndex, Int32 rowIndex, Int32 columnIndex, String base64)
        {
            // Expects the bytes already as Base64 text, unlike Image and SaveBinaryFile, which
            // encode here.
            Service.Invoke("SetRowBytes", new object[] { tableIndex, rowIndex, columnIndex, base64 });
        }

        /// <summary>
        /// The unboxing cast throws if the host answer is not a Boolean.
        /// </summary>
        public Boolean PosPrint(String moduleFileName, Boolean design)
        {
            return (Boolean)Service.Invoke("PosPrint", new object[] { moduleFileName, design });
        }

        public String CopyFile(String fromFilename, String toFilename)
        {
            return (String)Service.Invoke("CopyFile", new object[] { fromFilename, toFilename });
        }

        public void OpenDir(String dir)
        {
            Service.Invoke("OpenDir", new object[] { dir });
        }

        public void ProcessMessages()
        {
            Service.Invoke("ProcessMessages", new object[] { });
        }

        public String GetVersionInfo()
        {
            return (string)Service.Invoke("GetVersionInfo", new object[] { });
        }

        public void CopyTextToClipboard(String text)
        {
            Service.Invoke("CopyTextToClipboard", new object[] { text });
        }

        public override void Dispose(Boolean disposing)
        {
            // Sends Close to the host only when disposing is true; with false nothing is sent.
            if (disposing)
            {
                Service.Invoke("Close", new object[] { });
            }
        }

        internal static void Close()
        {
            // Disposes the cached wrapper only if it is disposable, and clears the field in every
            // case so the next Instance read fetches a new one from BaseService.
            if (instance != null && instance is IDisposable)
                (instance as IDisposable).Dispose();
            instance = null;
        }

        public String GetPrinterPortName(Int32 printerIndex)
        {
            return Service.Invoke("GetPrinterPortName", new object[] { printerIndex }).ToString();
        }

        public String GetPrinterStatus(Int32 printerIndex)
        {
            return Service.Invoke("GetPrinterStatus", new object[] { printerIndex }).ToString();
        }

        public String GetPrinterDriverName(Int32 printerIndex)
        {
            return Service.Invoke("GetPrinterDriverName", new object[] { printerIndex }).ToString();
        }

        public String GetPrinterDesc(Int32 printerIndex)
        {
            // The host method is named GetPrinterComment, not GetPrinterDesc.
            return Service.Invoke("GetPrinterComment", new object[] { printerIndex }).ToString();
        }

        public Boolean ShowPrinterPropertyDlg(Int32 printerIndex)
        {
            // Calls the host's ShowPrinterPropertyDialog; the unboxing cast throws if the answer
            // is not a Boolean.
            return (Boolean)Service.Invoke("ShowPrinterPropertyDialog", new object[] { printerIndex });
        }

        public void SetIsTransparence(Boolean isTransparence)
        {
            Service.Invoke("SetIsTransparence", new object[] { isTransparence });
        }

        public Int32 MeasureEnglishCharHeight(Int32 printerIndex, String s, Int32 width, Boolean textWrapping)
        {
            Double height = (Double)Service.Invoke("MeasureEnglishCharHeight", new object[] { printerIndex, s, width, textWrapping });
            return (Int32)height;
        }

        public String[] ConvertTemplate(String fileName, String templateName)
        {
            // ToString on a null answer throws NullReferenceException before any splitting.
            return SplitString(Service.Invoke("ConvertTemplate", new object[] { fileName, templateName }).ToString(), ';');
        }

        public void ShowHelp()
        {
            Service.Invoke("ShowHelp", new object[] { });
        }

        public void PosPrint(String moduleFileName, Boolean design, Int32 detailTableCount)
        {
            // Calls the same host PosPrint as the two-argument overload, adding detailTableCount,
            // and discards any answer.
            Service.Invoke("PosPrint", new object[] { moduleFileName, design, detailTableCount });
        }

        public void GalbeniaPosPrint(String moduleFileName, Boolean design, Int32 detailTableCount)
        {
            Service.Invoke("GalbeniaPosPrint", new object[] { moduleFileName, design, detailTableCount });
        }

        public void PosPreview(Int32 paperWidth, String moduleFileName, Int32 detailTableCount)
        {
            Service.Invoke("PosPreview", new object[] { paperWidth, moduleFileName, detailTableCount });
        }

        public void SetIsPosPrintLimit(Boolean isLimit, Boolean useGalbeniaPos)
        {
            Service.Invoke("SetIsPosPrintLimit", new object[] { isLimit, useGalbeniaPos });
        }

        public void SetPosPrintLimitTimes(Int32 times, Boolean useGalbeniaPos)
        {
            Service.Invoke("SetPosPrintLimitTimes", new object[] { times, useGalbeniaPos });
        }

        public Int32 GetPosPrintCount()
        {
            Double count = (Double)Service.Invoke("GetPosPrintCount", new object[] { });
            return (Int32)count;
        }

        public void SetIsBarPrintLimit(Boolean isLimit)
        {
            Service.Invoke("SetIsBarPrintLimit", new object[] { isLimit });
        }

        public void SetBarPrintLimitTimes(Int32 times)
        {
            Service.Invoke("SetBarPrintLimitTimes", new object[] { times });
        }

        public Int32 GetBarcodePrintCount()
        {
            Double count = (Double)Service.Invoke("GetBarcodePrintCount", new object[] { });
            return (Int32)count;
        }

        public void PrintBarcode(Int32 count)
        {
            Service.Invoke("PrintBarcode", new object[] { count });
        }

        public void BarcodeConfig()
        {
            Service.Invoke("BarcodeConfig", new object[] { });
        }

        /// <summary>
        /// Binds the wrappers to the BaseService object the page hands over, so the next Instance
        /// read gives the report service of that object.
        /// </summary>
        internal static new void Init(ScriptObject baseService)
        {
            // Closing first clears the cached wrapper; otherwise Instance would keep returning the
            // one bound to the previous host object.
            Close();
            // BaseService.Init closes the old root and installs one initialised with the page's
            // object.
            BaseService.Init(baseService);
        }
    }
}
