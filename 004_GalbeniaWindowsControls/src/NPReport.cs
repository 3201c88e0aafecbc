/*
 * Implements IReportProvider by calling global JavaScript functions in the hosting page through
 * HtmlPage.Window.Invoke, then converting their results with Convert or ToString. CreatePlugin
 * puts a plugin object element with a fixed id into the body and adds a script element built from
 * NpReportScript.GetScript() to the head. Initialize does this before invoking the script's
 * SetIsUseGalbeniaReport and Initialize, so it comes before the other calls. The flag given to the
 * constructor decides whether Execute opens a server report page or calls the script, and whether
 * AddCell rewrites text and width first.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    internal class NPReport : IReportProvider
    {
        /// <summary>
        /// An element that already has the fixed id is removed from the body before a new one is
        /// appended, so the page ends up with the freshly created plugin object under that id.
        /// </summary>
        internal static void CreatePlugin()
        {
            HtmlElement elem = HtmlPage.Document.GetElementById("__npreportplugin");
            if (elem != null)
                HtmlPage.Document.Body.RemoveChild(elem);

            HtmlDocument doc = HtmlPage.Document;
            elem = HtmlPage.Document.CreateElement("object");

            elem.SetAttribute("type", "application/x-graspreportdsp");
            elem.SetAttribute("id", "__npreportplugin");
            HtmlPage.Document.Body.AppendChild(elem);

            HtmlElement script = HtmlPage.Document.CreateElement("script");
            script.SetAttribute("type", "text/javascript");
            // The script source goes in through the DOM text property and runs when the element is
            // appended to the first head element on the next line.
            script.SetProperty("text", NpReportScript.GetScript());
            ((HtmlElement)HtmlPage.Document.GetElementsByTagName("head")[0]).AppendChild(script);
        }
        #region IReportProvider 成员

        /// <summary>
        /// Only stored and returned by ReportIsBegin; nothing else in this class reads or writes
        /// it.
        /// </summary>
        private bool reportIsBegin;
        /// <summary>
        /// Fixed at construction. Besides choosing paths in Execute and AddCell, it is handed to
        /// the page script during Initialize.
        /// </summary>
        private bool isUsingGalbeniaReport;

        public NPReport( bool usingGalbeniaReport)
        {
            isUsingGalbeniaReport = usingGalbeniaReport; 
        }

        public void Initialize()
        {
            HtmlElement elem = HtmlPage.Document.GetElementById("__npreportplugin");
            if (elem != null)
                HtmlPage.Document.Body.RemoveChild(elem);

            // The plugin object and script must be in the page before the two Invoke calls below,
            // which call functions by name on the page window.
            CreatePlugin();        
            HtmlPage.Window.Invoke("SetIsUseGalbeniaReport", this.isUsingGalbeniaReport);
            HtmlPage.Window.Invoke("Initialize");
        }

        /// <summary>
        /// Dispose and SetUseNewDesignForm have empty bodies, so the plugin element and script stay
        /// in the page after disposal.
        /// </summary>
        public void Dispose()
        {
        }

        public void SetUseNewDesignForm()
        {
        }

        public bool IsInitialized
        {
            get 
            {
                // Asked of the script on every read; Convert.ToBoolean turns a null result into
                // false.
                object obj = HtmlPage.Window.Invoke("GetIsInitialized");
                return Convert.ToBoolean(obj);
            }
        }

        public string Version
        {
            get
            {
                // ToString is called on the raw result, so a null result from the script raises
                // NullReferenceException; VersionInfo and MacAddress behave the same way.
                return HtmlPage.Window.Invoke("GetReportVersion").ToString();
            }
        }

        public string VersionInfo
        {
            get
            {
                return HtmlPage.Window.Invoke("GetVersionInfo").ToString();
            }
        }

        public string TemplateName
        {
            set
            {
                HtmlPage.Window.Invoke("SetTemplateName", value);
            }
        }

        public string[] StyleNames
        {
            get
            {
                // The script returns one string, cast directly, which ReportV10.SplitString turns
                // into the array.
                return ReportV10.SplitString((string)HtmlPage.Window.Invoke("GetStyleNames"));
            }
        }

        public int StyleIndex
        {
            get
            {
                // If the script returns a double, Convert.ToInt32 rounds it to the nearest integer
                // (2.5 gives 2), and it maps null to 0; PrintTimes, ExportTimes and PageIndex
                // convert the same way.
                return Convert.ToInt32(HtmlPage.Window.Invoke("GetStyleIndex"));
            }
            set
            {
                HtmlPage.Window.Invoke("SetStyleIndex", value);
            }
        }

        public int PrintTimes
        {
            get
            {
                return Convert.ToInt32(HtmlPage.Window.Invoke("GetPrintTimes"));
            }
            
        }

        public int ExportTimes
        {
            get
            {
                return Convert.ToInt32(HtmlPage.Window.Invoke("GetExportTimes"));
            }
            
        }

        public int PrintTimesLimit
        {
            set
            {
                HtmlPage.Window.Invoke("SetPrintTimesLimit", value);
            }
        }

        public bool AllowExport
        {
            set
            {
                HtmlPage.Window.Invoke("SetAllowExport", value);
            }
        }

        public bool QuickPrint
        {
            set
            {
                HtmlPage.Window.Invoke("SetIsQuickPrint", value);
            }
        }

        public int LanguageKind
        {
            set
            {
                HtmlPage.Window.Invoke("SetLanguageKind", value);
            }
        }

        public int PageIndex
        {
            get
            {
                return Convert.ToInt32(HtmlPage.Window.Invoke("GetPageIndex"));
            }
        }

        public bool DefaultUsePosPrint
        {
            set
            {
                HtmlPage.Window.Invoke("SetDefaultUsePosPrint", value);
            }
        }

        public bool MasterDetailKeyFieldVisible
        {
            set
            {
                HtmlPage.Window.Invoke("SetMasterDetailKeyFieldVisible", value);
            }
        }

        public bool UseGalbeniaPos
        {
            set
            {
                HtmlPage.Window.Invoke("SetIsUseGalbeniaPos", value);
            }
        }

        public string MacAddress
        {
            get 
            {
                return HtmlPage.Window.Invoke("GetMacAddress").ToString();
            }
        }

        public void Execute(string reportName)
        {
            // Outside Galbenia report mode the plugin is not used. A modal dialog opens on the
            // system UI page Report/Report.gspx, with the report name added as the ReportName URL
            // parameter and the fixed arguments 197 and 235.
            if (!this.isUsingGalbeniaReport)
            {
                string url = Galbenia.Common.BrowserUtils.GetSysUIUrl("Report/Report.gspx");
                url = Galbenia.Common.BrowserUtils.AddUrlParam(url, "ReportName", reportName);
                Galbenia.Common.BrowserUtils.ShowModalDialog(url, 197, 235);
            }
            else
            {
                HtmlPage.Window.Invoke("Execute", reportName);
            }
        }

        public void PrintWithoutDialog()
        {
            HtmlPage.Window.Invoke("PrintWithoutDialog");
        }

        public void Print()
        {
            HtmlPage.Window.Invoke("Print");
        }

        public void ExportData()
        {
            HtmlPage.Window.Invoke("ExportData");
        }

        public void Preview()
        {
            HtmlPage.Window.Invoke("Preview");
        }

        public void Design()
        {
            HtmlPage.Window.Invoke("Design");
        }

        public bool LoadData(string data)
        {
            object obj = HtmlPage.Window.Invoke("LoadData", data);
            // Success means a result that converts to 0. Because Convert.ToInt32 maps null to 0, a
            // script that returns nothing also counts as loaded.
            return Convert.ToInt32(obj) == 0;
        }

        public void CreateTemplate(string templateName, bool useVertPage)
        {
            // A vertical page maps to 0 and a horizontal page to 1 for the script; Convert.ToInt32
            // leaves the int unchanged.
            int pageDirection = useVertPage ? 0 : 1;
            HtmlPage.Window.Invoke("CreateTemplate", templateName, Convert.ToInt32(pageDirection));
        }

        public void SetTempatePageMargin(int marginLeftRight, int marginTopBottom)
        {
            HtmlPage.Window.Invoke("SetTempatePageMargin", marginLeftRight, marginTopBottom);
        }

        public void SaveTemplate()
        {
            HtmlPage.Window.Invoke("SaveTemplate");
        }

        public void AddTable()
        {
            HtmlPage.Window.Invoke("AddTable");
        }

        public void AddRow(int cellCount)
        {
            HtmlPage.Window.Invoke("AddRow", cellCount);
        }

        public void SetRowHeight(double rowHeight)
        {
            HtmlPage.Window.Invoke("SetRowHeight", rowHeight);
        }

        public void AddCell(string text, ReportFieldKind fieldKind, double cellWidth, bool showLines, int decimalDigits,
            ReportHAlign hAlign, ReportFieldFormat fieldFormat)
        {
            // Text and width are rewritten here before reaching the script. In Galbenia report
            // mode, both pass through unchanged.
            if (!this.isUsingGalbeniaReport)
            {
                // Text with a field kind gets a one-character marker: for "Name", System gives
                // "`Name", Master "@Name", Detail "#Name" and Total "^Name". Empty text or kind
                // None is left alone, and any other kind throws InvalidOperationException.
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
                double rate = 3.7795275590551185;
                // Width is scaled and rounded to a whole number, then stored back as a double: 20
                // becomes 20 × 3.7795275590551185 = 75.59, rounded to 76. Math.Round sends
                // midpoints to the even neighbour.
                cellWidth = (int)Math.Round(cellWidth * rate);
            }

            // The three enum arguments are passed to the script as their underlying integer
            // values.
            HtmlPage.Window.Invoke("AddCell", text, (int)fieldKind, cellWidth, showLines, decimalDigits, (int)hAlign, (int)fieldFormat);
        }

        public void SetCellFont(int fontSize, bool isBold)
        {
            HtmlPage.Window.Invoke("SetCellFont", fontSize, isBold);
        }

        public void SetCellForImage(double cellHeight)
        {
            HtmlPage.Window.Invoke("SetCellForImage", cellHeight);
        }

        public void SetCellForNumber(bool displayEmptyForZero)
        {
            HtmlPage.Window.Invoke("SetCellForNumber", displayEmptyForZero);
        }

        public void MergeCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
        {
            // Corners are passed as given; this class does not check that the top-left corner
            // precedes the bottom-right one.
            HtmlPage.Window.Invoke("MergeCell", topLeftRowIndex, topLeftCellIndex, rightBottomRowIndex, rightBottomCellIndex);
        }

        public void EndRow()
        {
            HtmlPage.Window.Invoke("EndRow");
        }

        public void ExpandRow(string cellText, string cellItems, bool expandHeader, bool expandDetail, bool expandFooter)
        {
            HtmlPage.Window.Invoke("ExpandRow", cellText, cellItems, expandHeader, expandDetail, expandFooter);
        }

        public void AddChart(int chartMode, int valueLabelKind, int decimalScale, string groupFieldName, string chartFields,
            string title, bool isValueVisible, bool isView3D, double width, double height)
        {
            HtmlPage.Window.Invoke("AddChart", chartMode, valueLabelKind, decimalScale, groupFieldName, chartFields, title,
                isValueVisible, isView3D, width, height);
        }

        public void SetMasterDetailRelation(string masterKeyField, string detailKeyField)
        {
            HtmlPage.Window.Invoke("SetMasterDetailRelation", masterKeyField, detailKeyField);
        }

        public void SetSitePath(string sitePath)
        {
            HtmlPage.Window.Invoke("SetSitePath", sitePath);
        }

        public int AppendReportStyle(string reportName, string styleName)
        {
            object obj = HtmlPage.Window.Invoke("AppendReportStyle", reportName, styleName);
            // The script's result is returned as an int, with null converting to 0;
            // AppendReportStyles does the same.
            return Convert.ToInt32(obj);
        }

        public int AppendReportStyles(string styles)
        {
            object obj = HtmlPage.Window.Invoke("AppendReportStyles", styles);
            return Convert.ToInt32(obj);
        }

        public bool AllowSaveBaseStyle
        {
            // The value is ignored, and EndShowDialog always reports false, so neither reaches the
            // page script.
            set { }
        }

        public bool EndShowDialog
        {
            get { return false; }
        }

        public bool ReportIsBegin
        {
            get { return this.reportIsBegin; }
            set { this.reportIsBegin = value; }
        }
        #endregion
    }
}
