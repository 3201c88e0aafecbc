/*
 * Implements the same report provider members over a different control. It keeps the page, table,
 * row and cell indexes the control returns, so each later call can address the right part. Calls
 * must come in order: AddTable sets the page and table, AddRow needs a table, AddCell needs a row,
 * and the cell setters need a cell; the Check methods throw InvalidOperationException otherwise.
 * Members that use ocx need Initialize to have created it.
 */
using System;
using System.Windows.Browser;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Resources;

namespace Galbenia.Windows.Controls
{
	class ReportV11 : IReportProvider
	{
		private ScriptObject ocx;

		public void Initialize()
		{
			// The null check makes repeat calls keep the first control, and outside a browser ocx
			// stays null. When ProductTag is set, a non-null dispatch object replaces the created
			// control.
			if (BrowserUtils.IsRunningInBrowser && this.ocx == null)
			{
				this.ocx = BrowserUtils.CreateOcx("803B18D2-97FA-4346-B82A-775F65D09A4D");
                if (string.IsNullOrEmpty(ClientSettings.ProductTag) == false)
                {
                    ScriptObject dispatch = PrintDispatch.CreateActiveX("GetReportHostDsp");
                    if (dispatch != null) this.ocx = dispatch;
                }
			}

		}
        public void SetUseNewDesignForm()
        {
        }
		public void Dispose()
		{
            

		}

		public bool IsInitialized
		{
			get
			{
				return this.ocx != null;
			}
		}

		public string Version
		{
			get { return (string)this.ocx.GetProperty("Version"); }
		}

		public string VersionInfo
		{
			get { return (string)this.ocx.GetProperty("VersionInfo"); }
		}

		public string TemplateName
		{
			set { this.ocx.SetProperty("TemplateName", value); }
		}

		public bool MasterDetailKeyFieldVisible
		{
			set { this.ocx.SetProperty("MasterDetailKeyFieldVisible", value); }
		}

		public string[] StyleNames
		{
			get { return ReportV10.SplitString((string)this.ocx.GetProperty("StyleNames")); }
		}

		public int StyleIndex
		{
			get { return Convert.ToInt32(this.ocx.GetProperty("StyleIndex")); }
			set { this.ocx.SetProperty("StyleIndex", value); }
		}

		public int PrintTimes
		{
			get { return Convert.ToInt32(this.ocx.GetProperty("PrintTimes")); }
		}

		public int ExportTimes
		{
			get { return Convert.ToInt32(this.ocx.GetProperty("ExportTimes")); }
		}

		public int PrintTimesLimit
		{
			set { this.ocx.SetProperty("PrintTimesLimit", value); }
		}

		public bool AllowExport
		{
			set { this.ocx.SetProperty("AllowExport", value); }
		}

        public bool QuickPrint
        {
            set { this.ocx.SetProperty("QuickPrint", value); }
        }

        public bool AllowPrint
        {
            set { this.ocx.SetProperty("AllowPrint", value); }
        }

		public int LanguageKind
		{
			set { this.ocx.SetProperty("LanguageKind", value); }
		}

		public void Execute(string reportName)
		{
			this.ocx.Invoke("Execute", new object[] { });
		}
        public void PrintWithoutDialog()
        {
            this.ocx.Invoke("PrintWithoutDialog", new object[] {  });
        }
		public void Print()
		{
			this.ocx.Invoke("Print", new object[] { });
		}

		public void ExportData()
		{
			this.ocx.Invoke("ExportData", new object[] { 0 });
		}

		public void Preview()
		{
			this.ocx.Invoke("Preview", new object[] { });
		}

		public void Design()
		{
			this.ocx.Invoke("Design", new object[] { });
		}

		/// <summary>
		/// Converts the result with Convert.ToInt32, so a null result becomes 0 and a non-numeric
		/// one throws.
		/// </summary>
		private int InvokeInt(string name, params object[] args)
		{
			object obj = this.ocx.Invoke(name, args);
			return Convert.ToInt32(obj);
		}

		public bool LoadData(string data)
		{
			// Success means a result of 0, which includes a null return.
			int result = this.InvokeInt("LoadDataFromGalbenia3", data, 0);
			return result == 0;
		}

		public void CreateTemplate(string templateName, bool useVertPage)
		{
			// true maps to 0 and false to 1.
			int iUseVertPage = useVertPage ? 0 : 1;
			this.ocx.Invoke("CreateTemplate", templateName, iUseVertPage);
		}

		public void SetTempatePageMargin(int marginLeftRight, int marginTopBottom)
		{
			// Sends left/right and top/bottom twice in alternating order, then clears the
			// control's template pages. The stored page, table, row and cell indexes are left as
			// they were.
			this.ocx.Invoke("SetTempatePageMargin", marginLeftRight, marginTopBottom, marginLeftRight, marginTopBottom);
			this.ocx.Invoke("ClearTemplatePages");
		}

		public void SaveTemplate()
		{
            this.ocx.Invoke("SaveTemplate", new object[] { });
		}

		/// <summary>
		/// Page of the most recent AddTable; it starts at 0 and is exposed through PageIndex.
		/// </summary>
		private int pageIndex = 0;
		/// <summary>
		/// -1 means no table yet, which CheckTableIndex rejects.
		/// </summary>
		private int tableIndex = -1;

		public void AddTable()
		{
			// Each table gets a fresh page, and the table index comes from the control for that
			// page.
			this.pageIndex = this.InvokeInt("AddTemplatePage");
			this.tableIndex = this.InvokeInt("AddTemplateTable", this.pageIndex);
		}

		private void CheckTableIndex()
		{
			// No member sets the indexes back to -1, so each check passes once any table, row or
			// cell has been added.
			if (this.tableIndex < 0) throw new InvalidOperationException();
		}

		private int rowIndex = -1;

		public void AddRow(int cellCount)
		{

			this.CheckTableIndex();
			// Each new row overwrites rowIndex.
			this.rowIndex = this.InvokeInt("AddTemplateTableRow", this.pageIndex, this.tableIndex);
		}

		public void SetRowHeight(double rowHeight)
		{
			this.CheckRowIndex();
			this.ocx.Invoke("SetTemplateTableRowHeight", this.pageIndex, this.tableIndex, this.rowIndex, rowHeight);
		}

		private int cellIndex = -1;

		public void AddCell(string text, ReportFieldKind fieldKind, double cellWidth, bool showLines, int decimalDigits, ReportHAlign hAlign, ReportFieldFormat fieldFormat)
		{
			// Adds the cell to the current row, then sets its borders, alignment and format with
			// the returned cell index; all four borders follow showLines together. The field kind
			// goes to the control as an int, with none of the marker prefixes that ReportV10 adds.
			this.CheckRowIndex();
			this.cellIndex = this.InvokeInt("AddTemplateTableCell", this.pageIndex, this.tableIndex, rowIndex, text, (int)fieldKind, cellWidth);
			this.ocx.Invoke("SetTemplateTableCellLineVisible", this.pageIndex, this.tableIndex, rowIndex, cellIndex, showLines, showLines, showLines, showLines);
			this.ocx.Invoke("SetTemplateTableCellTextAlign", this.pageIndex, this.tableIndex, rowIndex, cellIndex, (int)hAlign, 1);
			this.ocx.Invoke("SetTemplateTableCellFieldFormat", this.pageIndex, this.tableIndex, rowIndex, cellIndex, (int)fieldFormat, decimalDigits);
		}

		private void CheckRowIndex()
		{
			this.CheckTableIndex();
			if (this.rowIndex < 0) throw new InvalidOperationException();
		}

		private void CheckCellIndex()
		{
			this.CheckRowIndex();
			if (this.cellIndex < 0) throw new InvalidOperationException();
		}

		public void SetCellFont(int fontSize, bool isBold)
		{
			this.CheckCellIndex();
			this.ocx.Invoke("SetTemplateTableCellFont", this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, "宋体", fontSize, isBold, false, false);
		}

		public void SetCellForImage(double cellHeight)
		{
			this.CheckCellIndex();
			// Sends a fixed kind value and cellHeight for the current cell.
			this.ocx.Invoke("SetTemplateTableCellKind", this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, 4, cellHeight);
		}

		public void SetCellForNumber(bool displayEmptyForZero)
		{
			// A false value returns before the index check, so the call never throws and sends
			// nothing.
			if (!displayEmptyForZero) return;
			this.CheckCellIndex();
			this.ocx.Invoke("SetTemplateTableCellForNumber", this.pageIndex, this.tableIndex, this.rowIndex, this.cellIndex, displayEmptyForZero);
		}

		public void MergeCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
		{
			// Only the table is checked; the merge corners are sent as given and are not compared
			// with rowIndex or cellIndex.
			this.CheckTableIndex();
			this.ocx.Invoke("MergeTemplateTableCell", this.pageIndex, this.tableIndex, topLeftRowIndex, topLeftCellIndex, rightBottomRowIndex, rightBottomCellIndex);
		}

		/// <summary>
		/// Rows need no closing call here, because the next AddRow replaces rowIndex.
		/// </summary>
		public void EndRow()
		{
		}

		public void ExpandRow(string cellText, string cellItems, bool expandHeader, bool expandDetail, bool expandFooter)
		{
			// Addresses the current page and table and passes no row index.
			this.ocx.Invoke("ExpandTemplateTableRow", this.pageIndex, this.tableIndex, cellText, cellItems, expandHeader, expandDetail, expandFooter);
		}

		public void SetMasterDetailRelation(string masterKeyField, string detailKeyField)
		{
			this.ocx.Invoke("SetMasterDetailRelation", masterKeyField, detailKeyField);
		}

		public void AddChart(int chartMode, int valueLabelKind, int decimalScale, string groupFieldName,
			string chartFields, string title, bool isValueVisible, bool isView3D, double width, double height)
		{
			// A chart takes its own new page, and PageIndex stays on the table page, so later rows
			// still reach the current table.
			int chartPageIndex = this.InvokeInt("AddTemplatePage");
			this.ocx.Invoke("AddTemplateChart", chartPageIndex, chartMode, valueLabelKind, decimalScale, groupFieldName,
				chartFields, title, isValueVisible, isView3D, width, height);
		}

		public int AppendReportStyle(string reportName, string styleName)
		{
			// Returns the control's result as an int, or 0 when the control returns null.
			int result = this.InvokeInt("AppendReportStyle", reportName, styleName);
			return result;
		}

		public int AppendReportStyles(string styles)
		{
			int result = this.InvokeInt("AppendReportStyles", styles);
			return result;
		}

		public string MacAddress
		{
			get
			{
				return (string)this.ocx.GetProperty("MacAddress");
			}
		}

		public int PageIndex
		{
			// 0 until AddTable runs.
			get { return this.pageIndex; }
		}

        public bool DefaultUsePosPrint
        {
            set { this.ocx.SetProperty("DefaultUsePosPrint", value); }
        }

        public void SetSitePath(string sitePath)
        {
            this.ocx.Invoke("SetSitePath", sitePath);
        }

        public bool UseGalbeniaPos
        {
            set
            {
                this.ocx.SetProperty("UseGalbeniaPos", value);
            }
        }

        public bool AllowSaveBaseStyle
        {
            set { this.ocx.SetProperty("AllowSaveBaseStyle", value); }
        }

        public bool EndShowDialog {
            get { return false; }
        }

        /// <summary>
        /// Stored only; this class neither reads nor sets it.
        /// </summary>
        public bool ReportIsBegin { get; set; }
    }
}
