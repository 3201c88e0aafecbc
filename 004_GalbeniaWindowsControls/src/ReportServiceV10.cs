/*
 * Implements the report-provider contract by turning each property and method into a text command
 * for a browser script object held by a ReportService. Setters send "Name:value" strings through
 * SetScriptInvoke, getters read text replies through GetScriptInvoke and parse them, and actions
 * go through ActionInvoke. The template-building members send their commands in the order they are
 * called, so a template is made by creating it, adding rows of cells between AddRow and EndRow,
 * and then saving it. Members with empty bodies or constant returns send nothing to the script.
 */
using System;
using System.Windows.Browser;

namespace Galbenia.Windows.Controls
{
    internal class ReportServiceV10 : IReportProvider
    {
        #region private field
        /// <summary>
        /// Holds the script object passed to the constructor; every command in this class goes
        /// through this one instance.
        /// </summary>
        private ReportService reportService = new ReportService();

        #endregion

        #region IReportProvider 成员
        /// <summary>
        /// Cached locally so the getter can answer without a script call, and so StyleNames and
        /// StyleIndex can resend it.
        /// </summary>
        private string templateName;

        public ReportServiceV10(ScriptObject wrData)
        {
            reportService.writeData = wrData;
        }
        public void Initialize()
        {
        }

        public void Dispose() {}

        public void SetUseNewDesignForm()
        {
            reportService.SetScriptInvoke("DefaultUseNewDesignForm:0", string.Empty);
        }

        public bool IsInitialized
        {
            // True whenever the constructor received a non-null script object; no call to the
            // script is made.
            get { return reportService.writeData != null; }
        }

        public string Version
        {
            get {
                return reportService.GetScriptInvoke("Version", "123");
            }
        }

        public string VersionInfo
        {
            get { return string.Empty; }
        }

        public string TemplateName
        {
            get
            {
                return templateName;
            }
            set
            {
                templateName = value;
                // The value is written into the command text unchanged, so a null value sends
                // "TemplateName:" with nothing after the colon.
                reportService.SetScriptInvoke("TemplateName:" + value, "");
            }
        }

        public string[] StyleNames
        {
            get
            {
                // Resends the cached template name first, so the style list that comes back
                // belongs to the template this object knows about.
                reportService.SetScriptInvoke("TemplateName:" + this.TemplateName, "");

                string styles = reportService.GetScriptInvoke("StyleNames", "");
                // The reply comes back as one string and is split into names by the shared
                // ReportService helper.
                return ReportService.SplitString(styles);
            }
        }

        public int StyleIndex
        {
            get
            {
                int styleIndex = -1;

                int.TryParse(reportService.GetScriptInvoke("StyleIndex", ""), out styleIndex);

                return styleIndex;
            }
            set
            {
                // The template name goes before the index, so the index is applied to that
                // template's styles.
                reportService.SetScriptInvoke("TemplateName:" + this.TemplateName, "");
                reportService.SetScriptInvoke("StyleIndex:" + value, "");
            }
        }

        public int PrintTimes
        {
            get {
                int times = -1;
                int.TryParse(reportService.GetScriptInvoke("PrintTimes", ""), out times);
                return times;
            }
        }

        public int ExportTimes
        {
            get
            {
                int times = -1;
                int.TryParse(reportService.GetScriptInvoke("ExportTimes", ""), out times);
                return times;
            }
        }

        public int PrintTimesLimit
        {
            set { reportService.SetScriptInvoke("PrintTimesLimit:" + value, ""); }
        }

        public bool AllowExport
        {
            // Booleans are sent as 1 or 0, so true becomes "AllowExport:1".
            set { reportService.SetScriptInvoke("AllowExport:" + (value ? "1" : "0"), ""); }
        }

        public bool AllowPreviewEdit
        {
            set { reportService.SetScriptInvoke("AllowPreviewEdit:" + (value ? "1" : "0"), ""); }
        }

        public void Execute(string reportName)
        {
            reportService.ActionInvoke("Execute", "");
        }

        public void PrintWithoutDialog()
        {
            reportService.ActionInvoke("PrintWithoutDialog", "");
        }

        public void Print()
        {
            reportService.ActionInvoke("Print", "");
        }

        public void ExportData()
        {
            reportService.ActionInvoke("ExportData:0", string.Empty);
        }

        public void Preview()
        {
            reportService.ActionInvoke("Preview", "");
        }

        public void Design()
        {
            reportService.ActionInvoke("Design", "");
        }

        public bool LoadData(string data)
        {
            // The data string goes as the second argument, not inside the command text.
            object r = reportService.ActionInvokeReturn("LoadDataFromGalbenia3", data);
            // Returns true only when the reply is not null, not blank, and converts to 0; for
            // example "0" gives true and "1" gives false. Convert.ToInt32 throws if the reply is
            // not a number.
            if (r != null && !string.IsNullOrWhiteSpace(r.ToString()))
            {
                return Convert.ToInt32(r) == 0;
            }
                                
            return false;
        }

        public void CreateTemplate(string templateName, bool useVertPage)
        {
            // A vertical page is sent as 0 and any other as 1, so ("Sales", true) sends
            // "CreateReport:Sales,0".
            reportService.ActionInvoke("CreateReport:" + templateName + "," + (useVertPage ? 0 : 1), string.Empty);
        }

        public void SetTempatePageMargin(int marginLeftRight, int marginTopBottom)
        {
            // Values go out in the order top, left, right, bottom, so (10, 20) sends
            // "SetReportMargin:20,10,10,20".
            reportService.ActionInvoke(string.Format("SetReportMargin:{0},{1},{2},{3}", marginTopBottom, marginLeftRight, marginLeftRight, marginTopBottom), string.Empty);
        }

        /// <summary>
        /// AddCell multiplies each cell width by this factor before rounding it to an integer.
        /// </summary>
        private static double dotRatio = 3.7795275590551185;

        public void SaveTemplate()
        {
            // Sends EndReport, which closes the template opened by CreateTemplate.
            reportService.ActionInvoke("EndReport", "");
        }

        public void AddTable()
        {
        }

        public void AddRow(int cellCount)
        {
            // Opens a row with the given cell count; EndRow sends the matching EndLine.
            reportService.ActionInvoke("AddLine:" + cellCount, string.Empty);
        }

        public void SetRowHeight(double rowHeight)
        {
        }

        public int LanguageKind { set { } }

        public string MacAddress
        {
            get { return null; }
        }

        public void AddCell(string text, ReportFieldKind fieldKind, double cellWidth, bool showLines, int decimalDigits, ReportHAlign hAlign, ReportFieldFormat fieldFormat)
        {
            // Adds a one-character prefix that marks the field kind: ` for system, @ for master, #
            // for detail and ^ for total. Empty text or the None kind is sent without a prefix,
            // and any other kind throws InvalidOperationException.
            if (!string.IsNullOrEmpty(text) && fieldKind != ReportFieldKind.None)
            {
                if (fieldKind == ReportFieldKind.System)
                    text = "`" + text;
                else if (fieldKind == ReportFieldKind.Master)
                    text = "@" + text;
                else if (fieldKind == ReportFieldKind.Detail)
                    text = "#" + text;
                else if (fieldKind == ReportFieldKind.Total)
                    text = "^" + text; 
                else
                    throw new InvalidOperationException();
            }

            // Rounds to the nearest integer, so a width of 10 becomes 37.795… and is sent as 38.
            int cellWidthInt = (int)Math.Round(cellWidth * dotRatio);
            
            // The showLines flag fills four slots with the same 1 or 0, and the horizontal
            // alignment is sent as its enum number.
            reportService.ActionInvoke(string.Format("AddCell:{0},{1},9,{2},1,{3},1,{4},1,{5},1,1,{6},{7},{8}", 
                text, cellWidthInt, showLines?1:0, showLines ? 1 : 0, showLines ? 1 : 0, showLines ? 1 : 0, decimalDigits, 
                (int)hAlign, 1), string.Empty);
        }

        public void SetCellFont(int fontSize, bool isBold)
        {
            // The font name is fixed; only the size and the bold flag (1 or 0) vary, and the last
            // three values are always 0.
            reportService.ActionInvoke(string.Format("SetCellFont:宋体,{0},{1},{2},{3},{4}", 
                fontSize, isBold?1:0, 0, 0, 0), string.Empty);
        }

        public void SetCellForImage(double cellHeight)
        {
        }

        public void SetCellForNumber(bool displayEmptyForZero)
        {
        }

        public void MergeCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
        {
            // Passes the two corner positions through unchanged, top-left row and cell first, then
            // bottom-right row and cell.
            reportService.ActionInvoke(string.Format("MergeCell:{0},{1},{2},{3}", 
                topLeftRowIndex, topLeftCellIndex, rightBottomRowIndex, rightBottomCellIndex), string.Empty);
        }

        public void EndRow()
        {
            reportService.ActionInvoke("EndLine", "");
        }

        public void ExpandRow(string cellText, string cellItems, bool expandHeader, bool expandDetail, bool expandFooter)
        {
            // Each of the three expand flags is sent as 1 or 0 after the cell text and items.
            reportService.ActionInvoke(string.Format("ExpandPageRow:{0},{1},{2},{3},{4}", 
                cellText, cellItems, expandHeader?1:0, expandDetail?1:0, expandFooter?1:0), string.Empty);
        }

        public void AddChart(int chartMode, int valueLabelKind, int decimalScale, string groupFieldName, string chartFields, string title, bool isValueVisible, bool isView3D, double width, double height)
        {
        }

        public void SetMasterDetailRelation(string masterKeyField, string detailKeyField)
        {
        }

        public bool MasterDetailKeyFieldVisible
        {
            set {}
        }	
        
        public int PageIndex
        {
            get { return 0; }
        }

        public bool DefaultUsePosPrint
        {
            set { }
        }

        public void SetSitePath(string sitePath)
        {
        }

        public bool UseGalbeniaPos
        {
            set { }
        }

        public int AppendReportStyle(string reportName, string styleName)
        {
            return -1;
        }

        public int AppendReportStyles(string styles)
        {
            return -1;
        }

        public bool AllowSaveBaseStyle
        {
            set { }
        }

        public bool EndShowDialog
        {
            get
            {
                int handled = 0;
                // True only when the reply parses to exactly 1; any other number or unparsable
                // text gives false.
                int.TryParse(reportService.GetScriptInvoke("EndShowDialog", ""), out handled);
                return handled == 1;
            }
        }

        public bool ReportIsBegin
        {
            get
            {
                int isPrinting = 0;
                // The getter reads the IsPrinting state, while the setter sends BeginPrint for
                // true and EndPrint for false, so they talk to the script through different calls.
                int.TryParse(reportService.GetScriptInvoke("IsPrinting", ""),out isPrinting);
                return isPrinting== 1;
            }
            set { reportService.ActionInvoke(value ? "BeginPrint" : "EndPrint", string.Empty); }
        }
        #endregion
    }
}
