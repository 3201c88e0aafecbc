/*
 * Implements IReportProvider by turning each call into a text command for the page-side report
 * service. Settings go through SetScriptInvoke or GetScriptInvoke, actions through ActionInvoke,
 * and calls whose reply matters through ActionInvokeReturn. Args joins the arguments with commas,
 * with booleans as 1 or 0 and numbers in invariant culture. Building a template needs a fixed
 * order: AddTable stores the page and table indexes, AddRow stores the row index, AddCell stores
 * the cell index, and later calls send the stored indexes back. The Check methods throw
 * InvalidOperationException when a required step has not produced a valid index.
 */
using System;
using System.Globalization;
using System.Windows.Browser;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// The newer report engine (the operations of ReportV11) through the report print service:
    /// each call goes to the page's script object as a "Command:args" string, as ReportServiceV10
    /// does for the older engine. The page, table, row and cell indexes come back from the
    /// service and are kept here, as ReportV11 keeps them.
    /// </summary>
    internal class ReportServiceV11 : IReportProvider
    {
        #region private field
        private ReportService reportService = new ReportService();
        private string templateName;
        /// <summary>
        /// The page index starts at 0, but -1 in the table, row and cell indexes marks that none
        /// exists yet, and the Check methods refuse it.
        /// </summary>
        private int pageIndex = 0;
        private int tableIndex = -1;
        private int rowIndex = -1;
        private int cellIndex = -1;

        #endregion

        public ReportServiceV11(ScriptObject wrData)
        {
            // IsInitialized depends only on this script object being non-null.
            reportService.writeData = wrData;
        }

        /// <summary>
        /// Sends the command and reads the reply as a number; a missing or non-numeric reply gives
        /// -1, which the index checks below refuse.
        /// </summary>
        private int InvokeInt(string command)
        {
            int result;
            return int.TryParse(reportService.ActionInvokeReturn(command, string.Empty), out result) ? result : -1;
        }

        private static string Args(params object[] args)
        {
            // Example: Args(2, 1.5, true, "a") gives "2,1.5,1,a". Invariant culture keeps the
            // decimal point a dot whatever the system locale, and text arguments are joined as
            // they are.
            string[] texts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object arg = args[i];
                if (arg is bool)
                    texts[i] = (bool)arg ? "1" : "0";
                else
                    texts[i] = Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
            return string.Join(",", texts);
        }

        private void CheckTableIndex()
        {
            // Throws when AddTable has not run or its reply was not a number.
            if (this.tableIndex < 0) throw new InvalidOperationException();
        }

        private void CheckRowIndex()
        {
            this.CheckTableIndex();
            if (this.rowIndex < 0) throw new InvalidOperationException();
        }

        /// <summary>
        /// Each check includes the ones above it, so a cell call before any AddCell throws even
        /// when a table and a row exist.
        /// </summary>
        private void CheckCellIndex()
        {
            this.CheckRowIndex();
            if (this.cellIndex < 0) throw new InvalidOperationException();
        }

        #region IReportProvider 成员

        public void Initialize()
        {
        }

        public void Dispose() {}

        /// <summary>
        /// Nothing to send: the newer engine has no DefaultUseNewDesignForm (Facade has none), and
        /// ReportV11 leaves it empty too.
        /// </summary>
        public void SetUseNewDesignForm()
        {
        }

        public bool IsInitialized
        {
            get { return reportService.writeData != null; }
        }

        public string Version
        {
            get { return reportService.GetScriptInvoke("Version", string.Empty); }
        }

        public string VersionInfo
        {
            get { return reportService.GetScriptInvoke("VersionInfo", string.Empty); }
        }

        public string TemplateName
        {
            get { return templateName; }
            set
            {
                templateName = value;
                // The name is both stored and sent at once, so later calls can send it again.
                reportService.SetScriptInvoke("TemplateName:" + value, string.Empty);
            }
        }

        public bool MasterDetailKeyFieldVisible
        {
            set { reportService.SetScriptInvoke("MasterDetailKeyFieldVisible:" + Args(value), string.Empty); }
        }

        public string[] StyleNames
        {
            get
            {
                // As in ReportServiceV10, the template name goes again before the query.
                reportService.SetScriptInvoke("TemplateName:" + this.TemplateName, string.Empty);
                // SplitString turns the service's single reply into the array of names.
                return ReportService.SplitString(reportService.GetScriptInvoke("StyleNames", string.Empty));
            }
        }

        public int StyleIndex
        {
            get
            {
                int styleIndex;
                return int.TryParse(reportService.GetScriptInvoke("StyleIndex", string.Empty), out styleIndex) ? styleIndex : -1;
            }
            set
            {
                // Two commands are sent in order: the stored template name, then the index.
                reportService.SetScriptInvoke("TemplateName:" + this.TemplateName, string.Empty);
                reportService.SetScriptInvoke("StyleIndex:" + value, string.Empty);
            }
        }

        public int PrintTimes
        {
            get
            {
                int times;
                // A reply that is not a number gives -1; ExportTimes below does the same.
                return int.TryParse(reportService.GetScriptInvoke("PrintTimes", string.Empty), out times) ? times : -1;
            }
        }

        public int ExportTimes
        {
            get
            {
                int times;
                return int.TryParse(reportService.GetScriptInvoke("ExportTimes", string.Empty), out times) ? times : -1;
            }
        }

        public int PrintTimesLimit
        {
            set { reportService.SetScriptInvoke("PrintTimesLimit:" + value, string.Empty); }
        }

        public bool AllowExport
        {
            set { reportService.SetScriptInvoke("AllowExport:" + Args(value), string.Empty); }
        }

        public bool AllowPreviewEdit
        {
            set { reportService.SetScriptInvoke("AllowPreviewEdit:" + Args(value), string.Empty); }
        }

        public int LanguageKind
        {
            set { reportService.SetScriptInvoke("LanguageKind:" + value, string.Empty); }
        }

        public void Execute(string reportName)
        {
            reportService.ActionInvoke("Execute", string.Empty);
        }

        public void PrintWithoutDialog()
        {
            reportService.ActionInvoke("PrintWithoutDialog", string.Empty);
        }

        public void Print()
        {
            reportService.ActionInvoke("Print", string.Empty);
        }

        public void ExportData()
        {
            // The command always carries the fixed argument 0.
            reportService.ActionInvoke("ExportData:0", string.Empty);
        }

        public void Preview()
        {
            reportService.ActionInvoke("Preview", string.Empty);
        }

        public void Design()
        {
            reportService.ActionInvoke("Design", string.Empty);
        }

        public bool LoadData(string data)
        {
            // 0 means success; a blank reply is a failure.
            string r = reportService.ActionInvokeReturn("LoadDataFromGalbenia3", data);
            // A non-blank reply that is not an integer makes Convert.ToInt32 throw a
            // FormatException rather than return false.
            if (!string.IsNullOrWhiteSpace(r))
            {
                return Convert.ToInt32(r) == 0;
            }
            return false;
        }

        public void CreateTemplate(string templateName, bool useVertPage)
        {
            // The vertical-page flag is sent as 0 when true and 1 when false.
            reportService.ActionInvoke("CreateTemplate:" + Args(templateName, useVertPage ? 0 : 1), string.Empty);
        }

        public void SetTempatePageMargin(int marginLeftRight, int marginTopBottom)
        {
            // The two margins are sent twice, in the order left-right, top-bottom, left-right,
            // top-bottom, and then the template pages are cleared. The stored page, table, row and
            // cell indexes are left as they were.
            reportService.ActionInvoke("SetTempatePageMargin:" + Args(marginLeftRight, marginTopBottom, marginLeftRight, marginTopBottom), string.Empty);
            reportService.ActionInvoke("ClearTemplatePages", string.Empty);
        }

        public void SaveTemplate()
        {
            reportService.ActionInvoke("SaveTemplate", string.Empty);
        }

        /// <summary>
        /// Each table goes on a new page, as in ReportV11.
        /// </summary>
        public void AddTable()
        {
            // Only the page and table indexes are replaced here; the row and cell indexes keep
            // their previous values until AddRow and AddCell run.
            this.pageIndex = this.InvokeInt("AddTemplatePage");
            this.tableIndex = this.InvokeInt("AddTemplateTable:" + Args(this.pageIndex));
        }

        public void AddRow(int cellCount)
        {
            this.CheckTableIndex();
            // The new row's index comes from the service reply; cells are then added one at a time
            // with AddCell.
            this.rowIndex = this.InvokeInt("AddTemplateTableRow:" + Args(this.pageIndex, this.tableIndex));
        }

        public void SetRowHeight(double rowHeight)
        {
            this.CheckRowIndex();
            reportService.ActionInvoke("SetTemplateTableRowHeight:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, rowHeight), string.Empty);
        }

        public void AddCell(string text, ReportFieldKind fieldKind, double cellWidth, bool showLines, int decimalDigits, ReportHAlign hAlign, ReportFieldFormat fieldFormat)
        {
            this.CheckRowIndex();
            // A cell takes four commands. The first creates it and stores its index. The next
            // three send showLines four times for line visibility, the alignment with a fixed
            // second value of 1, and the number format with decimalDigits.
            this.cellIndex = this.InvokeInt("AddTemplateTableCell:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, text, (int)fieldKind, cellWidth));
            reportService.ActionInvoke("SetTemplateTableCellLineVisible:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, showLines, showLines, showLines, showLines), string.Empty);
            reportService.ActionInvoke("SetTemplateTableCellTextAlign:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, (int)hAlign, 1), string.Empty);
            reportService.ActionInvoke("SetTemplateTableCellFieldFormat:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, (int)fieldFormat, decimalDigits), string.Empty);
        }

        public void SetCellFont(int fontSize, bool isBold)
        {
            this.CheckCellIndex();
            // The font name is fixed, and the two trailing false values go out as 0,0. For
            // example, size 12 bold on cell 2 of row 1 ends in ",12,1,0,0".
            reportService.ActionInvoke("SetTemplateTableCellFont:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, "宋体", fontSize, isBold, false, false), string.Empty);
        }

        public void SetCellForImage(double cellHeight)
        {
            this.CheckCellIndex();
            reportService.ActionInvoke("SetTemplateTableCellKind:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, 4, cellHeight), string.Empty);
        }

        public void SetCellForNumber(bool displayEmptyForZero)
        {
            // As in ReportV11, only the empty-for-zero case is sent.
            if (!displayEmptyForZero) return;
            // The check runs only after the early return, so a false argument never throws, even
            // with no cell.
            this.CheckCellIndex();
            reportService.ActionInvoke("SetTemplateTableCellForNumber:" + Args(this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, displayEmptyForZero), string.Empty);
        }

        public void MergeCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
        {
            // Only the table is checked; the merge corners are sent as given and are not compared
            // with the stored row and cell indexes.
            this.CheckTableIndex();
            reportService.ActionInvoke("MergeTemplateTableCell:" + Args(this.pageIndex, this.tableIndex, topLeftRowIndex, topLeftCellIndex, rightBottomRowIndex, rightBottomCellIndex), string.Empty);
        }

        /// <summary>
        /// Nothing to send: the newer engine's rows are added one by one (AddTemplateTableRow) and
        /// need no EndLine, as in ReportV11.
        /// </summary>
        public void EndRow()
        {
        }

        public void ExpandRow(string cellText, string cellItems, bool expandHeader, bool expandDetail, bool expandFooter)
        {
            // No check runs here, so without AddTable the command carries a table index of -1.
            reportService.ActionInvoke("ExpandTemplateTableRow:" + Args(this.pageIndex, this.tableIndex, cellText, cellItems, expandHeader, expandDetail, expandFooter), string.Empty);
        }

        public void SetMasterDetailRelation(string masterKeyField, string detailKeyField)
        {
            reportService.ActionInvoke("SetMasterDetailRelation:" + Args(masterKeyField, detailKeyField), string.Empty);
        }

        public void AddChart(int chartMode, int valueLabelKind, int decimalScale, string groupFieldName,
            string chartFields, string title, bool isValueVisible, bool isView3D, double width, double height)
        {
            // A chart takes its own new page, as in ReportV11; PageIndex stays on the table page.
            int chartPageIndex = this.InvokeInt("AddTemplatePage");
            reportService.ActionInvoke("AddTemplateChart:" + Args(chartPageIndex, chartMode, valueLabelKind, decimalScale, groupFieldName,
                chartFields, title, isValueVisible, isView3D, width, height), string.Empty);
        }

        public int AppendReportStyle(string reportName, string styleName)
        {
            // Returns the service's reply as a number, or -1 when it is not one.
            return this.InvokeInt("AppendReportStyle:" + Args(reportName, styleName));
        }

        public int AppendReportStyles(string styles)
        {
            // The styles text is appended after the colon unchanged, without going through Args.
            return this.InvokeInt("AppendReportStyles:" + styles);
        }

        public string MacAddress
        {
            get { return reportService.GetScriptInvoke("MacAddress", string.Empty); }
        }

        public int PageIndex
        {
            get { return this.pageIndex; }
        }

        public bool DefaultUsePosPrint
        {
            set { reportService.SetScriptInvoke("DefaultUsePosPrint:" + Args(value), string.Empty); }
        }

        public void SetSitePath(string sitePath)
        {
            // The path is appended as it is, without going through Args.
            reportService.ActionInvoke("SetSitePath:" + sitePath, string.Empty);
        }

        public bool UseGalbeniaPos
        {
            set { reportService.SetScriptInvoke("UseGalbeniaPos:" + Args(value), string.Empty); }
        }

        public bool AllowSaveBaseStyle
        {
            set { reportService.SetScriptInvoke("AllowSaveBaseStyle:" + Args(value), string.Empty); }
        }

        /// <summary>
        /// The service shows its dialog on its own; as with ReportServiceV10, "1" means it has
        /// closed.
        /// </summary>
        public bool EndShowDialog
        {
            get
            {
                int handled;
                // TryParse leaves 0 on failure, so any reply other than "1" reads as false.
                int.TryParse(reportService.GetScriptInvoke("EndShowDialog", string.Empty), out handled);
                return handled == 1;
            }
        }

        public bool ReportIsBegin
        {
            get
            {
                int isPrinting;
                int.TryParse(reportService.GetScriptInvoke("IsPrinting", string.Empty), out isPrinting);
                return isPrinting == 1;
            }
            // Setting sends BeginPrint or EndPrint, but the getter asks IsPrinting, so the value
            // read back comes from the service, not from the last assignment.
            set { reportService.ActionInvoke(value ? "BeginPrint" : "EndPrint", string.Empty); }
        }
        #endregion
    }
}
