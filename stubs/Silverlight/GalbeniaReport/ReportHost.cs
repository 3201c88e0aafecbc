// Stand-in for the report host component, the ActiveX control with class id 803B18D2-… that
// 004's ReportV11 puts in the page (not available here). In a page it holds the report program
// (part 002) in a plug-in of its own, started with GalbeniaHostCommand=Init, and hands the page's
// calls on to the program's scripting object, the Facade. This stand-in does that part and no
// more: at its first call it starts the program in an application domain of its own (see
// ReportProgram.cs), and each member that ReportV11 uses goes to the Facade member that does that
// work; limits and permits pass through unchanged. Its ProgId only lets the stand-in page find it
// by its class id. Report data that the site keeps (a paged grid whose rows the component would
// fetch from detailDataUrl) is not fetched: the stand-in refuses it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;

namespace GalbeniaReport
{
    [ProgId("GalbeniaReport.ReportHost")]
    [Guid("803B18D2-97FA-4346-B82A-775F65D09A4D")]
    public class ReportHost
    {
        private ReportProgram program;

        /// <summary>The program, started at the first call.</summary>
        private ReportProgram Program
        {
            get
            {
                if (this.program == null)
                {
                    AppDomainSetup setup = new AppDomainSetup();
                    setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
                    setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                    AppDomain domain = AppDomain.CreateDomain("Galbenia.Report", null, setup);
                    domain.SetData("GALBENIA_INIT_PARAMS", "GalbeniaHostCommand=Init");
                    ReportProgram started = (ReportProgram)domain.CreateInstanceAndUnwrap(typeof(ReportProgram).Assembly.FullName, typeof(ReportProgram).FullName);
                    try
                    {
                        started.Start();
                    }
                    catch (InvalidOperationException)
                    {
                        // A program that did not start leaves no domain behind; the next call tries again.
                        AppDomain.Unload(domain);
                        throw;
                    }
                    this.program = started;
                }
                return this.program;
            }
        }

        private object Call(string name, params object[] args)
        {
            return this.Program.Invoke(name, args);
        }

        #region version and styles

        public string Version
        {
            get { return (string)this.Call("GetVersion", 0); }
        }

        /// <summary>The Facade tells its version only; the version text is that.</summary>
        public string VersionInfo
        {
            get { return (string)this.Call("GetVersion", 0); }
        }

        public string TemplateName
        {
            set { this.Program.SetProperty("TemplateName", value); }
        }

        public string StyleNames
        {
            get { return (string)this.Call("GetStyleNames", 0); }
        }

        public int StyleIndex
        {
            get { return Convert.ToInt32(this.Call("GetStyleIndex", 0)); }
            set { this.Call("SetStyleIndex", value); }
        }

        public int AppendReportStyle(string templateName, string styleName)
        {
            return Convert.ToInt32(this.Call("AppendReportStyle", templateName, styleName));
        }

        public int AppendReportStyles(string styles)
        {
            return Convert.ToInt32(this.Call("AppendReportStyles", styles));
        }

        #endregion

        #region limits and options

        public int PrintTimes
        {
            get { return Convert.ToInt32(this.Call("GetPrintTimes", 0)); }
        }

        public int ExportTimes
        {
            get { return Convert.ToInt32(this.Call("GetExportTimes", 0)); }
        }

        public int PrintTimesLimit
        {
            set { this.Call("SetPrintTimesLimit", value); }
        }

        public bool AllowExport
        {
            set { this.Call("SetAllowExport", value); }
        }

        public bool AllowPrint
        {
            set { this.Call("SetAllowPrint", value); }
        }

        public bool QuickPrint
        {
            set { this.Call("SetQuickPrint", value); }
        }

        public bool MasterDetailKeyFieldVisible
        {
            set { this.Call("SetMasterDetailKeyFieldVisible", value); }
        }

        public bool DefaultUsePosPrint
        {
            set { this.Call("SetDefaultUsePosPrint", value); }
        }

        public bool AllowSaveBaseStyle
        {
            set { this.Call("SetAllowSaveBaseStyle", value); }
        }

        public int LanguageKind
        {
            set { this.Call("SetLanguageKind", value); }
        }

        public void SetSitePath(string sitePath)
        {
            this.Call("SetSitePath", sitePath);
        }

        #endregion

        #region data

        /// <summary>
        /// Loads the report data that 004's ReportAction sends as JSON: masterFields with their
        /// values, and detailFields with detailData.itemList, either once or for each grid in
        /// gridList. Table 0 ("主表") holds the master fields in one row; each grid's rows make a
        /// table of their own (named by its reportField, else "明细1", "明细2" ...), its expand
        /// fields going with it. Columns are named by field name, as ReportAction names the
        /// template's cells, a repeated name taking its occurrence number ("金额", "金额2"); values
        /// are read by dataField. Numbers ("Number" columns) make decimal columns, all else text.
        /// 0 means loaded.
        /// </summary>
        public int LoadDataFromGalbenia3(string data, int reserved)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            IDictionary<string, object> report = (IDictionary<string, object>)serializer.DeserializeObject(data);
            this.Call("ClearDataSet", 0);

            object[] masterFields = GetArray(report, "masterFields");
            int masterTable = this.AddTable("主表", masterFields);
            int masterRow = Convert.ToInt32(this.Call("AddDataRow", masterTable));
            for (int i = 0; i < masterFields.Length; i++)
            {
                this.SetValue(masterTable, masterRow, i, GetValue((IDictionary<string, object>)masterFields[i], "value"));
            }

            object[] grids = GetArray(report, "gridList");
            if (grids.Length == 0)
            {
                grids = new object[] { report };
            }
            for (int i = 0; i < grids.Length; i++)
            {
                IDictionary<string, object> grid = (IDictionary<string, object>)grids[i];
                IDictionary<string, object> detailData = GetValue(grid, "detailData") as IDictionary<string, object>;
                if (detailData == null)
                {
                    throw new InvalidOperationException("The grid's rows are kept on the site (" + GetValue(grid, "detailDataUrl") + "); the report host stand-in does not fetch them.");
                }
                object[] detailFields = GetArray(grid, "detailFields");
                int table = this.AddTable((string)GetValue(grid, "reportField") ?? "明细" + (i + 1), detailFields);
                foreach (IDictionary<string, object> item in GetArray(detailData, "itemList"))
                {
                    int row = Convert.ToInt32(this.Call("AddDataRow", table));
                    for (int j = 0; j < detailFields.Length; j++)
                    {
                        this.SetValue(table, row, j, GetValue(item, (string)GetValue((IDictionary<string, object>)detailFields[j], "dataField")));
                    }
                }
                string expandFields = GetValue(grid, "expandFields") as string;
                if (!string.IsNullOrEmpty(expandFields))
                {
                    this.Call("SetExpandFields", expandFields, i);
                }
            }
            return 0;
        }

        private int AddTable(string tableName, object[] fields)
        {
            int table = Convert.ToInt32(this.Call("AddDataTable", tableName));
            List<string> names = new List<string>();
            foreach (IDictionary<string, object> field in fields)
            {
                string name = (string)GetValue(field, "name");
                int count = names.FindAll(delegate(string used) { return used == name; }).Count;
                names.Add(name);
                int dataType = (string)GetValue(field, "columnType") == "Number" ? 1 : 0;
                this.Call("AddDataColumn", table, count > 0 ? name + (count + 1) : name, dataType);
            }
            return table;
        }

        /// <summary>A value as the page's script passes it: text; dates in local time; none left unset.</summary>
        private void SetValue(int table, int row, int column, object value)
        {
            if (value == null) return;
            string text = value is DateTime ? ((DateTime)value).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            this.Call("SetRowStr", table, row, column, text);
        }

        private static object GetValue(IDictionary<string, object> obj, string name)
        {
            object value;
            return obj.TryGetValue(name, out value) ? value : null;
        }

        private static object[] GetArray(IDictionary<string, object> obj, string name)
        {
            return GetValue(obj, name) as object[] ?? new object[0];
        }

        public void SetMasterDetailRelation(string masterKeyField, string detailKeyField)
        {
            this.Call("SetMasterDetailRelation", masterKeyField, detailKeyField);
        }

        #endregion

        #region template

        public void CreateTemplate(string templateName, int flag)
        {
            this.Call("CreateTemplate", templateName, flag);
        }

        public void SetTempatePageMargin(int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            this.Call("SetTempatePageMargin", marginLeft, marginTop, marginRight, marginBottom);
        }

        public void ClearTemplatePages()
        {
            this.Call("ClearTemplatePages", 0);
        }

        public int AddTemplatePage()
        {
            return Convert.ToInt32(this.Call("AddTemplatePage", 0));
        }

        public int AddTemplateTable(int pageIndex)
        {
            return Convert.ToInt32(this.Call("AddTemplateTable", pageIndex));
        }

        public int AddTemplateTableRow(int pageIndex, int elementIndex)
        {
            return Convert.ToInt32(this.Call("AddTemplateTableRow", pageIndex, elementIndex));
        }

        public void SetTemplateTableRowHeight(int pageIndex, int elementIndex, int rowIndex, double rowHeight)
        {
            this.Call("SetTemplateTableRowHeight", pageIndex, elementIndex, rowIndex, rowHeight);
        }

        public int AddTemplateTableCell(int pageIndex, int elementIndex, int rowIndex, string text, int fieldKind, double cellWidth)
        {
            return Convert.ToInt32(this.Call("AddTemplateTableCell", pageIndex, elementIndex, rowIndex, text, fieldKind, cellWidth));
        }

        public void SetTemplateTableCellLineVisible(int pageIndex, int elementIndex, int rowIndex, int cellIndex, bool leftLineVisible, bool topLineVisible, bool rightLineVisible, bool bottomLineVisible)
        {
            this.Call("SetTemplateTableCellLineVisible", pageIndex, elementIndex, rowIndex, cellIndex, leftLineVisible, topLineVisible, rightLineVisible, bottomLineVisible);
        }

        public void SetTemplateTableCellTextAlign(int pageIndex, int elementIndex, int rowIndex, int cellIndex, int hAlign, int vAlign)
        {
            this.Call("SetTemplateTableCellTextAlign", pageIndex, elementIndex, rowIndex, cellIndex, hAlign, vAlign);
        }

        public void SetTemplateTableCellFieldFormat(int pageIndex, int elementIndex, int rowIndex, int cellIndex, int fieldFormat, int decimalDigits)
        {
            this.Call("SetTemplateTableCellFieldFormat", pageIndex, elementIndex, rowIndex, cellIndex, fieldFormat, decimalDigits);
        }

        public void SetTemplateTableCellFont(int pageIndex, int elementIndex, int rowIndex, int cellIndex, string fontName, int fontSize, bool isBoldFont, bool isItalic, bool isUnderline)
        {
            this.Call("SetTemplateTableCellFont", pageIndex, elementIndex, rowIndex, cellIndex, fontName, fontSize, isBoldFont, isItalic, isUnderline);
        }

        public void SetTemplateTableCellKind(int pageIndex, int elementIndex, int rowIndex, int cellIndex, int cellKind, double cellHeight)
        {
            this.Call("SetTemplateTableCellKind", pageIndex, elementIndex, rowIndex, cellIndex, cellKind, cellHeight);
        }

        public void SetTemplateTableCellForNumber(int pageIndex, int elementIndex, int rowIndex, int cellIndex, bool displayEmptyForZero)
        {
            this.Call("SetTemplateTableCellForNumber", pageIndex, elementIndex, rowIndex, cellIndex, displayEmptyForZero);
        }

        public void MergeTemplateTableCell(int pageIndex, int elementIndex, int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
        {
            this.Call("MergeTemplateTableCell", pageIndex, elementIndex, topLeftRowIndex, topLeftCellIndex, rightBottomRowIndex, rightBottomCellIndex);
        }

        /// <summary>The Facade finds the table by its page (one table a page): the table index stays here.</summary>
        public void ExpandTemplateTableRow(int pageIndex, int elementIndex, string cellText, string cellItems, bool expandHead, bool expandDetail, bool expandFooter)
        {
            this.Call("ExpandTemplateTableRow", pageIndex, cellText, cellItems, expandHead, expandDetail, expandFooter);
        }

        public int AddTemplateChart(int pageIndex, int chartMode, int valueLabelKind, int decimalScale, string groupFieldName, string chartFields, string title, bool isValueVisible, bool isView3D, double width, double height)
        {
            return Convert.ToInt32(this.Call("AddTemplateChart", pageIndex, chartMode, valueLabelKind, decimalScale, groupFieldName, chartFields, title, isValueVisible, isView3D, width, height));
        }

        public void SaveTemplate()
        {
            this.Call("SaveTemplate", 0);
        }

        #endregion

        #region commands

        public void Execute()
        {
            this.Call("Execute", 0);
        }

        public void Print()
        {
            this.Call("Print", 0);
        }

        public void PrintWithoutDialog()
        {
            this.Call("PrintWithoutDialog", 0);
        }

        public void Preview()
        {
            this.Call("Preview", 0);
        }

        public void Design()
        {
            this.Call("Design", 0);
        }

        public void ExportData(int reserved)
        {
            this.Call("ExportData", reserved);
        }

        #endregion
    }
}
