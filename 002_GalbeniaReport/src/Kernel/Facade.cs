/*
 * Gives the hosting page a script-callable facade that loads data, builds a report template and
 * starts design, preview, print, execute or export on the shared Engine.Instance. Data is fed in
 * steps: AddDataTable creates a table, AddDataColumn adds typed columns, AddDataRow appends rows,
 * and SetRowStr or SetRowBytes fill cells by the indexes those calls returned. Templates are built
 * the same way: pages first, then text, chart or table elements, then table rows and cells, and
 * the setters look these up by page, element, row and cell index. Design, Preview, Print and
 * Execute set mode flags on the engine, then navigate the main page with a command when no MDI
 * panel exists, or drive the engine directly when one does. Before a preview, a print or a save,
 * cells absorbed by merges are stripped from tables; when saving with dynamic expand columns,
 * column widths are also rescaled.
 */
namespace Galbenia.Report.Kernel {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Browser;
    using Galbenia.Collections;
    using Galbenia.Data;
    using Galbenia.Report.Elements;
    using Galbenia.Serialization.Xml;
    using Galbenia.Windows;
    using Galbenia.Windows.Common;
    using MessageBox = Galbenia.Windows.Common.MessageBox;
    using Galbenia.Windows.Controls;
    using System.Text;
    using Galbenia.Report.Common;
    using ReportService = Galbenia.BaseOcx.Common.ReportService;
    using ReportStyles = Galbenia.Report.Common.ReportStyles;
    using ReportStyle = Galbenia.Report.Common.ReportStyle;
    using ReportStyleItem = Galbenia.Report.Common.ReportStyleItem;

	/// <summary>
	/// 打印接口模块（此接口是被顶层控件调用的接口规范，必须保证接口的兼容性）
	/// </summary>
	[ScriptableType]
	public class Facade {
		/// <summary>
		/// Set to true only by Design and handed to Engine.Instance.QueryClose when the host asks
		/// to close; nothing in this class sets it back to false.
		/// </summary>
		private bool isDesgin = false;

		/// <summary>
		/// 初始化ReportService
		/// </summary>
		/// <param name="baseService">打印服务</param>
		[ScriptableMember()]
		public void SetReportService(object baseService) {
            // The cast and the init both run inside the try, so a failure, including a failed cast
            // of a value that is not a ScriptObject, is shown in a message box instead of reaching
            // the caller.
            try {
            	ReportService.Init((ScriptObject)baseService);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
		}
		
		/// <summary>
		/// 打印的服务组件
		/// </summary>
		public void SetReportHostService(object reportHostService) {
            // This method has no ScriptableMember attribute, unlike most members here. Close sets
            // the value back to null.
            Engine.ReportHostService = (ScriptObject)reportHostService;
		}

		[ScriptableMember()]
		public void QueryClose(int reserved) {
            // The reserved argument is ignored; the close check is told only whether Design has
            // run on this facade.
            Engine.Instance.QueryClose(isDesgin);
		}

		/// <summary>
		/// 模板名称：根据客户名称创建模板，客户名称+表名称(亦表的ID)
		/// </summary>
		[ScriptableMember()]
		public string TemplateName {
			get { return Engine.Instance.TemplateName; }
			// Setting a new name also clears ExpandFiledsDic, which drops the fields registered
			// through SetExpandFields, so those must be registered after the name is set.
			set { Engine.Instance.TemplateName = value; Engine.Instance.ExpandFiledsDic.Clear();}
		}
		
		/// <summary>
		/// 设置站点路径，以供打印时使用站点路径下的打印样式
		/// </summary>
		[ScriptableMember()]
		public void SetSitePath(String sitePath){
			// Only stored here; SetMenuItem shows the style download menu item once this value is
			// non-empty.
			Engine.Instance.SitePath = sitePath;
		}
		
		/// <summary>
		/// 清除数据集
		/// </summary>
		[ScriptableMember()]
		public void ClearDataSet(int reserved) {
			// Tables and the parallel TablesColumnNames list are cleared together so their indexes
			// stay aligned; SizeGroupIndex and AllExpandFiledsDic are reset later, when
			// AddDataTable next finds no tables.
			Engine.Instance.Dataset.DataSet.Tables.Clear();
			Engine.Instance.Dataset.TablesColumnNames.Clear();
		}

		/// <summary>
		/// 添加数据表
		/// </summary>
		[ScriptableMember()]
		public int AddDataTable(string tableName) {
			// 当前表数量
			int currTableCount = Engine.Instance.Dataset.DataSet.Tables.Count;
			// The return value is the count before adding, so the first table gets index 0.
			// SizeGroupIndex and AllExpandFiledsDic hold one slot per detail table at tableIndex -
			// 1: adding table 1 creates slot 0, adding table 2 creates slot 1. When no table
			// exists yet, both are emptied instead, so a new data load starts clean.
			if(currTableCount >= 1)
			{
				// -1 means no size-group column has been seen yet for this detail table;
				// AddDataColumn overwrites it when one is added.
				Engine.Instance.SizeGroupIndex.Add(-1);
				Engine.Instance.AllExpandFiledsDic.Add(currTableCount-1, new List<string>()); 
			} else {
				Engine.Instance.SizeGroupIndex.Clear();
				Engine.Instance.AllExpandFiledsDic.Clear();
			}
			// 该处理'每次在最后增加子表，那么清空动态扩展列的信息'
			Engine.Instance.CellExpand.Clear();
			// The new table has no columns; AddDataColumn must be called for each column before
			// rows are added and filled.
			DataTable dt = new DataTable();
			dt.TableName = tableName;
			Engine.Instance.Dataset.DataSet.Tables.Add(dt);
			// A name list is pushed for every table so that TablesColumnNames[i] always belongs to
			// Tables[i].
			Engine.Instance.Dataset.TablesColumnNames.Add(new List<string>());
			return currTableCount;
		}

		/// <summary>
		/// 清除数据集：在此可以执行打印组件的动态载入(避免重复拖入数据表引起的附加不必要的样式生成)
		/// </summary>
		/// <param name="tableIndex"></param>
		[ScriptableMember()]
		public void ClearDataTable(int tableIndex) {
			// CheckTableIndex throws InvalidOperationException for an index below zero or not less
			// than the table count, before anything is replaced.
			DataTable baseTable = CheckTableIndex(tableIndex);
			DataTable newTable = new DataTable();
			newTable.TableName = baseTable.TableName;
			// The table is replaced with an empty one under the same name, which drops its rows
			// and columns. TablesColumnNames for this index is emptied to match.
			Engine.Instance.Dataset.DataSet.Tables[tableIndex] = newTable;
			Engine.Instance.Dataset.TablesColumnNames[tableIndex].Clear();
		}

		/// <summary>
		/// 添加数据列
		/// </summary>
		[ScriptableMember()]
		public int AddDataColumn(int tableIndex, string columnName, int dataType) {
			// Adds one typed column to an existing table and returns its zero-based position.
			// Tables[tableIndex] is read directly, so the table must already have been added.
			Dataset dataset = Engine.Instance.Dataset;
			DataTable dataTable = dataset.DataSet.Tables[tableIndex];
			// 字符串型 
			System.Type currType = typeof(String);
			// Type codes: 1 gives Decimal, 2 DateTime, 3 a byte array, and any other code String.
			// A column named 行号 is Decimal whatever its code.
			if (dataType == 1 || columnName.Equals("行号"))
				currType = typeof(Decimal);
			else if (dataType == 2)
				currType = typeof(DateTime);
			else if (dataType == 3)
				currType = typeof(byte[]);
			IList<String> columnNames = dataset.TablesColumnNames[tableIndex];
			// Slashes are replaced only when the first one is past position 0: 'a/b' becomes
			// 'a_b', and then every slash in the name changes, but '/a' is left as it is because
			// IndexOf returns 0.
			if(columnName.IndexOf('/') > 0)
			{
				columnName = columnName.Replace('/', '_');
			}
			// 当前列名存在的数量
			int columnCount = GetColumnCount(columnNames, columnName);
			// 报表向导中存在相同列名出错
			string newColumnName = columnName;
			// Only the first table renames repeated names. If 'Qty' was already added twice
			// (compared case-insensitively), the third DataColumn is named 'Qty3', while
			// TablesColumnNames still records plain 'Qty', so the count keeps rising on each
			// repeat.
			if(columnCount > 0 && tableIndex == 0)
				newColumnName = string.Format("{0}{1}", columnName, columnCount + 1);
			DataColumn dataColumn = new DataColumn(newColumnName, currType);
			dataTable.Columns.Add(dataColumn);
			columnNames.Add(columnName);
			// This position is what SetRowStr and SetRowBytes expect as columnIndex.
			int columnIndex = dataTable.Columns.Count - 1;
			// Matching the engine's size-group name records this column's position in the detail
			// table's slot at tableIndex - 1; SetRowStr then gathers the distinct values written
			// to that column.
			if(newColumnName.Equals(Engine.SizeGroup)){
				Engine.Instance.SizeGroupIndex[tableIndex-1] = columnIndex;
			}
			return columnIndex;
		}
		
		/// <summary>
		/// Counts the list entries equal to columnName after lowering both, e.g. ['Qty', 'qty',
		/// 'Amt'] with 'QTY' gives 2.
		/// </summary>
		private int GetColumnCount(IList<string> columnNames, string columnName){
			int countVal = 0;
			foreach(string name in columnNames){
				if(name.ToLower().Equals(columnName.ToLower()))
					countVal++;
			}
			return countVal;
		}

		/// <summary>
		/// 添加数据行
		/// </summary>
		[ScriptableMember()]
		public int AddDataRow(int tableIndex) {
			// 表不存在时不允许添加行
			if(Engine.Instance.Dataset.DataSet.Tables.Count < tableIndex+1)
				throw new InvalidOperationException();
			DataTable dataTable = Engine.Instance.Dataset.DataSet.Tables[tableIndex];
			DataRow dataRow = dataTable.NewRow();
			dataTable.Rows.Add(dataRow);
			// The returned row index is the rowIndex that SetRowStr and SetRowBytes expect.
			return dataTable.Rows.Count - 1;
		}

		/// <summary>
		/// 设置字符列值
		/// </summary>
		[ScriptableMember()]
		public void SetRowStr(int tableIndex, int rowIndex, int columnIndex, string value) {
			// CheckIndex throws before anything changes when the table, row or column index is out
			// of range.
			DataRow dataRow = CheckIndex(tableIndex, rowIndex, columnIndex);
			// For detail tables (index 1 and up), a value written into the recorded size-group
			// column is added to that table's distinct-value list in first-seen order; writing
			// 'S', 'M', 'S' gives ['S', 'M']. The Count test skips tables that have no
			// SizeGroupIndex slot.
			if(tableIndex > 0){
				if(Engine.Instance.SizeGroupIndex.Count > tableIndex - 1 &&
				   Engine.Instance.SizeGroupIndex[tableIndex-1] == columnIndex &&
				   !Engine.Instance.AllExpandFiledsDic[tableIndex - 1].Contains(value))
					Engine.Instance.AllExpandFiledsDic[tableIndex - 1].Add(value);
			}
			// Any exception from the assignment is swallowed, so a value the column's type
			// rejects, such as text in a Decimal column, is not reported to the caller.
			try {
				dataRow[columnIndex] = value;
			} catch {}
		}

		/// <summary>
		/// 设置二进制列值
		/// </summary>
		[ScriptableMember()]
		public void SetRowBytes(int tableIndex, int rowIndex, int columnIndex, string base64) {
			DataRow dataRow = CheckIndex(tableIndex, rowIndex, columnIndex);
			// The string is converted by ConvertUtils.StringToBytes; unlike SetRowStr, an
			// exception from the conversion or the assignment reaches the caller.
			byte[] bytes = Galbenia.Report.Common.ConvertUtils.StringToBytes(base64);
			dataRow[columnIndex] = bytes;
		}

		/// <summary>
		/// Returns the table at tableIndex, or throws InvalidOperationException when the index is
		/// negative or not less than the table count.
		/// </summary>
		private DataTable CheckTableIndex(int tableIndex) {
			DataSet ds = Engine.Instance.Dataset.DataSet;
			if (tableIndex < 0 || tableIndex >= ds.Tables.Count)
				throw new InvalidOperationException();
			DataTable currTable = ds.Tables[tableIndex];
			return currTable;
		}

		/// <summary>
		/// Checks the table, row and column indexes in that order, each against its own count, and
		/// returns the row; the caller writes the cell.
		/// </summary>
		private DataRow CheckIndex(int tableIndex, int rowIndex, int columnIndex) {
			DataTable currTable = CheckTableIndex(tableIndex);
			if (rowIndex < 0 || rowIndex >= currTable.Rows.Count)
				throw new InvalidOperationException();
			if (columnIndex < 0 || columnIndex >= currTable.Columns.Count)
				throw new InvalidOperationException();
			DataRow dataRow = currTable.Rows[rowIndex];
			return dataRow;
		}

		/// <summary>
		/// 主子表关系
		/// </summary>
		[ScriptableMember()]
		public void SetMasterDetailRelation(String masterKeyField, String detailKeyField) {
			// Stores the key field names on the dataset for the engine to use when relating master
			// and detail rows.
			Engine.Instance.Dataset.MasterKeyField = masterKeyField;
			Engine.Instance.Dataset.DetailKeyField = detailKeyField;
			// 如果有从表存在, 那么不是第一次执行，该处需要释放掉之前的从表绑定操作
			if (Engine.Instance.Dataset.DataSet.Tables.Count > 2) {
                // Removing index 0 moves every remaining table down one index; only the DataSet's
                // table list changes here, not the parallel column-name and size-group lists.
                Engine.Instance.Dataset.DataSet.Tables.RemoveAt(0);
			}
		}

		/// <summary>
		/// 设计模板
		/// </summary>
		[ScriptableMember()]
		public void Design(int reserved) {
			SetFacadeProperty(false, false, false, true, ExecuteCommand.Design);
            // Without an MDI panel, the main page is first navigated with OtherPrintExecute and,
            // if the engine reports that did not run, navigated again with Design. With a panel,
            // the engine runs OtherPrintExecute itself and the design page is refreshed only if
            // that did not run. Close buttons are enabled on both paths.
            if (!PageManager.HasMDIPanel) {
				PageManager.Navigate("Main.gaml", new HashObject(new String[] { "Command" }, new Object[] { "OtherPrintExecute" }));
				// 防止错误返回true引起连带错误
                if (!Engine.Instance.OtherPrintIsExecuted)
					PageManager.Navigate("Main.gaml", new HashObject(new String[] { "Command" }, new Object[] { "Design" }));
			} else {
				MainFormShowCloseButton(true);
                Engine.Instance.OtherPrintExecute();
                if (!Engine.Instance.OtherPrintIsExecuted)
					PageManager.RefreshPage("UI/Design.xaml");
			}
			// Recorded only after the designer has been opened, so a later QueryClose passes true
			// to the engine.
			isDesgin = true;
			MainFormShowCloseButton(true);
			SetMenuItem();
		}

		/// <summary>
		/// 显示预览界面
		/// </summary>
		[ScriptableMember()]
		public void Preview(int reserved) {
			// Page sizes and table layouts are refreshed, and merged-away cells removed, before
			// the preview reads the template.
			RefreshTemplateLayout();
			SetFacadeProperty(false, false, true, false, ExecuteCommand.Preview);
            // Same two-step navigation as Design, using the Preview command. With a panel, the
            // close buttons are hidden for the preview.
            if (!PageManager.HasMDIPanel) {
				PageManager.Navigate("Main.gaml", new HashObject(new String[] { "Command" }, new Object[] { "OtherPrintExecute" }));
				// 防止错误返回true引起连带错误
                if (!Engine.Instance.OtherPrintIsExecuted)
					PageManager.Navigate("Main.gaml", new HashObject(new String[] { "Command" }, new Object[] { "Preview" }));
			} else {
				MainFormShowCloseButton(false);
				Engine.Instance.OtherPrintExecute();
                if (!Engine.Instance.OtherPrintIsExecuted)
					PageManager.RefreshPage("UI/Preview.xaml");
			}
			SetMenuItem();
		}

		/// <summary>
		/// 执行打印（父窗体控制关闭）
		/// </summary>
		[ScriptableMember()]
		public void Print(int reserved) {
			// Layout is refreshed first, as in Preview, so the printed pages use the current page
			// settings.
			RefreshTemplateLayout();
			SetFacadeProperty(false, true, false, false, ExecuteCommand.Print);
            // Without an MDI panel, printing is handed to the main page through the Print command.
            // With a panel the engine prints directly and, when the page settings ask for printing
            // without a dialog, the close check runs at once with false.
            if (!PageManager.HasMDIPanel) {
				PageManager.Navigate("Main.gaml", new HashObject(new String[] { "Command" }, new Object[] { "Print" }));
			} else {
                Engine.Instance.Print();
                if (Engine.Instance.Template.PageSettings.IsPrintWithoutDialog)
                {
                    Engine.Instance.QueryClose(false);
                }
			}
		}
		
		/// <summary>
		/// 执行打印（父窗体控制关闭）
		/// </summary>
		[ScriptableMember()]
		public void Execute(int reserved) {
            // Sets only IsExecute, with command None; unlike Preview and Print, the template
            // layout is not refreshed first.
            SetFacadeProperty(true, false, false, false, ExecuteCommand.None);
            if (!PageManager.HasMDIPanel) {
				PageManager.Navigate("Main.gaml", new HashObject(new String[] { "Command" }, new Object[] { "Execute" }));
            } else {
            	Engine.Instance.Execute();
			}
		}

		/// <summary>
		/// Every caller in this class passes exactly one true flag, so the four mode flags are
		/// always written as a full set and an earlier mode never stays on.
		/// </summary>
		private static void SetFacadeProperty(bool isExecute, bool isPrint, bool isPreview, bool isDesign, ExecuteCommand command) {
			// 设置启动
			Engine.Instance.IsExecute = isExecute;
			// 设置菜单条件
			Engine.Instance.IsFacadePrint = isPrint;
			// 设置菜单条件
			Engine.Instance.IsFacadePreview = isPreview;
			// 设置菜单条件
			Engine.Instance.IsFacadeDesign = isDesign;
			// 当前执行命令
			Engine.Instance.ExecuteCommand = command;
		}

		/// <summary>
		/// Does nothing when the page manager's main form is not a MainForm.
		/// </summary>
		private void MainFormShowCloseButton(bool isDisplay) {
			MainForm mf = PageManager.MainForm as MainForm;
			if (mf != null) {
				mf.mdiPanel.ShowPageAllowClose = isDisplay;
				mf.mdiPanel.ShowCloseButton = isDisplay;
			}
		}
		
		private void SetMenuItem(){
			MainForm mf = PageManager.MainForm as MainForm;
			if (mf != null) {
                // Print and export stay enabled while their limit is unset (null) and are disabled
                // only after SetAllowPrint or SetAllowExport has passed false.
                mf.menuPrint.IsEnabled = Engine.Instance.HasPrintLimit == null || Engine.Instance.HasPrintLimit.Value ? true : false;
                mf.menuExportData.IsEnabled = Engine.Instance.HasExportLimit == null || Engine.Instance.HasExportLimit.Value ? true : false;
                mf.muPosSet.IsVisible = Engine.Instance.Template.PageSettings.UsePosPrint;
                mf.BarcodePrintSet.IsVisible = Engine.Instance.Template.PageSettings.UseBarcodePrint;
				// This item is only ever made visible here, never hidden, so it stays visible once
				// a site path has been set.
				if(!string.IsNullOrEmpty(Engine.Instance.SitePath))
				{
					mf.menuDownLoadStyle.IsVisible = true;
				}
			}
		}

		/// <summary>
		/// 执行打印（不显示对话框)
		/// </summary>
		[ScriptableMember()]
		public void PrintWithoutDialog(int reserved) {
			RefreshTemplateLayout();
			SetFacadeProperty(false, true, false, false, ExecuteCommand.Print);
			Engine.Instance.IsFacadePrint = true;

            if (!PageManager.HasMDIPanel)
            {
                PageManager.Navigate("Main.gaml", new HashObject(new String[] { "Command" }, new Object[] { "PrintWithoutDialog" }));
            }
            else
            {
                // With a panel, the print is queued on the main form's dispatcher, so this call
                // returns before printing runs.
                PageManager.MainForm.Dispatcher.BeginInvoke(Engine.Instance.PrintWithoutDialog);
            }
		}

		/// <summary>
		/// 关闭打印组件 
		/// </summary>
		[ScriptableMember()]
		public void Close(int reserved) {
			// Drops the host service reference set by SetReportHostService before the report
			// service itself is closed.
			Engine.ReportHostService = null;
			ReportService.Close();
		}

		/// <summary>
		/// 从Excel中加载数据集
		/// </summary>
		[ScriptableMember()]
		public void LoadDataFromXls(string filename) {
			Engine.Instance.LoadDataFromXls(filename);
		}

		/// <summary>
		/// 汇出打印数据集
		/// </summary>
		[ScriptableMember()]
		public void ExportData() {
			// 需将模板中的动态列都已显示出来
			if (Engine.Instance.CellExpand.HasExpand){
				// Expand information is brought up to date first, so the export includes the
				// dynamic columns as currently registered.
				Engine.Instance.CellExpand.UpdateExpandInfo();
			}
			Engine.Instance.ExportDataForUser();
		}

		/// <summary>
		/// 创建报表模板
		/// </summary>
		/// <param name="templateName">模板名称</param>
		/// <param name="flag">统一报表同时使用页方向;0表示纵向;1表示横向</param>
		[ScriptableMember()]
		public void CreateTemplate(string templateName, int flag) {
			// flag is cast directly to PageOrientation, so the caller's 0 and 1 must match that
			// enum's values.
			Engine.Instance.TemplateName = templateName;
			// 创建打印样式模板
			Engine.Instance.IsFacadeCreate = true;
			// 统一报表不应载入报表样式
			Engine.Instance.AllowLoadReportStyle = false;
			Engine.Instance.BaseTemplate.PageSettings.PageOrientation = (PageOrientation)flag;
			Engine.Instance.BaseTemplate.ReportKind = ReportKind.StandardReport;
		}

		[ScriptableMember()]
		public void SetTempatePageMargin(int marginLeft, int marginTop, int marginRight, int marginBottom) {
			// AddTemplateTable reads these margins to place and size the table and the page header
			// and footer bands, so they must be set before tables are added.
			Engine.Instance.BaseTemplate.PageSettings.MarginLeft = marginLeft;
			Engine.Instance.BaseTemplate.PageSettings.MarginTop = marginTop;
			Engine.Instance.BaseTemplate.PageSettings.MarginRight = marginRight;
			Engine.Instance.BaseTemplate.PageSettings.MarginBottom = marginBottom;
		}

		[ScriptableMember()]
		public void ClearTemplatePages(int reserved) {
			// Removes every page, so page and element indexes returned earlier no longer apply;
			// the page settings are kept.
			Engine.Instance.BaseTemplate.Pages.Clear();
		}

		[ScriptableMember()]
		public int AddTemplatePage(int reserved) {
			// Returns the new page's index. Adding any page after the first turns
			// ContinuousPrintPages on, and nothing here turns it off again.
			Report report = Engine.Instance.BaseTemplate;
			// 除第一页外，其它页的表头与表尾均默认显示
			int index = report.Pages.Count;
			report.Pages.Add(Page.DefaultInstance);
			if (index > 0) {
				report.PageSettings.ContinuousPrintPages = true;
			}
			return index;
		}
		
		/// <summary>
		/// 添加自定义的打印页
		/// </summary>
		/// <param name="reportHeaderVisible">每页都打印，页眉可见</param>
		/// <param name="reportFooterVisible">打印页的页脚可见</param>
		[ScriptableMember()]
		public int AddTemplateCustomPage(bool reportHeaderVisible, bool reportFooterVisible) {
			// Works like AddTemplatePage, but the default page is built with the given report
			// header and footer visibility.
			Report report = Engine.Instance.BaseTemplate;
			// 除第一页外，其它页的表头与表尾均默认显示
			int index = report.Pages.Count;
			report.Pages.Add(Page.GetDefaultInstance(reportHeaderVisible, reportFooterVisible));
			if (index > 0) {
				report.PageSettings.ContinuousPrintPages = true;
			}
			return index;
		}
		
		[ScriptableMember()]
		public int AddTemplateChart(int pageIndex, int chartMode, int valueLabelKind, int decimalScale, string groupFieldName, string chartFields,string title,bool isValueVisible, 
		                            bool isView3D, double width, double height) {
			// Adds a chart to the page and returns its element index. A chart wider than the page
			// width switches the template to landscape. The chart is placed at X 1 and at the top
			// margin.
			PageSettings pageSettings = Engine.Instance.BaseTemplate.PageSettings;
			ChartElement chartElement = new ChartElement();
			chartElement.Width = width;
			chartElement.Height = height;
			// 如果打印区域宽度大于横纸界面，那么改为横打
			if (width > pageSettings.PageWidth)
				Engine.Instance.BaseTemplate.PageSettings.PageOrientation = PageOrientation.Landscape;
			chartElement.X = 1;
			chartElement.Y = pageSettings.MarginTop;
			chartElement.Mode = (ChartMode)chartMode;
			chartElement.ValueLabelKind = (ValueLabelKind)valueLabelKind;
			chartElement.DecimalScale = decimalScale;
			chartElement.GroupFeildName = groupFieldName;
			// Split keeps empty entries, so 'a,,b' yields three chart fields, the middle one with
			// an empty name.
			String[] arr = chartFields.Split(',');
			foreach (String chartField in arr) {
				chartElement.ChartFields.Add(new ChartField(chartField));
			}
			chartElement.Title = title;
			chartElement.IsValueVisible = isValueVisible;
			chartElement.View3D = isView3D;
			Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			curPage.Elements.Add(chartElement);
			
			// 设置报表标头与标尾为不可见
			SetTemplateReportBandVisible(pageIndex, false, false);
			// The page's report header and footer bands were hidden just before this; the returned
			// index is the chart's position among the page elements.
			return curPage.Elements.Count - 1;
		}

		[ScriptableMember()]
		public int AddTemplateText(int pageIndex, double x, double y, double width, double height, bool wordWrap) {
			// The returned element index is the one the SetTemplateText* setters expect; the
			// pageIndex is not checked here beyond the Pages indexer.
			Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			TextElement textElement = new TextElement();
			textElement.X = x;
			textElement.Y = y;
			textElement.Width = width;
			textElement.Height = height;
			// 初始化时，默认不赋空值，不然在样式格式化之前会映射为dm.PrintView.convert.StringToNoneConverter
			textElement.Text = "文本";
			textElement.WordWrap = wordWrap;
			curPage.Elements.Add(textElement);
			return curPage.Elements.Count - 1;
		}

		/// <summary>
		/// 获取TextElement的实例引用
		/// </summary>
		private TextElement GetTextElement(int pageIndex, int elementIndex) {
			// Throws when elementIndex is past the last element or when the element there is not a
			// TextElement, so text setters never write into a table or chart.
			Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			if (curPage.Elements.Count <= elementIndex)
				throw new Exception("elementIndex超出索引范围!");
			ReportElement element = curPage.Elements[elementIndex];
			if (element is TextElement)
				return element as TextElement;
			throw new Exception("当前elementIndex不存在TextElement!");
		}

		[ScriptableMember()]
		public void SetTemplateTextKind(int pageIndex, int elementIndex, int fieldKind, string dataField) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			// The text set here replaces the placeholder that AddTemplateText assigned.
			textElement.FieldKind = (FieldKind)fieldKind;
			textElement.Text = dataField;
		}

		[ScriptableMember()]
		public void SetTemplateTextLineVisible(int pageIndex, int elementIndex, bool leftLineVisible,
												bool rightLineVisible, bool topLineVisible, bool bottomLineVisible) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.LeftLineVisible = leftLineVisible;
			textElement.RightLineVisible = rightLineVisible;
			textElement.TopLineVisible = topLineVisible;
			textElement.BottomLineVisible = bottomLineVisible;
		}

		[ScriptableMember()]
		public void SetTemplateTextLineKind(int pageIndex, int elementIndex, int leftLineKind,
												int rightLineKind, int topLineKind, int bottomLineKind) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			// The integer codes are cast straight to LineKind; no range check is made here.
			textElement.LeftLineKind = (LineKind)leftLineKind;
			textElement.RightLineKind = (LineKind)rightLineKind;
			textElement.TopLineKind = (LineKind)topLineKind;
			textElement.BottomLineKind = (LineKind)bottomLineKind;
		}

		[ScriptableMember()]
		public void SetTemplateTextLineWidth(int pageIndex, int elementIndex, int leftLineWidth,
												int rightLineWidth, int topLineWidth, int bottomLineWidth) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.LeftLineWidth = leftLineWidth;
			textElement.RightLineWidth = rightLineWidth;
			textElement.TopLineWidth = topLineWidth;
			textElement.BottomLineWidth = bottomLineWidth;
		}

		[ScriptableMember()]
		public void SetTemplateTextLineColor(int pageIndex, int elementIndex, string leftLineColor,
												string rightLineColor, string topLineColor, string bottomLineColor) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.LeftLineColor = leftLineColor;
			textElement.RightLineColor = rightLineColor;
			textElement.TopLineColor = topLineColor;
			textElement.BottomLineColor = bottomLineColor;
		}

		[ScriptableMember()]
		public void SetTemplateTextAlign(int pageIndex, int elementIndex, int hAlign, int vAlign) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.TextHAlign = (HorizontalAlignment)hAlign;
			textElement.TextVAlign = (VerticalAlignment)vAlign;
		}

		[ScriptableMember()]
		public void SetTemplateTextFieldFormat(int pageIndex, int elementIndex, int fieldFormat) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.TextFormat = (FieldFormat)fieldFormat;
		}

		[ScriptableMember()]
		public void SetTemplateTextFont(int pageIndex, int elementIndex, String fontName,
											int fontSize, bool isBoldFont, bool isItalic, bool isUnderline) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.BoldFont = isBoldFont;
			textElement.ItalicFont = isItalic;
			textElement.UnderlineFont = isUnderline;
			textElement.FontName = fontName;
			textElement.FontSize = fontSize;
		}

		[ScriptableMember()]
		public void SetTemplateTextFontColor(int pageIndex, int elementIndex, string fontColor) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.TextColor = fontColor;
		}

		[ScriptableMember()]
		public void SetTemplateTextBackColor(int pageIndex, int elementIndex, string backColor) {
			TextElement textElement = GetTextElement(pageIndex, elementIndex);
			textElement.BackColor = backColor;
		}
		
		/// <summary>
		/// 默认的表格页
		/// </summary>
		/// <returns>返回页的索引</returns>
		[ScriptableMember()]
		public int AddTemplateTable(int pageIndex) {
            // Stacks the page's bands top to bottom using a running currentY. E.g. a page 297 high
            // with MarginTop 20, a visible report header 30 high, a hidden report footer and
            // MarginBottom 15 gives a table 297 - 20 - 30 - 15 = 232 high at Y 50, the detail band
            // at Y 50, and the page footer at Y 282.
            Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			PageSettings pageSettings = Engine.Instance.BaseTemplate.PageSettings;
			// 原页操作：基本以默认页为模型，所以不做增加前后页处理
			BandCollection bands = curPage.Bands;
			double currentY = 0;

			// The page header band must be sized before SetTableElementHeight reads its height;
			// the report header keeps its height and only moves currentY if visible.
			SetBandHeight(curPage, BandKind.PageHeader, pageSettings.MarginTop, ref currentY);
			SetBandHeight(curPage, BandKind.ReportHeader, ref currentY);
			// 添加表格元素
			TableElement tableElement = new TableElement();
			tableElement.X = pageSettings.MarginLeft;
			tableElement.Y = currentY;
			// The table spans the printable width, the real page width less the left and right
			// margins.
			tableElement.Width = pageSettings.RealPageWidth - pageSettings.MarginLeft - pageSettings.MarginRight;
			SetTableElementHeight(curPage, tableElement);
			curPage.Elements.Add(tableElement);
			// The page keeps a direct reference to this table; a second table added to the same
			// page replaces it.
			curPage.TableElement = tableElement;
			SetBandHeight(curPage, BandKind.PageDetail, tableElement.Height, ref currentY);
			SetBandHeight(curPage, BandKind.ReportFooter, ref currentY);
			SetBandHeight(curPage, BandKind.PageFooter, pageSettings.MarginBottom, ref currentY);
			return curPage.Elements.Count - 1;
		}

		/// <summary>
		/// Hidden report header and footer bands count as zero. The page footer counts as
		/// MarginBottom when that is positive, otherwise as the band's current height.
		/// </summary>
		private static void SetTableElementHeight(Page currentPage, TableElement tableElement) {
			double pageHeaderHeight = currentPage.Bands[BandKind.PageHeader].Height;
			double reportHeaderHeight = currentPage.Bands[BandKind.ReportHeader].Height;
			double pageFooterHeight = currentPage.Bands[BandKind.PageFooter].Height;
            double reportFooterHeight = currentPage.Bands[BandKind.ReportFooter].Height;
            if (!currentPage.Bands[BandKind.ReportHeader].IsVisible)
                reportHeaderHeight = 0;
            if (!currentPage.Bands[BandKind.ReportFooter].IsVisible)
                reportFooterHeight = 0;
            if (Engine.Instance.BaseTemplate.PageSettings.MarginBottom > 0)
                pageFooterHeight = Engine.Instance.BaseTemplate.PageSettings.MarginBottom;
			tableElement.Height = Engine.Instance.BaseTemplate.PageSettings.RealPageHeight - pageHeaderHeight - reportHeaderHeight - pageFooterHeight - reportFooterHeight;
		}
		
		/// <summary>
		/// Moves y past the band only when it is visible; the band's own height and Y are left
		/// unchanged.
		/// </summary>
		private static void SetBandHeight(Page currentPage, BandKind bandKind, ref double y) {
			Band band = currentPage.Bands[bandKind];
			// Band.IsVisible默认为根据Height值决定；但表格模板在此统一控制显示
			if(band.IsVisible)
				y += band.Height;
		}

		/// <summary>
		/// Sets the band's height and Y and forces it visible even when the height is 0, then moves
		/// y down by that height.
		/// </summary>
		private static void SetBandHeight(Page currentPage, BandKind bandKind, double height, ref double y) {
			Band band = currentPage.Bands[bandKind];
			band.Height = height;
			// Band.IsVisible默认为根据Height值决定；但表格模板需要显示(MarginBottom可以为0，那么表格页尾为隐藏状态)
			band.IsVisible = true;
			band.Y = y;
			y += height;
		}
		
		[ScriptableMember()]
		public void SetTemplateReportBandVisible(int pageIndex, bool reportHeaderVisible, bool reportFooterVisible) {
			Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			// Only the visibility flags change; an existing table's height is not recomputed, so
			// call this before AddTemplateTable if the table should use the freed space.
			curPage.Bands[BandKind.ReportHeader].IsVisible = reportHeaderVisible;
			curPage.Bands[BandKind.ReportFooter].IsVisible = reportFooterVisible;
		}
		
		[ScriptableMember()]
		public void SetTemplateReportBandHeight(int pageIndex, double reportHeaderHeight, double reportFooterHeight) {
			Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			// AddTemplateTable reads these heights when sizing the table, so they only affect
			// tables added afterwards.
			curPage.Bands[BandKind.ReportHeader].Height = reportHeaderHeight;
			curPage.Bands[BandKind.ReportFooter].Height = reportFooterHeight;
		}

		[ScriptableMember()]
		public int AddTemplateTableRow(int pageIndex, int elementIndex) {
			Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			// elementIndex must be an index returned by AddTemplateTable, since the element is
			// cast to TableElement with as.
			TableElement tableElement = curPage.Elements[elementIndex] as TableElement;
			tableElement.Rows.Add(new Row());
			return tableElement.Rows.Count - 1;
		}

		/// <summary>
		/// Looks up a template table row by page, element and row index; range errors come from the
		/// collections' own indexers.
		/// </summary>
		private Row CheckTemplateRowIndex(int pageIndex, int elementIndex, int rowIndex) {
			Page curPage = Engine.Instance.BaseTemplate.Pages[pageIndex];
			TableElement tableElement = curPage.Elements[elementIndex] as TableElement;
			return tableElement.Rows[rowIndex];
		}

		[ScriptableMember()]
		public int AddTemplateTableCell(int pageIndex, int elementIndex, int rowIndex, String text, int fieldKind, double cellWidth) {
			// Cells are laid left to right: each new cell starts at the previous cell's X plus its
			// OrigWidth. With a first cell at X 0 and widths 30 and 40, a third cell starts at 70.
			Row row = CheckTemplateRowIndex(pageIndex, elementIndex, rowIndex);
			Cell cell = new Cell();
			cell.Text = text;
			cell.FieldKind = (FieldKind)fieldKind;
			cell.OrigWidth = cellWidth;
			int index = row.Cells.Count;
			if (index > 0) {
				Cell beforCell = row.Cells[index-1];
				cell.X = beforCell.X + beforCell.OrigWidth;
			}
			// A cell whose right edge passes the real page width sets the right margin to 0. The
			// returned index is the cell's position in the row.
			if (cell.X + cellWidth > Engine.Instance.BaseTemplate.PageSettings.RealPageWidth)
				Engine.Instance.BaseTemplate.PageSettings.MarginRight = 0;
			cell.WordWrap = true;
			row.Cells.Add(cell);
			return index;
		}
		
		[ScriptableMember()]
		public void SetTemplateTableRowHeight(int pageIndex, int elementIndex, int rowIndex, double rowHeight) {
			// Applies the height to cells already in the row and stores it as the row's initial
			// height; cells added after this call keep their own height.
			Row row = CheckTemplateRowIndex(pageIndex, elementIndex, rowIndex);
			foreach (Cell cell in row.Cells) {
				cell.OrigHeight = rowHeight;
			}
			row.IniHeightValue = rowHeight;
		}

		[ScriptableMember()]
		public void SetTemplateTableCellTextAlign(int pageIndex, int elementIndex, int rowIndex,
													int cellIndex, int hAlign, int vAlign) {
			Cell cell = CheckTemplateCellIndex(pageIndex, elementIndex, rowIndex, cellIndex);
			cell.TextHAlign = (HorizontalAlignment)hAlign;
			cell.TextVAlign = (VerticalAlignment)vAlign;
		}

		[ScriptableMember()]
		public void SetTemplateTableCellFieldFormat(int pageIndex, int elementIndex, int rowIndex,
														int cellIndex, int fieldFormat, int decimalDigits) {
			Cell cell = CheckTemplateCellIndex(pageIndex, elementIndex, rowIndex, cellIndex);
			cell.TextFormat = (FieldFormat)fieldFormat;
			cell.DecimalDigits = decimalDigits;
		}

		[ScriptableMember()]
		public void SetTemplateTableCellKind(int pageIndex, int elementIndex, int rowIndex, 
														int cellIndex, int cellKind, double cellHeight) {
			// A cellHeight of 0 or less leaves the cell's height as it is.
			Cell cell = CheckTemplateCellIndex(pageIndex, elementIndex, rowIndex, cellIndex);
			cell.CellKind = (CellKind)cellKind;
			if(cellHeight > 0)
			{
				cell.OrigHeight = cellHeight;
			}
		}

		private Cell CheckTemplateCellIndex(int pageIndex, int elementIndex, int rowIndex, int cellIndex) {
			Row row = CheckTemplateRowIndex(pageIndex, elementIndex, rowIndex);
			return row.Cells[cellIndex];
		}

		[ScriptableMember()]
		public void SetTemplateTableCellLineVisible(int pageIndex, int elementIndex, int rowIndex,
														int cellIndex, bool leftLineVisible, bool topLineVisible,
														bool rightLineVisible, bool bottomLineVisible) {
			// Parameter order here is left, top, right, bottom, unlike the text element setter's
			// left, right, top, bottom.
			Cell currCell = CheckTemplateCellIndex(pageIndex, elementIndex, rowIndex, cellIndex);
			currCell.LeftLineVisible = leftLineVisible;

			// When no top line is requested below the first row, the cell takes the bottom-line
			// setting of the cell above that covers its X, so the shared border matches from both
			// sides; if no cell above covers that X, the top line stays off.
			if (!topLineVisible && rowIndex > 0) {
				// 合并单元格的关系始终需要先处理topLineVisible Cell
				Cell prevCell = FindPrevRowCell(currCell.X, pageIndex, elementIndex, rowIndex - 1);
				if (prevCell != null) {
					topLineVisible = prevCell.BottomLineVisible;
				}
			}
			currCell.TopLineVisible = topLineVisible;
			currCell.RightLineVisible = rightLineVisible;
			currCell.BottomLineVisible = bottomLineVisible;
		}

		/// <summary>
		/// Returns the first cell in the row whose span from X up to X + OrigWidth contains cellX;
		/// the right edge is excluded, so cellX 70 matches a cell at X 60 wide 20 but not one at X
		/// 30 wide 40.
		/// </summary>
		private Cell FindPrevRowCell(double cellX, int pageIndex, int elementIndex, int rowIndex) {
			Row prevRow = CheckTemplateRowIndex(pageIndex, elementIndex, rowIndex);
			foreach (Cell cell in prevRow.Cells) {
				if (cellX >= cell.X && cellX < cell.X + cell.OrigWidth) {
					return cell;
				}
			}
			return null;
		}

		[ScriptableMember()]
		public void SetTemplateTableCellFont(int pageIndex, int elementIndex, int rowIndex,
												int cellIndex, String fontName, int fontSize, bool isBoldFont,
												bool isItalic, bool isUnderline) {
			Cell cell = CheckTemplateCellIndex(pageIndex, elementIndex, rowIndex, cellIndex);
			cell.BoldFont = isBoldFont;
			cell.ItalicFont = isItalic;
			cell.UnderlineFont = isUnderline;
			cell.FontName = fontName;
			cell.FontSize = fontSize;
		}

		[ScriptableMember()]
		public void MergeTemplateTableCell(int pageIndex, int elementIndex, int topLeftRowIndex,
						int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex) {
			// Throws InvalidOperationException when the page or element index is past the end, or
			// when the element is not a table; row and cell indexes are not checked beyond the
			// collections.
			Report report = Engine.Instance.BaseTemplate;
			if (report.Pages.Count <= pageIndex)
				throw new InvalidOperationException();
			Page page = report.Pages[pageIndex];
			if (page.Elements.Count <= elementIndex)
				throw new InvalidOperationException();
			if (!(page.Elements[elementIndex] is TableElement))
				throw new InvalidOperationException();
			TableElement tableElement = page.Elements[elementIndex] as TableElement;

			// 先处理宽度
			int rowSpan = rightBottomRowIndex - topLeftRowIndex + 1;

			bool isFirstRow = true;
			// Merges a block row by row. In each row the top-left column cell gets RowSpan and
			// absorbs the widths of the cells to its right, which get DesignVisible false. With
			// rows 1 to 2, cells 0 to 2 and widths 30, 40, 50, both rows' cell 0 become 120 wide
			// with RowSpan 2, and row 2's cell 0 is hidden.
			for (int rowIndex = topLeftRowIndex; rowIndex <= rightBottomRowIndex; rowIndex++) {
				Row currRow = tableElement.Rows[rowIndex];
				IList<Cell> removeCells = new List<Cell>();
				Cell cell1 = currRow.Cells[topLeftCellIndex];
				cell1.RowSpan = rowSpan;
				cell1.RowIndex = rowIndex;
				for (int cellIndex = topLeftCellIndex + 1; cellIndex <= rightBottomCellIndex; cellIndex++) {
					// A row shorter than the block is skipped past its last cell instead of
					// failing.
					if (cellIndex >= currRow.Cells.Count)
						continue;
					Cell currCell = currRow.Cells[cellIndex];
					cell1.OrigWidth += currCell.OrigWidth;
					currCell.DesignVisible = false;
				}
				// 第一行保留，其它行都需删除
				if (!isFirstRow) {
					// Only the first row's widened cell stays visible and carries the merge; later
					// rows keep their widened cell but hide it.
					cell1.IsVisible = false;
				}
				isFirstRow = false;
			}
		}

		/// <summary>
		/// Resizes every page to the real page size from the settings, then strips merged-away
		/// cells from each table and re-lays it out.
		/// </summary>
		private void RefreshTemplateLayout() {
			Report report = Engine.Instance.BaseTemplate;
			foreach (Page page in report.Pages) {
				page.Width = report.PageSettings.RealPageWidth;
				page.Height = report.PageSettings.RealPageHeight;
				RefreshLayout(page);
			}
		}

		private static void RefreshLayout(Page page) {
			foreach (ReportElement element in page.Elements) {
				TableElement te = element as TableElement;
				if (te != null) {
					CheckMergeTemplatePageTableCells(te);
					te.RefreshLayout(true);
				}
			}
		}

		/// <summary>
		/// Removes every cell whose DesignVisible is false, which are the cells
		/// MergeTemplateTableCell absorbs. The cells are gathered in one pass and removed in a
		/// second, so no row changes while it is being enumerated. A second run finds nothing to
		/// remove.
		/// </summary>
		private static void CheckMergeTemplatePageTableCells(TableElement tableElement) {
			// cellVisible = false 有合并单元格操作的情况下存在这种设置，不删减，那么之后的渲染操作，会引起渲染异常；
			IList<Cell> visibleCells = new List<Cell>();
			for (int currIndex = 0; currIndex < tableElement.Rows.Count; currIndex++) {
				Row currRow = tableElement.Rows[currIndex];
				foreach (Cell dr in currRow.Cells) {
					Cell cell = dr;
					if (!cell.DesignVisible)
						visibleCells.Add(cell);
				}
			}
			for (int currIndex = 0; currIndex < tableElement.Rows.Count; currIndex++) {
				Row currRow = tableElement.Rows[currIndex];
				foreach (Cell dr in visibleCells) {
					Cell cell = dr;
					if (currRow.Cells.Contains(cell))
						currRow.Cells.Remove(cell);
				}
			}
		}

		///<summary>
		/// 保存打印样式
		///</summary>
		[ScriptableMember()]
		public void SaveTemplate(int reserved) {
			// Expand information is brought up to date first so the expand lookups during the
			// width rescaling see the current registrations.
			if (Engine.Instance.CellExpand.HasExpand)
			{
				Engine.Instance.CellExpand.UpdateExpandInfo();
			}
			Report report = Engine.Instance.BaseTemplate;
			// The orientation is read once, before the loop, so after the first switch to
			// landscape every later table still takes the landscape branch and is refitted again.
			PageOrientation orientation = Engine.Instance.BaseTemplate.PageSettings.PageOrientation;

			int pageIndex = 0;
			foreach (Page page in report.Pages) {
				page.Width = report.PageSettings.RealPageWidth;
				page.Height = report.PageSettings.RealPageHeight;
				foreach (ReportElement element in page.Elements) {
					TableElement tableElement = element as TableElement;
                    if (tableElement != null)
                    {
						CheckMergeTemplatePageTableCells(tableElement);
					}
					// Width rescaling runs only for tables when dynamic expand cells exist. A
					// portrait template is switched to landscape, the page resized, and the table
					// refitted to the landscape printable width before the expand widths are
					// recalculated.
					if (tableElement != null && Engine.Instance.HasDynamicExpandCell) {
						if (orientation == PageOrientation.Portrait) {
                            Engine.Instance.BaseTemplate.PageSettings.PageOrientation = PageOrientation.Landscape;
							page.Width = report.PageSettings.RealPageWidth;
						    page.Height = report.PageSettings.RealPageHeight;
							
							// Printable width is the new page width less the left and right
							// margins.
							double tableWidth = page.Width - (report.PageSettings.MarginLeft + report.PageSettings.MarginRight);
							// 重新设置表格的宽度为横向屏中的大小
							tableElement.RefreshLayoutByTableWidth(tableWidth, true);
						}
						RefreshTemplate(pageIndex, tableElement);
					}
				}
				pageIndex++;
			}
			
			Engine.Instance.RefreshByConfiguration(true);
			Engine.Instance.SaveBaseTemplate();
		}

		/// <summary>
		/// For each row, cells with an expand entry get a target width of the page's head column
		/// count times a character width, and the other cells are scaled by one ratio so the row
		/// keeps its total width. E.g. character width 5 and count 4 give 20; fixed cells 40 and 60
		/// (sum 100) and one expand cell 10 wide need 10 more, leaving 90, so the ratio is 0.9: the
		/// cells become 36, 54 and 20, still 110 in all.
		/// </summary>
		private static void RefreshTemplate(int pageIndex, TableElement tableElement) {
			// 当前动态列中的最大索引处理
			int cellCount = Engine.Instance.CellExpand.GetHeadMaxColumnCount(pageIndex);
			double charWidth = Engine.Instance.GetChineseCharWidth(); // 字符宽度
			for (int rowIndex = 0; rowIndex < tableElement.Rows.Count; rowIndex++) {
				// 期望的每列宽度
				double cellWidth = cellCount * charWidth;
				Row currRow = tableElement.Rows[rowIndex];
				IList<Cell> expandCells = new List<Cell>();
				double maxCellWidth = 0;//最大的元素的输出长度
				foreach (Cell dr in currRow.Cells) {
					Cell currCell = dr;
					if (Engine.Instance.CellExpand.FindExpand(currCell.FieldKind, currCell.Text, pageIndex) != null)
						expandCells.Add(currCell);
					else
						maxCellWidth += currCell.OrigWidth;
				}
				// Rows without any expand cell keep their widths.
				if (expandCells.Count == 0) continue;
				// 假定出现横向表格处理
				double remainTotalWidth = 0;
				// remainTotalWidth is the extra width all expand cells need to reach the target;
				// remainWidth is what is left for the fixed cells.
				for (int index = 0; index < expandCells.Count; index++) {
					remainTotalWidth += cellWidth - expandCells[index].OrigWidth;
				}
				double remainWidth = maxCellWidth - remainTotalWidth;
				// 动态列的总数量为6，那么对应设置当行显示的动态型的数量为4时，那么需要微调后续值
				if (remainWidth < charWidth * (currRow.Cells.Count - expandCells.Count)) {
					// When less than one character width per fixed cell would remain, the target
					// is recomputed by giving each fixed cell one character width and sharing the
					// rest of the table width among the registered expand fields for this page
					// index.
					cellWidth = (tableElement.Width - charWidth * (currRow.Cells.Count - expandCells.Count)) /
						Engine.Instance.ExpandFiledsDic[pageIndex].Length;
					remainTotalWidth = 0;
					for (int index = 0; index < expandCells.Count; index++) {
						remainTotalWidth += cellWidth - expandCells[index].OrigWidth;
					}
					remainWidth = maxCellWidth - remainTotalWidth;
				}
				// The ratio scales each fixed cell so that the shrinkage matches the growth of the
				// expand cells.
				double widthRatio = remainWidth / maxCellWidth;
				// Master expands resize the header rows above this row; detail expands resize
				// every row below it instead.
				if (expandCells[0].FieldKind == FieldKind.Master) {
					RefreshTableHead(tableElement, rowIndex, cellWidth, expandCells, widthRatio);
				} else if (expandCells[0].FieldKind == FieldKind.Detail) {
					// 动态字段在子表中仅首行包含动态列的情况下有效，之后都是子表未处理之前的样式
					if (rowIndex < tableElement.Rows.Count - 1)
						for (int detailRowIndex = rowIndex + 1; detailRowIndex < tableElement.Rows.Count;
							detailRowIndex++) {
							RefreshRow(tableElement.Rows[detailRowIndex], cellWidth, expandCells, widthRatio);
						}
				}
				// 刷新每行宽度数据
				foreach (Cell dr in currRow.Cells) {
					Cell currCell = dr;
                    // In master rows the cell heights are forced to 10 while widths are applied.
                    if (expandCells[0].FieldKind == FieldKind.Master)
                        currCell.OrigHeight = currCell.Height = 10;
					if (!expandCells.Contains(currCell)) 
						currCell.OrigWidth = currCell.OrigWidth * widthRatio;
					else
						currCell.OrigWidth = cellWidth;
				}
				// Only the first row holding detail expand cells is handled; the rows below it
				// were already resized above.
				if(expandCells[0].FieldKind == FieldKind.Detail) {
					// detailTable循环体中所有的处理均已完成，提前结束，剔除后续的处理
					break;
				}
			}
		}

		/// <summary>
		/// Searches upward from the expand row, including that row, for the nearest row made of one
		/// cell with neither a left nor a right line; rows from just below it up to the expand row,
		/// not including it, are resized. With no such row the range starts at row 0.
		/// </summary>
		private static void RefreshTableHead(TableElement tableElement, int rowIndex, double expandCellWidth, 
		                                     IList<Cell> expandCells, double widthRatio) {
			int headProcessIndex = -1;
			for (int preRowIndex = rowIndex; preRowIndex >= 0; preRowIndex--) {
				if (tableElement.Rows[preRowIndex].Cells.Count == 1 && 
				    !tableElement.Rows[preRowIndex].Cells[0].LeftLineVisible &&
				    !tableElement.Rows[preRowIndex].Cells[0].RightLineVisible) {
					headProcessIndex = preRowIndex + 1;
					break;
				}
			}
			if (headProcessIndex == -1)
				headProcessIndex = 0;
			for (int headRowIndex = headProcessIndex; headRowIndex < rowIndex; headRowIndex++) {
				RefreshRow(tableElement.Rows[headRowIndex], expandCellWidth, expandCells, widthRatio);
			}
		}
		
		/// <summary>
		/// In a row other than the expand row, cells lined up with an expand cell take the new
		/// expand width and all other cells are scaled by widthRatio. A row with no lined-up cell
		/// is left untouched.
		/// </summary>
		private static void RefreshRow(Row row, double expandCellWidth, 
		                               IList<Cell> expandCells, double widthRatio) {
			IList<Cell> visibleCells = new List<Cell>();
			Cell cell;
			// 获取当前主单元格集合，显示动态列
			foreach (Cell currCell in row.Cells) {
				cell = currCell;
				foreach (Cell dr in expandCells) {
					Cell tempCell = dr;
					// 判断当前列数据包含动态列
					if (IsSameColumn(cell, tempCell)) {
						visibleCells.Add(cell);
					}
				}
			}
			if(visibleCells.Count == 0) return;
			foreach (Cell currCell in row.Cells) {
				cell = currCell;
				if (visibleCells.Contains(cell))
					cell.OrigWidth = expandCellWidth;
				else
					cell.OrigWidth = cell.OrigWidth * widthRatio;
			}
		}

		/// <summary>
		/// True when both the left and right edges agree within 0.01, e.g. X 30 width 40 matches X
		/// 30.005 width 39.99, whose right edges are 70 and 69.995.
		/// </summary>
		private static bool IsSameColumn(Cell cell, Cell tempCell) {
			return tempCell.X + 0.01 > cell.X && 
				tempCell.X - 0.01 < cell.X &&
				tempCell.X + tempCell.OrigWidth + 0.01 > cell.X + cell.OrigWidth &&
				tempCell.X + tempCell.OrigWidth - 0.01 < cell.X + cell.OrigWidth;
		}

		[ScriptableMember]
		public string GetVersion(int reserved) {
			// Returns the first entry of Engine.VersionInfo; the argument is ignored.
			return Engine.VersionInfo[0];
		}
		
		[ScriptableMember]
		public string GetStyleNames(int reserved) {
			// Joins the style names with commas and wraps any name that contains a comma in double
			// quotes, e.g. ['A', 'B,C'] gives A,"B,C"; an empty list gives an empty string.
			StringBuilder sb = new StringBuilder();

			bool isFirstProcess = true;
			foreach (string item in Engine.Instance.StyleNames) 
			{
				if(isFirstProcess)
				{
					isFirstProcess = false;
				}
				else
				{
					sb.Append(',');
				}
				// 以逗号为对象的情况下，如果存在包含逗号的子字符串则加上引号；
				if(item.IndexOf(',') >= 0)
				{
					sb.Append('"').Append(item).Append('"');
				}
				else 
				{
					sb.Append(item);
				}
			}
			return sb.ToString();
		}
		
		[ScriptableMember]
		public int GetStyleIndex(int reserved) {
			return Engine.Instance.StyleIndex;
		}
		
		[ScriptableMember]
		public void SetStyleIndex(int value) {
			Engine.Instance.StyleIndex = value;
		}
		
		[ScriptableMember]
		public void ExportData(int reserved) {
			// Script overload with an ignored argument; runs the same steps as the parameterless
			// ExportData.
			if(Engine.Instance.CellExpand.HasExpand){
				Engine.Instance.CellExpand.UpdateExpandInfo();
			}
			Engine.Instance.ExportDataForUser();
		}
		
		[ScriptableMember]
		public int GetPrintTimes(int reserved) {
			return Engine.Instance.PrintTimes;
		}
		
		[ScriptableMember]
		public int GetExportTimes(int reserved) {
			return Engine.Instance.ExportTimes;
		}
		
		[ScriptableMember]
		public void SetPrintTimesLimit(int printTimesLimit) {
			// Setting a limit restarts both the print and export counters at 0, which
			// GetPrintTimes and GetExportTimes then report.
			Engine.Instance.PrintTimesLimit = printTimesLimit;
			//重置打印和导出开始的计数器
			Engine.Instance.ExportTimes = 0;
			Engine.Instance.PrintTimes = 0;
		}

		[ScriptableMember]
		public void SetQuickPrint(bool quickPrint) {
			Engine.Instance.QuickPrint = quickPrint;
		}
		
		[ScriptableMember]
		public void SetAllowExport(bool allowExport) {
			// Also stored as HasExportLimit, which from now on decides in SetMenuItem whether the
			// export menu is enabled.
			Engine.Instance.AllowExport = allowExport;
			Engine.Instance.HasExportLimit = allowExport;
		}
		
		[ScriptableMember]
		public void SetAllowPrint(bool allowPrint) {
			// Also stored as HasPrintLimit, which from now on decides in SetMenuItem whether the
			// print menu is enabled.
			Engine.Instance.AllowPrint = allowPrint;
			Engine.Instance.HasPrintLimit = allowPrint;
		}

		#region 以下是 2009-12-24 调整的接口

		// 多语言设置
		[ScriptableMember()]
		public void SetLanguageKind(int kind) {
			// kind is cast straight to LanguageKind and stored on ClientSettings, not on this
			// template's engine state.
			ClientSettings.Language = (LanguageKind)kind;
		}

		// 设置该属性，决定子表的关系字段是否可见
		[ScriptableMember()]
		public void SetMasterDetailKeyFieldVisible(bool value) {
			Engine.Instance.MasterDetailKeyFieldVisible = value;
		}
		
		// 设置动态表格
		[ScriptableMember]
		public void ExpandTemplateTableRow(int pageIndex, string cellText, 
		                                   string cellItems, bool expandHead, 
		                                   bool expandDetail, bool expandFooter) {
			// HasExpand becomes true when any of the three flags is set and otherwise keeps its
			// value, so once on it stays on until CellExpand is cleared, which AddDataTable does.
			if (!Engine.Instance.CellExpand.HasExpand && !expandHead && !expandDetail &&
					!expandFooter) Engine.Instance.CellExpand.HasExpand = false; else Engine.Instance.CellExpand.HasExpand = true;

			// One CellExpandInfo object is shared by every list it is added to.
			CellExpandInfo expand = new CellExpandInfo();
			expand.PageIndex = pageIndex;
			expand.CellText = cellText;
			// Empty entries are dropped, so 'S,,M,' gives ['S', 'M'].
			expand.CellArray = cellItems.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			if (expandHead) {
				AddExpandInfo(Engine.Instance.CellExpand.HeadExpands, expand);
			}
			if (expandDetail) {
				AddExpandInfo(Engine.Instance.CellExpand.DetailExpands, expand);
			}
			if (expandFooter) {
				AddExpandInfo(Engine.Instance.CellExpand.FooterExpands, expand);
			}
		}
		
		/// <summary>
		/// Adds the entry only when no entry with the same cell text and page index exists yet; the
		/// first registration wins and later item lists for it are ignored.
		/// </summary>
		private void AddExpandInfo(IList<CellExpandInfo> expands, CellExpandInfo expand){
			bool exist = false;
			foreach (CellExpandInfo info in expands) {
				if (info.CellText == expand.CellText && info.PageIndex == expand.PageIndex) {
					exist = true;
					break;
				}
			}
			if (!exist) expands.Add(expand);
		}
		
		[ScriptableMember()]
		public void SetDefaultUsePosPrint(bool value) {
			Engine.Instance.DefaultUsePosPrint = value;
		}
		
		[ScriptableMember()]
		public void SetIsUseGalbeniaPos(bool value) {
			Engine.Instance.UseGalbeniaPos = value;
		}
		
		[ScriptableMember()]
		public void SetExpandFields(String fields, int detailTableIndex) {
			// Empty entries are dropped. RefreshTemplate looks these entries up by page index and
			// uses their count when spreading expand columns across the table width.
			String[] arr = fields.Split(new String[]{","}, StringSplitOptions.RemoveEmptyEntries);
			Engine.Instance.ExpandFiledsDic.Add(detailTableIndex, arr);
		}
		
		#endregion
		
		#region 以下是新的业务专家方案的附加接口
		// 附加打印样式
		[ScriptableMember()]
		public int AppendReportStyle(String templateName, String styleName) {
			// An empty template name falls back to the engine's current template.
			if (string.IsNullOrEmpty(templateName)) templateName = Engine.Instance.TemplateName;
			//不能删除该语句,慎重,否则样式就Copy失败,因为此时预览的样式是设计态的.
			ReportService.Instance.GetScreenDpi("33437a10236287f21e6e15fe");
			// The style file path comes from FileTemplateStore.GetStylePath and the file is read
			// through the report service.
			FileTemplateStore fileTemplateStore = new FileTemplateStore(templateName);
			string path = FileTemplateStore.GetStylePath(styleName);
			string xml = ReportService.Instance.LoadTextFile(path);
			// An empty or missing style file returns -1 and leaves the template unchanged. Unlike
			// AppendReportStyles, the style name is not made unique here.
			if (string.IsNullOrEmpty(xml)) return -1;
			Report report = new XmlSerializer().Deserialize<Report>(xml);
			fileTemplateStore.Appendstyle(report, styleName);
			fileTemplateStore.SaveTemplate();
			// The new style's index is taken as the last position in the template's style list
			// after saving.
			return fileTemplateStore.TemplateInfo.Styles.Count - 1;
		}
		
		/// <summary>
		/// Counts the styles whose name equals styleName exactly, so the comparison is
		/// case-sensitive, unlike GetColumnCount.
		/// </summary>
		private int CheckExistReportStyle(FileTemplateStore fileTemplateStore, string styleName){
			int count = 0;
			foreach(TemplateStyleInfo styleInfo in fileTemplateStore.TemplateInfo.Styles){
				if(styleInfo.StyleName.Equals(styleName))
					count ++;
			}
			return count;
		}
		
		// 批量加载报表样式
		[ScriptableMember()]
		public int AppendReportStyles(String reportStylesContent) {
			try {
				ReportStyles reportStyles = new XmlSerializer().Deserialize<ReportStyles>(reportStylesContent);
				// Returns -1 when the document holds no styles, and 0 after all have been
				// processed.
				if(reportStyles.Styles.Count == 0) return -1;
				ReportService.Instance.GetScreenDpi("33437a10236287f21e6e15fe");
				for(int i = 0; i < reportStyles.Styles.Count; i ++){
					ReportStyle reportStyle = reportStyles.Styles[i];
					if(reportStyle.StyleCollection.Count == 0) 
						continue;
					// Each style entry names its own template; entries without items were skipped
					// above, so no template is opened or saved for them.
					FileTemplateStore fileTemplateStore = new FileTemplateStore(reportStyle.ReportName);
					var cellLen = reportStyle.StyleCollection.Count;
					for (int j = 0; j < cellLen; j++) {
						ReportStyleItem reportStyleItem = reportStyle.StyleCollection[j];
						var styleName = (string)reportStyleItem.StyleName;
						var myIntSeed = 1;
						// Each item name is made unique among the template's listed styles: if 'A'
						// and 'A_1' exist, the next 'A' is stored as 'A_2'.
						while (CheckExistReportStyle(fileTemplateStore, styleName) != 0) {
							styleName = string.Format("{0}_{1}", reportStyleItem.StyleName, myIntSeed);  
							myIntSeed++;    
						}
						Report report = new XmlSerializer().Deserialize<Report>(reportStyleItem.StyleContent);
						fileTemplateStore.Appendstyle(report, styleName);
					}
					// Each template is saved once, after all its items are appended, so templates
					// saved before a later failure keep their new styles.
					fileTemplateStore.SaveTemplate();    // 样式保存到模板文件.      
				}
			} catch(Exception e) {
				// Any failure is rethrown as a new Exception whose message prefixes the original
				// message.
				throw new Exception("批量增加打印样式出错:" + e.Message);
			}
			return 0;
		}
		
		[ScriptableMember()]
		public void SetTemplateTableCellForNumber(int pageIndex, int elementIndex, int rowIndex,
														int cellIndex, bool displayEmptyForZero) {
			Cell cell = CheckTemplateCellIndex(pageIndex, elementIndex, rowIndex, cellIndex);
			cell.DisplayEmptyForZero = displayEmptyForZero;
		}
		
		/// <summary>
		/// 是否允许保存打印样式-基础样式
		/// </summary>
		[ScriptableMember()]
		public void SetAllowSaveBaseStyle(bool allowSaveBaseStyle) {
			Engine.Instance.AllowSaveBaseStyle = allowSaveBaseStyle;
		}
		#endregion
	}
}
