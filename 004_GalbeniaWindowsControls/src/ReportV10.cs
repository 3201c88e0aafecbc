/*
 * Drives an external scripting object for reports through the IReportProvider members. Initialize
 * creates the object. Properties map to SetProperty and GetProperty calls by name, and template
 * building maps to Invoke calls: CreateTemplate to CreateReport, AddRow to AddLine, EndRow to
 * EndLine and SaveTemplate to EndReport. Members without a counterpart here have empty bodies or
 * return fixed values (-1, 0, null, false). Members that call into writeData need Initialize to
 * have set it first.
 */
using System;
using System.Windows.Browser;
using Galbenia.Common;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    class ReportV10 : IReportProvider
    {
        static double dotRatio = 3.7795275590551185;

        /// <summary>
        /// Null until Initialize runs inside a browser; IsInitialized tests exactly this.
        /// </summary>
        private ScriptObject writeData;

        /// <summary>
        /// Outside the browser nothing is created and writeData stays null. When ProductTag is set,
        /// a dispatch object is tried and replaces the control only when it is non-null, so the
        /// control from CreateOcx stays as the fallback. Calls are not guarded, so each call
        /// creates a new object.
        /// </summary>
        public void Initialize()
        {
            if (BrowserUtils.IsRunningInBrowser)
            {
                this.writeData = CPrintWriteData.CreateOcx();
                if (string.IsNullOrEmpty(ClientSettings.ProductTag) == false) {
                    ScriptObject dispatch = PrintDispatch.CreateActiveX("GetWriteDataDsp");
                    if (dispatch != null) this.writeData = dispatch;
                }
            }
        }

        public void Dispose()
        {
           

        }
        public void SetUseNewDesignForm()
        {
            // Sets DefaultUseNewDesignForm to the string "false" on every call; the method takes
            // no argument.
            this.writeData.SetProperty("DefaultUseNewDesignForm", "false");
        }
        public bool IsInitialized
        {
            get
            {
                return this.writeData != null;
            }
        }

        public string Version
        {
            get { return (string)this.writeData.GetProperty("Version"); }
        }

        public string VersionInfo
        {
            get { return (string)this.writeData.GetProperty("VersionInfo"); }
        }

        /// <summary>
        /// Splits a comma-separated list in which double quotes group text that contains commas and
        /// a backslash makes the next quote literal. The quote characters and every backslash are
        /// dropped. Example: a,"b,c",d\"e gives a, then b,c, then d"e.
        /// </summary>
        internal static string[] SplitString(string str)
        {

            // Null or empty input returns an empty array rather than one empty item.
            if (string.IsNullOrEmpty(str)) return new string[0];
            //用分割结果保存集合初始化
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();

            // finding is true inside quotes. escape is set by a backslash and cleared by the quote
            // it makes literal.
            bool finding = false;
            bool escape = false;
            string current = null;

            foreach (char item in str)
            {
                if (item == ',')
                {
                    if (finding)
                    {
                        current += item;
                    }
                    else
                    {
                        // A comma outside quotes ends the item, so two commas in a row give a
                        // null entry.
                        result.Add(current);
                        current = null;
                    }
                }
                else if (item == '\\')
                {
                    escape = true;
                }
                else if (item == '"')
                {
                    if (escape)
                    {
                        escape = false;
                        current += item;
                    }
                    else
                    {
                        if (finding)
                        {
                            // A closing quote ends the quoting; the comma or the end of the text
                            // that follows adds the item.
                            finding = false;
                        }
                        else
                        {
                            finding = true;
                        }
                    }
                }
                else
                {
                    current += item;
                }
            }


            // Adds the last item unless it is null, so a trailing comma or a trailing empty quoted
            // item adds no entry.
            if (current != null)
            {
                result.Add(current);
            }

            return result.ToArray();
        }

        //---------------------------------------------------------------------
        //====================设计和执行模版

        public string TemplateName
        {
            set {
                // The data directory is sent before the template name whenever ClientSettings has
                // one; with no directory, only TemplateName is set.
                if (string.IsNullOrEmpty(ClientSettings.CPrintDataDirName) == false)
                {
                    this.writeData.SetProperty("DataDirName", ClientSettings.CPrintDataDirName);
                }
                this.writeData.SetProperty("TemplateName", value); 
            }
        }

        public string[] StyleNames
        {
            get
            {
                return SplitString((string)this.writeData.GetProperty("StyleNames"));
            }
        }

        public int StyleIndex
        {
            get { return Convert.ToInt32(this.writeData.GetProperty("StyleIndex")); }
            set { this.writeData.SetProperty("StyleIndex", value); }
        }

        public int PrintTimes
        {
            get { return Convert.ToInt32(this.writeData.GetProperty("PrintTimes")); }
        }

        public int ExportTimes
        {
            get { return Convert.ToInt32(this.writeData.GetProperty("ExportTimes")); }
        }

        public int PrintTimesLimit
        {
            set { this.writeData.SetProperty("PrintTimesLimit", value); }
        }

        public bool AllowExport
        {
            set { this.writeData.SetProperty("AllowExport", value); }
        }

        public bool AllowPreviewEdit
        {
            set { this.writeData.SetProperty("AllowPreviewEdit", value); }
        }

        /// <summary>
        /// Does not use writeData. It opens Report/Report.gspx in a modal dialog with reportName as
        /// the ReportName URL parameter, and any exception raised there is caught and dropped.
        /// </summary>
        public void Execute(string reportName)
        {

            try
            {
                string url = BrowserUtils.GetSysUIUrl("Report/Report.gspx");
                url = BrowserUtils.AddUrlParam(url, "ReportName", reportName);
                BrowserUtils.ShowModalDialog(url, 197, 235);
            }
            catch { }


        }

        public void PrintWithoutDialog()
        {
            writeData.Invoke("PrintWithoutDialog", new object[] { });
        }

        public void Print()
        {
            writeData.Invoke("Print", new object[] { });
        }

        public void ExportData()
        {
            writeData.Invoke("ExportData", new object[] { 0 });
        }

        public void Preview()
        {
            writeData.Invoke("Preview", new object[] { });
        }

        public void Design()
        {
            writeData.Invoke("Design", new object[] { });
        }

        /// <summary>
        /// Returns true only when the control's return value converts to 0, and a null return also
        /// converts to 0.
        /// </summary>
        public bool LoadData(string data)
        {
            object obj = this.writeData.Invoke("LoadDataFromGalbenia3", new object[] { data, 0 });
            return Convert.ToInt32(obj) == 0;
        }

        public void CreateTemplate(string templateName, bool useVertPage)
        {
            // useVertPage true is sent as 0 and false as 1.
            this.writeData.Invoke("CreateReport", new object[] { templateName, useVertPage ? 0 : 1 });
        }

        public void SetTempatePageMargin(int marginLeftRight, int marginTopBottom)
        {
            // Sends top/bottom, left/right, left/right, top/bottom to SetReportMargin, so each of
            // the two values fills two of its four slots.
            this.writeData.Invoke("SetReportMargin", new object[] { marginTopBottom, marginLeftRight, marginLeftRight, marginTopBottom });
        }

        public void SaveTemplate()
        {
            this.writeData.Invoke("EndReport", new object[] { });
        }

        public void AddTable()
        {
        }

        public void AddRow(int cellCount)
        {
            // Only cellCount is sent, because this provider keeps no row index; EndRow closes the
            // line with EndLine.
            writeData.Invoke("AddLine", new object[] { cellCount });
        }

        public void SetRowHeight(double rowHeight)
        {
        }

        public int LanguageKind
        {
            set
            {
            }
        }

        public string MacAddress
        {
            get { return null; }
        }

        public void AddCell(string text, ReportFieldKind fieldKind, double cellWidth, bool showLines,
                            int decimalDigits, ReportHAlign hAlign, ReportFieldFormat fieldFormat)
        {

            // Prefixes a field name with a marker by kind before adding the cell: ` for system, @
            // for master, # for detail and ^ for total. For example, the text Amount with kind
            // Detail is sent as #Amount. Empty text or kind None is sent unchanged, and any other
            // kind with text throws InvalidOperationException.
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
            // Example: a width of 20 times dotRatio is 75.59, which is sent as 76.
            int w = (int)Math.Round(cellWidth * dotRatio);

            // After text and width come fixed values. The four border flags are set to 1 or 0 from
            // showLines, followed by decimalDigits and the alignment enum as an int.
            writeData.Invoke("AddCell", new object[] {
				text, 
                w, 
                9, 
                showLines ? 1 : 0, 
                1, 
                showLines ? 1 : 0, 
                1, 
                showLines ? 1 : 0, 
                1, 
                showLines ? 1 : 0, 
                1, 
                1,
                decimalDigits, 
                (int)hAlign, 
                1
            });
        }

        public void SetCellFont(int fontSize, bool isBold)
        {
            // The font name is fixed and only size and bold vary; bold is sent as 1 or 0, and the
            // remaining three flags are 0.
            writeData.Invoke("SetCellFont", new object[] { "宋体", fontSize, isBold ? 1 : 0, 0, 0, 0 });
        }

        public void SetCellForImage(double cellHeight)
        {
        }

        public void SetCellForNumber(bool displayEmptyForZero)
        {
        }

        public void MergeCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
        {
            writeData.Invoke("MergeCell", new object[] { topLeftRowIndex, topLeftCellIndex, rightBottomRowIndex, rightBottomCellIndex});
        }

        public void EndRow()
        {
            writeData.Invoke("EndLine", new object[] { });
        }

        public void ExpandRow(string cellText, string cellItems, bool expandHeader, bool expandDetail, bool expandFooter)
        {
            // The three expand flags go through as booleans, unlike AddCell, which converts its
            // flags to 1 or 0.
            writeData.Invoke("ExpandPageRow", new object[] { cellText, cellItems, expandHeader, expandDetail, expandFooter });
        }

        public void AddChart(int chartMode, int valueLabelKind, int decimalScale, string groupFieldName,
                             string chartFields, string title, bool isValueVisible, bool isView3D, double width, double height)
        {
        }

        public void SetMasterDetailRelation(string masterKeyField, string detailKeyField)
        {
        }

        public bool MasterDetailKeyFieldVisible
        {
            set { }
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
            set
            {
            }
        }

        public int AppendReportStyle(string reportName, string styleName)
        {
            // Returns -1 without calling the control.
            return -1;
        }

        public int AppendReportStyles(string styles)
        {
            return -1;
        }

        public bool AllowSaveBaseStyle
        {
            set
            {
            }
        }


        public bool EndShowDialog
        {
            get { return false; }
        }

        /// <summary>
        /// A plain stored flag; nothing in this class reads or writes it.
        /// </summary>
        public bool ReportIsBegin { get; set; }
    }
}
