// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): its
// ReportService sub-object, a plain printing device. It keeps:
// - what is drawn, page by page (Pages, see DrawnPage.cs), with the printer, paper and orientation
//   each page was printed on, and a print log (PrintLog) of documents and POS/barcode prints;
// - the printers of a fixed list (DrawnPage.cs) with their papers, current paper, orientation and
//   custom paper size; the current printer is the one a printer call last named;
// - the data set handed over for POS printing (DataSet), messages (Messages) and the clipboard;
// - honest counts for the print limits the caller sets: a POS or barcode print is refused when a
//   limit is set and no print is left, and each print made counts once.
// The control's file functions (LoadTextFile, SaveTextFile, LoadBinaryFile, SaveBinaryFile,
// DeleteTextFile, MoveTextFile, CopyFile, OpenExcelFile, OpenDir, ConvertTemplate: template,
// style, Excel and export files) are opened by the product key its caller gives GetScreenDpi. The
// stand-in accepts no key, so they refuse, as the control does without a valid key. Its own files
// (POS templates, INI files, its log galbenia.elf, DataSet.xml) are in the folder named by the
// GALBENIA_OCX_DIR environment variable (default: the temp folder + "GalbeniaOcx"). Text is
// measured with simple font metrics (font size in pixels; a narrow character is half the size
// wide, any other a whole size; a line is 1.2 sizes high). The screen DPI is GALBENIA_OCX_SCREEN_DPI
// (default 96). File dialogs answer as a user who cancels (empty) unless GALBENIA_OCX_OPEN_FILE or
// GALBENIA_OCX_SAVE_FILE names the file chosen; the printer property dialog is cancelled; a preview
// or configuration window is closed without printing or changes. The POS configuration names the
// first POS type of the fixed list (PosDevices.cs); PosOpenCashBox and PosScreenOut drive its cash
// drawer and customer display. Numbers are answered as Double, as the control answers them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace GalbeniaBase
{
    public class ReportService
    {
        private const double NarrowFactor = 0.5;
        private const double LineFactor = 1.2;

        private static ReportService current;

        private readonly List<DrawnPage> pages = new List<DrawnPage>();
        private readonly List<string> printLog = new List<string>();
        private readonly List<string> messages = new List<string>();
        private readonly DataSet dataSet = new DataSet("DataSet");
        private readonly Dictionary<int, DeviceState> states = new Dictionary<int, DeviceState>();
        private readonly int[] paperIndexes = new int[StandInPrinter.All.Length];
        private readonly int[] orientations = new int[StandInPrinter.All.Length];
        private readonly double[][] customSizes = new double[StandInPrinter.All.Length][];

        private int printerIndex = 0;
        private int textHAlign = 0;
        private int textVAlign = 0;
        private bool isTransparence = false;
        private int documents = 0;
        private int docPrinter = -1;
        private int docPages = 0;
        private DrawnPage page;

        private bool isPosPrintLimit = false;
        private int posPrintLimitTimes = 0;
        private int posPrintCount = 0;
        private bool isBarPrintLimit = false;
        private int barPrintLimitTimes = 0;
        private int barcodePrintCount = 0;

        public ReportService()
        {
            current = this;
        }

        #region read-back
        /// <summary>The report service of the control created last.</summary>
        public static ReportService Current
        {
            get { return current; }
        }

        /// <summary>Every page printed (ended or still open), in order.</summary>
        public List<DrawnPage> Pages
        {
            get { return this.pages; }
        }

        public List<string> PrintLog
        {
            get { return this.printLog; }
        }

        /// <summary>Log messages and the windows the control was asked to open.</summary>
        public List<string> Messages
        {
            get { return this.messages; }
        }

        public DataSet DataSet
        {
            get { return this.dataSet; }
        }

        public string ClipboardText { get; private set; }

        /// <summary>The POS template last named to PosPrint, GalbeniaPosPrint or PosPreview.</summary>
        public string TemplateFileName { get; private set; }

        /// <summary>The folder that file names are resolved in.</summary>
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GALBENIA_OCX_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "GalbeniaOcx") : folder;
            }
        }

        /// <summary>The remaining POS prints, or -1 when no limit is set.</summary>
        internal int PosPrintTimesLeft
        {
            get { return this.isPosPrintLimit ? this.posPrintLimitTimes : -1; }
        }

        /// <summary>The remaining barcode prints, or -1 when no limit is set.</summary>
        internal int BarPrintTimesLeft
        {
            get { return this.isBarPrintLimit ? this.barPrintLimitTimes : -1; }
        }

        /// <summary>Whether a barcode limit is set and leaves no print.</summary>
        internal bool BarPrintUsedUp
        {
            get { return this.isBarPrintLimit && this.barPrintLimitTimes <= 0; }
        }

        /// <summary>The POS devices of the same control.</summary>
        internal PosService PosService { get; set; }
        #endregion

        #region files
        public string LoadTextFile(string filename)
        {
            throw NoProductKey("LoadTextFile");
        }

        public void SaveTextFile(string filename, string content)
        {
            throw NoProductKey("SaveTextFile");
        }

        public string LoadBinaryFile(string fileName)
        {
            throw NoProductKey("LoadBinaryFile");
        }

        public void SaveBinaryFile(string fileName, string base64)
        {
            throw NoProductKey("SaveBinaryFile");
        }

        public bool DeleteTextFile(string filename)
        {
            throw NoProductKey("DeleteTextFile");
        }

        public void MoveTextFile(string existingFileName, string newFileName)
        {
            throw NoProductKey("MoveTextFile");
        }

        public string CopyFile(string fromFilename, string toFilename)
        {
            throw NoProductKey("CopyFile");
        }

        public void OpenDir(string dir)
        {
            throw NoProductKey("OpenDir");
        }

        public void OpenExcelFile(string filename)
        {
            throw NoProductKey("OpenExcelFile");
        }

        public string GetOpenFileName(string filter)
        {
            return ChosenFile("GALBENIA_OCX_OPEN_FILE");
        }

        public string GetSaveFileName(string defaultFilename, string filter, string defaultExt)
        {
            return ChosenFile("GALBENIA_OCX_SAVE_FILE");
        }

        /// <summary>The control's log file is galbenia.elf in its folder.</summary>
        public void Log(string message)
        {
            this.messages.Add(message);
            File.AppendAllText(PrepareFile("galbenia.elf"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + "\r\n", new UTF8Encoding(false));
        }

        public void ShowHelp()
        {
            this.messages.Add("ShowHelp");
        }

        public void ProcessMessages()
        {
        }

        public void CopyTextToClipboard(string text)
        {
            this.ClipboardText = text;
        }

        /// <summary>
        /// The control's version and edition, separated by a comma. The stand-in has the members of
        /// the version its callers ask for at least (004's ReportAction: 10.2.0.410 unless a site
        /// requires another), so it tells that version.
        /// </summary>
        public string GetVersionInfo()
        {
            return "10.2.0.410,stand-in";
        }

        /// <summary>Converts a template file of the older format: a template file function.</summary>
        public string ConvertTemplate(string fileName, string templateName)
        {
            throw NoProductKey("ConvertTemplate");
        }

        public void Close()
        {
            this.messages.Add("Close");
        }

        internal static string ResolvePath(string fileName)
        {
            string name = (fileName ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar);
            return Path.IsPathRooted(name) ? name : Path.Combine(Folder, name);
        }

        private static string PrepareFile(string fileName)
        {
            string path = ResolvePath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            return path;
        }

        private static string ChosenFile(string setting)
        {
            string chosen = Environment.GetEnvironmentVariable(setting);
            return string.IsNullOrEmpty(chosen) ? string.Empty : Path.GetFullPath(ResolvePath(chosen));
        }

        /// <summary>The refusal of a file function by a control that accepted no product key.</summary>
        private static Exception NoProductKey(string function)
        {
            return new InvalidOperationException("No valid product key: the printing control's file function " + function + " is not available");
        }
        #endregion

        #region screen and printers
        /// <summary>
        /// The screen DPI. The product key would also open the file functions; the stand-in
        /// accepts no key, so they stay refused.
        /// </summary>
        public double GetScreenDpi(string productKey)
        {
            string dpi = Environment.GetEnvironmentVariable("GALBENIA_OCX_SCREEN_DPI");
            return string.IsNullOrEmpty(dpi) ? 96 : double.Parse(dpi, CultureInfo.InvariantCulture);
        }

        public double GetPrinterIndex()
        {
            return this.printerIndex;
        }

        public string GetPrinters()
        {
            List<string> names = new List<string>();
            foreach (StandInPrinter printer in StandInPrinter.All)
            {
                names.Add(printer.Name);
            }
            return string.Join(";", names.ToArray());
        }

        public string GetFontNames(int printerIndex)
        {
            return "宋体;黑体;楷体;仿宋;微软雅黑;Arial;Courier New;Times New Roman";
        }

        public double GetPrinterDpiX(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            return printer == null ? this.GetScreenDpi(string.Empty) : printer.Dpi;
        }

        public double GetPrinterDpiY(int printerIndex)
        {
            return this.GetPrinterDpiX(printerIndex);
        }

        public double GetPrinterPhysicalOffsetX(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            return printer == null ? 0 : printer.Offset;
        }

        public double GetPrinterPhysicalOffsetY(int printerIndex)
        {
            return this.GetPrinterPhysicalOffsetX(printerIndex);
        }

        public string GetPrinterPapers(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            return printer == null ? string.Empty : string.Join(";", printer.Papers);
        }

        /// <summary>"width;height" in hundredths of a millimetre.</summary>
        public string GetPrinterPaperSize(int printerIndex, int paperIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            if (printer == null || paperIndex < 0 || paperIndex >= printer.Papers.Length)
            {
                return string.Empty;
            }
            double[] size = this.PaperSize(printerIndex, paperIndex);
            return size[0].ToString(CultureInfo.InvariantCulture) + ";" + size[1].ToString(CultureInfo.InvariantCulture);
        }

        public void SetPrinterPaper(int printerIndex, int paperIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            if (printer != null && paperIndex >= 0 && paperIndex < printer.Papers.Length)
            {
                this.paperIndexes[printerIndex] = paperIndex;
            }
        }

        public void SetPrinterPaperOrientation(int printerIndex, int paperOrientation)
        {
            if (this.Select(printerIndex) != null)
            {
                this.orientations[printerIndex] = paperOrientation;
            }
        }

        /// <summary>
        /// Sets the size of the custom paper, in tenths of a millimetre as its callers send it; it is
        /// kept and answered in hundredths, as the other paper sizes.
        /// </summary>
        public void SetPrinterPaperSize(int printerIndex, double width, double height)
        {
            if (this.Select(printerIndex) != null)
            {
                this.customSizes[printerIndex] = new double[] { width * 10, height * 10 };
            }
        }

        public string GetPrinterBinNames(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            return printer == null ? string.Empty : printer.Bins;
        }

        public string GetPrinterPortName(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            return printer == null ? string.Empty : printer.Port;
        }

        public string GetPrinterDriverName(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            return printer == null ? string.Empty : printer.Driver;
        }

        public string GetPrinterComment(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            return printer == null ? string.Empty : printer.Comment;
        }

        /// <summary>"空闲" (idle), or "正在打印" (printing) while a document is open on it.</summary>
        public string GetPrinterStatus(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            if (printer == null)
            {
                return string.Empty;
            }
            return this.docPrinter == printerIndex ? "正在打印" : "空闲";
        }

        public bool ShowPrinterPropertyDialog(int printerIndex)
        {
            return false;
        }

        /// <summary>The printer at that index, which becomes the current printer; null when there is none.</summary>
        private StandInPrinter Select(int printerIndex)
        {
            if (printerIndex < 0 || printerIndex >= StandInPrinter.All.Length)
            {
                return null;
            }
            this.printerIndex = printerIndex;
            return StandInPrinter.All[printerIndex];
        }

        private double[] PaperSize(int printerIndex, int paperIndex)
        {
            StandInPrinter printer = StandInPrinter.All[printerIndex];
            if (printer.Papers[paperIndex] == StandInPrinter.CustomPaper && this.customSizes[printerIndex] != null)
            {
                return this.customSizes[printerIndex];
            }
            return new double[] { printer.Sizes[paperIndex * 2], printer.Sizes[paperIndex * 2 + 1] };
        }
        #endregion

        #region documents and drawing
        public void BeginDoc(int printerIndex)
        {
            this.Select(printerIndex);
            this.documents++;
            this.docPrinter = printerIndex;
            this.docPages = 0;
        }

        public void EndDoc(int printerIndex)
        {
            if (this.page != null)
            {
                this.EndPage(printerIndex);
            }
            if (this.docPrinter != -1 || this.docPages > 0)
            {
                StandInPrinter printer = this.Select(this.docPrinter);
                this.printLog.Add(string.Format("Document {0} on {1}: {2} page(s)", this.documents, printer == null ? "printer " + this.docPrinter : printer.Name, this.docPages));
            }
            this.docPrinter = -1;
            this.docPages = 0;
        }

        public void BeginPage(int printerIndex)
        {
            StandInPrinter printer = this.Select(printerIndex);
            this.page = new DrawnPage();
            this.page.Document = this.documents;
            this.page.PrinterIndex = printerIndex;
            if (printer != null)
            {
                int paperIndex = this.paperIndexes[printerIndex];
                double[] size = this.PaperSize(printerIndex, paperIndex);
                this.page.PrinterName = printer.Name;
                this.page.PaperName = printer.Papers[paperIndex];
                this.page.PaperWidth = size[0];
                this.page.PaperHeight = size[1];
                this.page.Orientation = this.orientations[printerIndex];
            }
            this.pages.Add(this.page);
        }

        public void EndPage(int printerIndex)
        {
            if (this.page != null)
            {
                this.docPages++;
                this.page = null;
            }
        }

        public void SetFontStyle(int printerIndex, bool bold, bool italic, bool underline)
        {
            DeviceState state = this.State(printerIndex);
            state.Bold = bold;
            state.Italic = italic;
            state.Underline = underline;
        }

        public void SetTextStyle(int printerIndex, string fontName, double fontSize, int textColor)
        {
            DeviceState state = this.State(printerIndex);
            state.FontName = fontName;
            state.FontSize = fontSize;
            state.TextColor = textColor;
        }

        public void SetTextAlign(int textHAlign, int textVAlign)
        {
            this.textHAlign = textHAlign;
            this.textVAlign = textVAlign;
        }

        public void SetLineStyle(int printerIndex, int width, int lineKind, int lineColor)
        {
            DeviceState state = this.State(printerIndex);
            state.LineWidth = width;
            state.LineKind = lineKind;
            state.LineColor = lineColor;
        }

        public void SetIsTransparence(bool isTransparence)
        {
            this.isTransparence = isTransparence;
        }

        public void MoveTo(int printerIndex, int x, int y)
        {
            DeviceState state = this.State(printerIndex);
            state.PenX = x;
            state.PenY = y;
        }

        public void LineTo(int printerIndex, int x, int y)
        {
            DeviceState state = this.State(printerIndex);
            DrawnItem item = this.Draw(printerIndex, "Line");
            item.X = state.PenX;
            item.Y = state.PenY;
            item.X2 = x;
            item.Y2 = y;
            state.PenX = x;
            state.PenY = y;
        }

        public void Ellipse(int printerIndex, double x1, double y1, double x2, double y2)
        {
            DrawnItem item = this.Draw(printerIndex, "Ellipse");
            item.X = x1;
            item.Y = y1;
            item.X2 = x2;
            item.Y2 = y2;
        }

        public void FillRect(int printerIndex, int color, int x, int y, int width, int height)
        {
            DrawnItem item = this.Draw(printerIndex, "Rect");
            item.Color = color;
            item.X = x;
            item.Y = y;
            item.Width = width;
            item.Height = height;
        }

        public void DrawText(int printerIndex, string text, int x, int y, int width, int height, bool textWrapping)
        {
            DrawnItem item = this.Draw(printerIndex, "Text");
            item.Text = text;
            item.X = x;
            item.Y = y;
            item.Width = width;
            item.Height = height;
            item.Wrap = textWrapping;
        }

        public void Image(int printerIndex, int x, int y, int width, int height, string base64, int imageRenderStyle)
        {
            DrawnItem item = this.Draw(printerIndex, "Image");
            item.X = x;
            item.Y = y;
            item.Width = width;
            item.Height = height;
            item.Data = Convert.FromBase64String(base64 ?? string.Empty);
            item.ImageStyle = imageRenderStyle;
        }

        /// <summary>An item on the open page, with the device's current font, pen and alignment.</summary>
        private DrawnItem Draw(int printerIndex, string kind)
        {
            if (this.page == null)
            {
                throw new InvalidOperationException("No page is open on printer " + printerIndex + " (BeginPage first)");
            }
            DeviceState state = this.State(printerIndex);
            DrawnItem item = new DrawnItem();
            item.Kind = kind;
            item.FontName = state.FontName;
            item.FontSize = state.FontSize;
            item.Bold = state.Bold;
            item.Italic = state.Italic;
            item.Underline = state.Underline;
            item.Color = kind == "Text" ? state.TextColor : state.LineColor;
            item.HAlign = this.textHAlign;
            item.VAlign = this.textVAlign;
            item.LineWidth = state.LineWidth;
            item.LineKind = state.LineKind;
            item.Transparent = this.isTransparence;
            this.page.Items.Add(item);
            return item;
        }

        /// <summary>Font and pen are kept for each printer index (-1 is the screen).</summary>
        private DeviceState State(int printerIndex)
        {
            DeviceState state;
            if (!this.states.TryGetValue(printerIndex, out state))
            {
                state = new DeviceState();
                this.states[printerIndex] = state;
            }
            return state;
        }
        #endregion

        #region measuring
        public double MeasureTextWidth(int printerIndex, string s)
        {
            DeviceState state = this.State(printerIndex);
            double widest = 0;
            foreach (string line in (s ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
            {
                widest = Math.Max(widest, TextWidth(line, 0, line.Length, state.FontSize));
            }
            return widest;
        }

        public double MeasureTextHeight(int printerIndex, string s, int width, bool textWrapping)
        {
            DeviceState state = this.State(printerIndex);
            return LineEnds(s, width, textWrapping, state.FontSize).Count * state.FontSize * LineFactor;
        }

        /// <summary>As MeasureTextHeight, with lines as high as the font size (no leading).</summary>
        public double MeasureEnglishCharHeight(int printerIndex, string s, int width, bool textWrapping)
        {
            DeviceState state = this.State(printerIndex);
            return LineEnds(s, width, textWrapping, state.FontSize).Count * state.FontSize;
        }

        /// <summary>How many characters of the text fit in the area, wrapped to its width.</summary>
        public double SplitText(int printerIndex, string text, int availableWidth, int availableHeight)
        {
            DeviceState state = this.State(printerIndex);
            List<int> ends = LineEnds(text, availableWidth, true, state.FontSize);
            int fit = (int)Math.Floor(availableHeight / (state.FontSize * LineFactor));
            return fit <= 0 ? 0 : ends[Math.Min(fit, ends.Count) - 1];
        }

        /// <summary>
        /// Where each line of the text ends (after its line break): lines end at line breaks and,
        /// when wrapping, where the next character would pass the width.
        /// </summary>
        private static List<int> LineEnds(string s, int width, bool textWrapping, double fontSize)
        {
            s = s ?? string.Empty;
            List<int> ends = new List<int>();
            int start = 0;
            while (true)
            {
                int lineBreak = s.IndexOf('\n', start);
                int stop = lineBreak < 0 ? s.Length : lineBreak;
                if (stop > start && s[stop - 1] == '\r')
                {
                    stop--;
                }
                while (textWrapping && width > 0 && stop - start > 1 && TextWidth(s, start, stop, fontSize) > width)
                {
                    int take = 1;
                    while (start + take < stop && TextWidth(s, start, start + take + 1, fontSize) <= width)
                    {
                        take++;
                    }
                    start += take;
                    ends.Add(start);
                }
                if (lineBreak < 0)
                {
                    ends.Add(s.Length);
                    return ends;
                }
                ends.Add(lineBreak + 1);
                start = lineBreak + 1;
            }
        }

        private static double TextWidth(string s, int from, int to, double fontSize)
        {
            double width = 0;
            for (int i = from; i < to; i++)
            {
                width += s[i] < 0x80 ? fontSize * NarrowFactor : fontSize;
            }
            return width;
        }
        #endregion

        #region data set
        public void ClearDataSet()
        {
            this.dataSet.Tables.Clear();
        }

        public double AddDataTable(string tableName)
        {
            DataTable table = string.IsNullOrEmpty(tableName) || this.dataSet.Tables.Contains(tableName)
                ? this.dataSet.Tables.Add() : this.dataSet.Tables.Add(tableName);
            return this.dataSet.Tables.IndexOf(table);
        }

        /// <summary>dataType: 0 integer, 1 real, 2 string, 3 time, 4 binary; values are kept as sent.</summary>
        public double AddDataColumn(int tableIndex, string columnName, int dataType)
        {
            DataTable table = this.dataSet.Tables[tableIndex];
            DataColumn column = table.Columns.Add(columnName, typeof(object));
            column.ExtendedProperties["DataType"] = dataType;
            return table.Columns.IndexOf(column);
        }

        public double AddDataRow(int tableIndex)
        {
            DataTable table = this.dataSet.Tables[tableIndex];
            table.Rows.Add(table.NewRow());
            return table.Rows.Count - 1;
        }

        public void SetRowStr(int tableIndex, int rowIndex, int columnIndex, string value)
        {
            this.dataSet.Tables[tableIndex].Rows[rowIndex][columnIndex] = value;
        }

        public void SetRowBytes(int tableIndex, int rowIndex, int columnIndex, string base64)
        {
            this.dataSet.Tables[tableIndex].Rows[rowIndex][columnIndex] = Convert.FromBase64String(base64 ?? string.Empty);
        }

        /// <summary>Writes the data set to DataSet.xml in the folder.</summary>
        public void SaveDatasetToFile()
        {
            this.dataSet.WriteXml(PrepareFile("DataSet.xml"));
        }
        #endregion

        #region POS and barcode printing
        /// <summary>The flag names the POS printing the limit is for; the stand-in has one, so one limit.</summary>
        public void SetIsPosPrintLimit(bool isLimit, bool useGalbeniaPos)
        {
            this.isPosPrintLimit = isLimit;
        }

        public void SetPosPrintLimitTimes(int times, bool useGalbeniaPos)
        {
            this.posPrintLimitTimes = times;
        }

        /// <summary>The POS prints made by the last PosPrint, GalbeniaPosPrint or PosPreview.</summary>
        public double GetPosPrintCount()
        {
            return this.posPrintCount;
        }

        public bool PosPrint(string moduleFileName, bool design)
        {
            return this.PrintPos("PosPrint", moduleFileName, design, this.dataSet.Tables.Count - 1);
        }

        public void PosPrint(string moduleFileName, bool design, int detailTableCount)
        {
            this.PrintPos("PosPrint", moduleFileName, design, detailTableCount);
        }

        public void GalbeniaPosPrint(string moduleFileName, bool design, int detailTableCount)
        {
            this.PrintPos("GalbeniaPosPrint", moduleFileName, design, detailTableCount);
        }

        /// <summary>
        /// The POS print as 004's report devices call it: tableCount counts the tables they added,
        /// the master table (0) and its detail tables.
        /// </summary>
        public void MultiTableBillPrint(string moduleFileName, bool design, int tableCount)
        {
            this.PrintPos("MultiTableBillPrint", moduleFileName, design, tableCount - 1);
        }

        /// <summary>The POS configuration window is closed without changes.</summary>
        public void ShowPosCfg()
        {
            this.messages.Add("ShowPosCfg");
        }

        public void HidePosConfigPage(int pageIndex)
        {
            this.messages.Add("HidePosConfigPage " + pageIndex);
        }

        /// <summary>Opens the cash drawer of the configured POS type on its port.</summary>
        public void PosOpenCashBox()
        {
            string[] pos = StandInPos.Types[0];
            this.PosService.CashboxService.OpenOn(pos[3], pos[4]);
        }

        /// <summary>Shows the text on the customer display of the configured POS type, on its port.</summary>
        public void PosScreenOut(int type, string text)
        {
            string[] pos = StandInPos.Types[0];
            this.PosService.PosScreenService.Show(pos[5], pos[6], type, text);
        }

        /// <summary>The preview window is closed without printing.</summary>
        public void PosPreview(int paperWidth, string moduleFileName, int detailTableCount)
        {
            this.posPrintCount = 0;
            this.TemplateFileName = moduleFileName;
            this.printLog.Add(string.Format("PosPreview {0} width {1}: closed without printing", moduleFileName, paperWidth));
        }

        public void SetIsBarPrintLimit(bool isLimit)
        {
            this.isBarPrintLimit = isLimit;
        }

        public void SetBarPrintLimitTimes(int times)
        {
            this.barPrintLimitTimes = times;
        }

        /// <summary>The barcode prints made by the last PrintBarcode or BarcodeConfig.</summary>
        public double GetBarcodePrintCount()
        {
            return this.barcodePrintCount;
        }

        /// <summary>One print of that many labels, refused when the limit leaves none.</summary>
        public void PrintBarcode(int count)
        {
            if (this.TakeBarcodePrint("PrintBarcode"))
            {
                this.printLog.Add(string.Format("PrintBarcode: {0} label(s), {1} table(s)", count, this.dataSet.Tables.Count));
            }
        }

        /// <summary>
        /// One print of the labels of the first table's rows, each that many times, in a label style
        /// of the barcode configuration; answers whether it printed.
        /// </summary>
        public bool PrintBarcode(int nCopy, string styleName)
        {
            if (Array.IndexOf(StandInPos.BarStyles, styleName) < 0)
            {
                this.barcodePrintCount = 0;
                this.printLog.Add(string.Format("PrintBarcode {0}: no such label style", styleName));
                return false;
            }
            if (!this.TakeBarcodePrint("PrintBarcode " + styleName))
            {
                return false;
            }
            int rows = this.dataSet.Tables.Count > 0 ? this.dataSet.Tables[0].Rows.Count : 0;
            this.printLog.Add(string.Format("PrintBarcode {0}: {1} label(s), {2} of each of {3} row(s)", styleName, nCopy * rows, nCopy, rows));
            return true;
        }

        /// <summary>The label styles of the barcode configuration, separated by commas.</summary>
        public string GetBarStyleNames()
        {
            return string.Join(",", StandInPos.BarStyles);
        }

        /// <summary>Counts one barcode print made elsewhere (the barcode printer) under the limit.</summary>
        internal void CountBarcodePrint()
        {
            if (this.isBarPrintLimit && this.barPrintLimitTimes > 0)
            {
                this.barPrintLimitTimes--;
            }
        }

        /// <summary>Takes one barcode print; false, and logged, when the limit leaves none.</summary>
        private bool TakeBarcodePrint(string kind)
        {
            this.barcodePrintCount = 0;
            if (this.BarPrintUsedUp)
            {
                this.printLog.Add(kind + ": refused, print limit reached");
                return false;
            }
            if (this.isBarPrintLimit)
            {
                this.barPrintLimitTimes--;
            }
            this.barcodePrintCount = 1;
            return true;
        }

        /// <summary>The configuration window is closed without printing.</summary>
        public void BarcodeConfig()
        {
            this.barcodePrintCount = 0;
            this.printLog.Add("BarcodeConfig: closed without printing");
        }

        /// <summary>
        /// Design opens the template's designer, which prints nothing. A print needs the template
        /// file and, under a limit, a print left.
        /// </summary>
        private bool PrintPos(string kind, string moduleFileName, bool design, int detailTableCount)
        {
            this.posPrintCount = 0;
            this.TemplateFileName = moduleFileName;
            if (design)
            {
                this.printLog.Add(string.Format("{0} {1}: designed", kind, moduleFileName));
                return true;
            }
            if (!File.Exists(ResolvePath(moduleFileName)))
            {
                this.printLog.Add(string.Format("{0} {1}: template not found", kind, moduleFileName));
                return false;
            }
            if (this.isPosPrintLimit && this.posPrintLimitTimes <= 0)
            {
                this.printLog.Add(string.Format("{0} {1}: refused, print limit reached", kind, moduleFileName));
                return false;
            }
            if (this.isPosPrintLimit)
            {
                this.posPrintLimitTimes--;
            }
            this.posPrintCount = 1;
            int rows = this.dataSet.Tables.Count > 0 ? this.dataSet.Tables[0].Rows.Count : 0;
            this.printLog.Add(string.Format("{0} {1}: printed, {2} master row(s), {3} detail table(s)", kind, moduleFileName, rows, detailTableCount));
            return true;
        }
        #endregion

        /// <summary>Font, pen and pen position of one printer index.</summary>
        private class DeviceState
        {
            internal string FontName = "宋体";
            internal double FontSize = 12;
            internal int TextColor;
            internal bool Bold;
            internal bool Italic;
            internal bool Underline;
            internal int LineWidth = 1;
            internal int LineKind;
            internal int LineColor;
            internal int PenX;
            internal int PenY;
        }
    }
}
