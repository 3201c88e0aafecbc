/*
 * Shows the report pages that the Engine singleton produced, and exports the produced data to an
 * .xls workbook. Navigation changes pageIndex and re-renders one page. Zoom changes scale, which
 * drives ReportScaler and the size of the surrounding border. On export, GetExcelColumnInfo first
 * builds a shared grid of column X boundaries (columnXList, rounded to 3 decimals) and widths
 * (columnWidthList). ExportXls then walks the produced rows three lists per group, updating
 * variables and expanding cells before ExportRow and ExportTexts place each element by looking up
 * its X in that grid. Closing the form shows the main form's menus again.
 */
using System;
using System.Windows.Controls;
using Galbenia.Windows.Controls;
using Galbenia.Report.Kernel;
using Galbenia.Report.Elements;
using Page = Galbenia.Report.Elements.Page;
using System.Collections.Generic;
using Galbenia.Report.Devices;
using System.Windows.Input;
using Galbenia.Windows.Common;
using System.Linq;
using Galbenia.Data;
using Galbenia.Documents.Excel;
using MenuItem = Galbenia.Windows.Controls.MenuItem;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Controls.Primitives;
using System.Windows;
using Galbenia.Common;
using Galbenia.Report.Common;

namespace Galbenia.Report.UI
{
    public partial class Preview : Form
    {        
        /// <summary>
        /// Zero-based index into Engine.Instance.Content.Pages; the navigation handlers keep it
        /// within 0..Count-1, and the PageIndex box shows it plus one.
        /// </summary>
        private int pageIndex;       
        /// <summary>
        /// Zoom factor where 1 means 100%; the zoom buttons step it by 0.2, and DoZoomChange sets
        /// it from a percentage.
        /// </summary>
        private double scale;      
        /// <summary>
        /// Used for pixel/millimetre conversion and text measuring while exporting and while
        /// growing row heights.
        /// </summary>
        private Screen screen;  
        /// <summary>
        /// Set and cleared by the Ctrl key handlers so the mouse wheel zooms only while Ctrl is
        /// held.
        /// </summary>
        private bool isCtrlDown;
        /// <summary>
        /// May be null; every use below checks for that first.
        /// </summary>
        private MainForm mainForm;

        public Preview()
        {
            pageIndex = 0;
            scale = 1;
            screen = new Screen();
            // Both lists are created once here, and GetExcelColumnInfo only clears and refills
            // them on each export.
            columnXList = new List<double>();
            columnWidthList = new List<double>();
            InitializeComponent();
            screen.RenderState = RenderState.Preview;

            //预览按钮权限
            Print.IsEnabled = Engine.Instance.AllowPrint;
            ExportData.IsEnabled = Engine.Instance.AllowExport;

            // The cast is a direct one, so a main form of another type throws here, while null
            // passes through and disables all main-form interaction.
            mainForm = (MainForm)PageManager.MainForm;
            // Hides the main form's File, Style and View menus while the preview is open; the
            // Closed handler below passes true to show them again.
            SetDisabledMenuItem(false);

            //关闭窗口之前，显示界面
            this.Closed += (sender, e) =>
            {
                SetDisabledMenuItem(true);
                if (mainForm != null)
                    mainForm.trackBar.IsVisible = false;
                // Runs the engine again only when no MDI forms remain and the engine is in execute
                // mode.
                if (PageManager.MDIForms.Length == 0 && Engine.Instance.IsExecute)
                    Engine.Instance.Execute();
            };
        }

        //菜单项
        private void SetDisabledMenuItem(bool display)
        {
            // Does nothing without a main form; otherwise applies the same visibility to all three
            // top menus.
            if (mainForm == null)
                return;
            IsEnabledMenu(mainForm.muFile, display);
            IsEnabledMenu(mainForm.muStyle, display);
            IsEnabledMenu(mainForm.muView, display);
        }

        private void IsEnabledMenu(MenuItem menu, bool isEnabled)
        {
            // Passing false only hides the menu and returns; its items and the print/export
            // entries are left as they are.
            menu.IsVisible = isEnabled;
            if (!isEnabled)
                return;

            // On true, every child item is enabled first, and then the print and export entries
            // are overwritten from the engine's limit flags, so those two do not simply follow the
            // loop.
            foreach (MenuItem item in menu.Items)
            {
                item.IsEnabled = isEnabled;
            }
            if (isEnabled)
            {
                mainForm.menuPrint.IsEnabled = !Engine.Instance.HasPrintLimit == true ? false : true;
                mainForm.menuExportData.IsEnabled = !Engine.Instance.HasExportLimit == true ? false : true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

        }

        //准备测试数据
        private void PrepareData()
        {
            // Adds sample data only when the dataset has no tables. After the first call the
            // tables exist, so the second call (OnLoaded, then OnTestPrint) adds nothing.
            if (Engine.Instance.Dataset.DataSet.Tables.Count != 0)
                return;
            //添加表一
            var dt1 = new DataTable();
            dt1.Rows.Clear();
            dt1.Columns.Clear();        
            // MasterTable gets one string column and one row; DetailTable below gets three string
            // columns and three rows, so every value is stored as text.
            dt1.TableName = "MasterTable";
            DataColumn column1 = new DataColumn() { ColumnName = "文本", DataType = typeof(string) };
            dt1.Columns.Add(column1);

            dt1.Rows.Add("测试文本");

            Engine.Instance.Dataset.DataSet.Tables.Add(dt1);

            //添加表二
            var dt2 = new DataTable();
            dt2.Rows.Clear();
            dt2.Columns.Clear();
            DataColumn column2 = new DataColumn() { ColumnName = "商品", DataType = typeof(string) };
            dt2.Columns.Add(column2);
            column2 = new DataColumn() { ColumnName = "数量", DataType = typeof(string) };
            dt2.Columns.Add(column2);
            column2 = new DataColumn() { ColumnName = "单价", DataType = typeof(string) };
            dt2.Columns.Add(column2);
            dt2.TableName = "DetailTable";

            dt2.Rows.Add("豆子", "3", "3");
            dt2.Rows.Add("谷子", "ss", "7");
            dt2.Rows.Add("大头菜", "5", "6");

            Engine.Instance.Dataset.DataSet.Tables.Add(dt2);
        }

        private void ScaleReportViewer()
        {
            ReportScaler.ScaleX = scale;
            ReportScaler.ScaleY = scale;
            // The border is the scaled viewer size plus 10 units: a viewer 800 wide at scale 1.2
            // gives a border 970 wide.
            ViewerBorder.Width = ReportViewer.Width * scale + 10; 
            ViewerBorder.Height = ReportViewer.Height * scale + 10;
        }

        private void PreviewCurPage()
        {
            // Rendering comes first so that the scaling step reads the viewer's size for the new
            // page, and the buttons are refreshed last.
            ReportViewer.Preview(pageIndex);
            ScaleReportViewer();
            UpdateButtonsState();
        }

        private void UpdateButtonsState()
        {
            // The four page buttons behave like toggles, so their checked state is cleared on
            // every refresh.
            PrePage.IsChecked = false;
            NextPage.IsChecked = false;
            FirstPage.IsChecked = false;
            LastPage.IsChecked = false;

            // On the first page Previous and First are disabled, on the last page Next and Last
            // are; with a single page all four are disabled.
            PrePage.IsEnabled = pageIndex != 0;
            NextPage.IsEnabled = pageIndex != Engine.Instance.Content.Pages.Count - 1;
            FirstPage.IsEnabled = pageIndex != 0;
            LastPage.IsEnabled = pageIndex != Engine.Instance.Content.Pages.Count - 1;
            PageIndex.Text = (pageIndex + 1).ToString();
        }

        private void OnPrePage(object sender, EventArgs e)
        {
            // Already on the first page: nothing is rendered.
            if (pageIndex == 0)
                return;
            pageIndex--;
            PreviewCurPage();
        }

        private void OnNextPage(object sender, EventArgs e)
        {
            // Already on the last page: nothing is rendered.
            if (pageIndex + 1 == Engine.Instance.Content.Pages.Count)
                return;
            pageIndex++;
            PreviewCurPage();
        }

        private void OnTestPrint(object sender, EventArgs e)
        {
            // Test data is prepared first so that printing has tables even when nothing was
            // loaded.
            PrepareData();
            Engine.Instance.Print();
            Print.IsChecked = false;
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            // Scale is reset to 1 before the engine produces the content pages, so the page count
            // shown by ShowAllPage is current.
            scale = 1;
            PrepareData();
            Engine.Instance.PreView();

            ShowAllPage();
            if (mainForm != null)
            {
                mainForm.trackBar.IsVisible = true;
                //显示缩放比例
                if (mainForm.trackBar.Value != 100)
                    mainForm.trackBar.Value = 100;
            }
            PreviewCurPage();
        }

        //第一页
        private void OnFirstPage(object sender, EventArgs e)
        {
            pageIndex = 0;
            PreviewCurPage();
            // PreviewCurPage has already refreshed the buttons; this second call repeats the same
            // state.
            UpdateButtonsState();
        }

        //最后一页
        private void OnLastPage(object sender, EventArgs e)
        {
            pageIndex = Engine.Instance.Content.Pages.Count - 1;
            PreviewCurPage();
            UpdateButtonsState();
        }

        //转到指定页
        private void OnGotoPage(object sender, EventArgs e)
        {
            int pageNumber;
            // Text that is not an integer is replaced by the current page number through
            // UpdateButtonsState, and nothing else changes.
            if (!int.TryParse(PageIndex.Text, out pageNumber))
            {
                UpdateButtonsState();
                return;
            }
            // Out-of-range numbers are clamped: with 5 pages, "0" goes to page 1 and "99" goes to
            // page 5.
            if (pageNumber <= 0)
            {
                pageNumber = 1;
            }
            if (pageNumber > Engine.Instance.Content.Pages.Count)
            {
                pageNumber = Engine.Instance.Content.Pages.Count;
            }
            pageIndex = pageNumber - 1;
            PreviewCurPage();
            GotoPage.IsChecked = false;
        }

        private void OnExportData(object sender, EventArgs e)
        {
            ExportData.IsChecked = false;
            // The table check comes before the permission check; both abort with a message and
            // leave the export count unchanged.
            if (!CanExportExcel())
                throw new AbortException("当前不存在表格数据，不能导出!");
            if (!Engine.Instance.AllowExport)
                throw new AbortException("没有导出权限或导出数据超出限制次数，不能导出!");
            // The name is the template name plus a timestamp down to seconds; underscores and a
            // hyphen keep it usable as a file name.
            var fileName = string.Format("{0}数据-{1}", Engine.Instance.TemplateName, DateTime.Now.ToString("yyyy_MM_dd-HH_mm_ss"));
            ReportService.Instance.GetScreenDpi("YOUR_SERVICE_KEY");
            var fullName = ReportService.Instance.GetSaveFileName(fileName, "Excel 文件|*.xls", ".xls");
            // An empty result from the save dialog returns without exporting or counting.
            if (string.IsNullOrEmpty(fullName))
                return;
            // The extension is appended when the chosen name lacks it, so both the file and the
            // file that gets opened end in .xls.
            if (!fullName.EndsWith(".xls"))
            {
                fullName += ".xls";
            }

            // The progress window is disposed when the block ends, even if the export throws.
            using (var progressor = UIUtils.ShowWaitingProgressor("正在导出"))
            {
                ExportXls(progressor, fullName);
                progressor.UpdateStatus("正在打开文件,请稍候...");
                ReportService.Instance.OpenExcelFile(fullName);
                progressor.Hide();
            }
            // Counted only after the file was written and opened; an exception above skips this.
            Engine.Instance.ExportTimes += 1;

        }

        private void ExportXls(IWaitingProgressor progressor, string fileName)
        {
            var sortedproducedTexts = Engine.Instance.GetSortedTexts();            
            // Must run before any row or text is written, because ExportRow, ExportTexts and
            // GetExcelColSpan all look up positions in the grid it builds.
            GetExcelColumnInfo(sortedproducedTexts);
            Workbook book = new Workbook();
            // The new workbook's default sheets are removed, so the result has exactly one sheet.
            book.Worksheets.Clear();
            Worksheet sheet = book.Worksheets.Add("导出数据");
            // Excel widths are in 1/256 of a character, so 256 * 10 is ten characters.
            sheet.DefaultColumnWidth = 256 * 10;
            //数据初始值
            ReportService.Instance.SetFontStyle(-1, false, false, false);
            ReportService.Instance.SetTextStyle(-1, "宋体", screen.FontSizeToPixel(9), ColorUtils.StrToColor("Black"));          
            ReportService.Instance.SetTextAlign((int)HorizontalAlignment.Left, (int)TextVertAlignment.Top);
            //行高,象素转换单位
            var rowHeight = Math.Ceiling(screen.XPixieToMM(screen.MeasureTextHeight("i", 10, false)));
            var columWidth = screen.YPixieToMM(screen.MeasureTextWidth("i"));
            for (int i = 0; i < columnWidthList.Count; i++)
                sheet.Columns[i].Width = (int)Math.Ceiling(columnWidthList[i] / columWidth) * 256;
            //设置进度条总数，以便控制进度条
            int allcount = 0;
            for (int j = 0; j < Engine.Instance.AllProducedDataRows.Count; j++)
            {
                allcount += Engine.Instance.AllProducedDataRows[j].Count;
            }
            progressor.Maximum = allcount;
            var pgcount = Engine.Instance.Template.Pages.Count;
            //分离明细表分组和主细表细表明细数
            if (Engine.Instance.Dataset.IsAssociateDataSet) pgcount = Engine.Instance.Dataset.MasterTable.Rows.Count;
            int currentRowIndex = 0;
            // Group i reads produced-row lists i*3, i*3+1 and i*3+2, and band texts i*2 above and
            // i*2+1 below the rows.
            for (int i = 0; i < pgcount; i++)
            {
                //绑定主细表
                if (sortedproducedTexts.Count > 0)
                {
                    //模板的主细表是有序的且隔行
                    var bandTexts = sortedproducedTexts[i * 2];
                    currentRowIndex = ExportTexts(sheet, currentRowIndex, bandTexts);
                }
                for (int j = 0; j < 3; j++)
                {
                    // Variables are refreshed for the first and third list of a group but not for
                    // the middle one.
                    if (j % 3 != 1)
                    {
                        //变量更新
                        UpdateVariables(i * 3 + j);
                    }
                    // Only the first list of each group records the detail table index and gets
                    // dynamic header expansion, when that is switched on.
                    if (j % 3 == 0)
                    {                      
                        //缓存明细表索引
                        Engine.Instance.CurDetailTableIndex = i;
                        if (Engine.Instance.ExpandDynamic)
                            ExpandHead(i * 3 + j);
                    }
                    foreach (var row in Engine.Instance.AllProducedDataRows[i * 3 + j])
                    {
                        progressor.UpdateStatus("正在导出数据,请稍候...");
                        //进度条
                        progressor.Value = currentRowIndex + 1;
                        ExportRow(sheet, currentRowIndex, row, j);
                        //row Height
                        sheet.Rows[currentRowIndex].Height = (int)Math.Ceiling(row.Height / rowHeight) * 256;
                        currentRowIndex++;
                    }
                }          
                //绑定主细表
                if (sortedproducedTexts.Count > 0)
                {
                    //模板的主细表是有序的且隔行
                    var bandTexts = sortedproducedTexts[i * 2 + 1];
                    currentRowIndex = ExportTexts(sheet, currentRowIndex, bandTexts);
                }
                //分组版块下面空一行
                currentRowIndex++;
            }


            SaveXls(book, fileName);
        }

        /// <summary>
        /// Each inner list is one sheet row whose elements are merged horizontally from their start
        /// column. Empty lists are skipped without using a row; the returned value is the next free
        /// row index.
        /// </summary>
        private int ExportTexts(Worksheet sheet, int rowIndex, List<List<TextElement>> bandTexts)
        {
            foreach (var texts in bandTexts)
            {
                if (texts.Count == 0)
                    continue;
                for (int i = 0; i < texts.Count; i++)
                {
                    var tc = texts[i];
                    //目标表格中的列宽
                    var excelColSpan = GetExcelColSpan(tc);
                    //目标表格中开始列索引
                    var colIndex = columnXList.IndexOf(Math.Round(tc.X, 3));
                    // Fails when an element's start X is not one of the grid boundaries or covers
                    // no column.
                    if (excelColSpan == 0 || colIndex == -1)
                        throw new Exception("运算错误!");
                    var endColIndex = colIndex + excelColSpan - 1;
                    //析取区域列，避免覆盖
                    if (i < texts.Count - 1)
                    {
                        var lastColIndex = columnXList.IndexOf(Math.Round(texts[i + 1].X, 3));
                        endColIndex = Math.Min(endColIndex, lastColIndex - 1);
                    }

                    var region = sheet.MergedCellsRegions.Add(rowIndex, colIndex, rowIndex, endColIndex);
                    var topLeftCell = region.TopLeftCell;                    
                    FormatExcelCell(tc, topLeftCell);                    
                    topLeftCell.Value = tc.GetExportXlsText();
                }
                rowIndex++;
            }
            return rowIndex;
        }

        /// <summary>
        /// Counts the grid boundaries b with X &lt;= b &lt; X + Width - 0.01, and stops once a
        /// boundary passes X + Width + 0.01. X 10 and width 30 over boundaries 0,10,20,30,40,50
        /// count 10, 20 and 30 (3 columns), then stop at 50.
        /// </summary>
        private int GetExcelColSpan(ReportElement element)
        {
            var ret = 0;
            foreach (double jj in columnXList)
            {
                //当列数差小于0.01时判定相等
                if (Math.Round(element.X, 3) <= jj && Math.Round(element.X, 3) + element.Width - 0.01 > jj)
                {
                    ret++;
                }
                if (Math.Round(element.X, 3) + element.Width + 0.01 < jj && ret != 0)
                {
                    break;
                }
            }
            return ret;
        }

        private bool CanExportExcel()
        {
            // True as soon as any template page holds a TableElement.
            foreach (Page p in Engine.Instance.Template.Pages)
            {
                foreach (ReportElement elem in p.Elements)
                {
                    if (elem is TableElement)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //表体延长
        private void ExpandHead(int templateIndex)
        {
            //R3N-13295 相同模板页上的数据，刷新显示
            var rowsData = Engine.Instance.AllProducedDataRows[templateIndex];            
            // Walks the rows backwards so that copies inserted after row i do not shift rows that
            // are still waiting to be processed.
            IList<int> expandCellsIndex;
            for (int i = rowsData.Count - 1; i >= 0; i--)
            {
                expandCellsIndex = new List<int>();
                var row = rowsData[i];
                //模板页面索引
                var templateIndex2 = Convert.ToInt32(templateIndex / 3);
                var maxCount = ExpandByColumn(expandCellsIndex, row, templateIndex2);
                if (expandCellsIndex.Count > 0 && maxCount > 1)
                {
                    IList<Row> expandRows = new List<Row>();
                    // The row keeps one share of the first expanded cell's height: 60 split over 3
                    // lines gives 20, and each copy starts from this height.
                    row.Height = row.Cells[expandCellsIndex[0]].Height / maxCount;
                    for (int j = 0; j < maxCount - 1; j++)
                    {
                        var newRow = new Row(row);
                        expandRows.Add(newRow);
                        // Each copy is inserted after the previous one, so the rows keep their
                        // creation order. They are all the same copy of the row until ExpandByRow fills
                        // them.
                        rowsData.Insert(i + 1 + j, newRow);
                    }
                    // Texts are distributed before the heights are recalculated, because the
                    // height pass measures the new texts.
                    ExpandByRow(templateIndex, expandCellsIndex, row, expandRows);
                    RefreshExpandRowHeight(row, expandRows);
                }
            }
        }

        //变量处理
        private void UpdateVariables(int templateIndex)
        {
            //R3N-13295 相同模板页中的数据，刷新显示
            var rowsData = Engine.Instance.AllProducedDataRows[templateIndex];          
            //日期类型兼容3.2模板编辑器出错连接
            var dateString = new string[] { "年", "月", "日", "日期", "时间", "日期时间", "时间日期" };
            // Cell texts matching one of these names are treated as date system variables.
            IList<string> dates = new List<string>();
            foreach (var item in dateString)
                dates.Add(item);
            //非累计向前求和数据更新
            foreach (Row row in rowsData)
            {                
                foreach (Cell cell in row.Cells)
                {
                    var targetcell = cell;
                    //3.2系统变量兼容
                    if (targetcell.FieldKind == FieldKind.System)
                    {
                        // A system cell whose text names a date is re-evaluated; any other system
                        // cell is blanked.
                        if (dates.Contains(targetcell.Text))
                            targetcell.PrepareData3(null);
                        else
                            targetcell.Text = "";
                    }
                    if (targetcell.FieldKind == FieldKind.Total || targetcell.FieldKind == FieldKind.ToCurPageSum
                        || targetcell.FieldKind == FieldKind.CurPageSum || targetcell.FieldKind == FieldKind.GroupSum)
                    {
                        // Sums are looked up per template page, or per master row for
                        // master-detail data; a text missing from the dictionary is left
                        // unchanged.
                        var templatePageIndex = row.TemplatePageIndex;
                        //分组满页的时候
                        if (Engine.Instance.Dataset.IsAssociateDataSet) templatePageIndex = row.MasterIndex;
                        IDictionary<string, string> innerDictionary ;
                        if (Engine.Instance.TotalFieldDic.TryGetValue(templatePageIndex, out innerDictionary))
                        {
                            if (innerDictionary.ContainsKey(targetcell.Text))
                            {
                                targetcell.Text = innerDictionary[targetcell.Text];
                            }
                        }
                    }
                }
                //only for assemblage row
                if (row.IsTotalRow)
                {
                    // Total rows only grow to fit their measured text; they never shrink below
                    // their current height.
                    var rowheight = row.Height;
                    foreach (Cell cell in row.Cells)
                    {
                        var targetcell = cell;
                        rowheight = Math.Max(rowheight, Engine.Instance.GetTextHeight(targetcell, screen));
                    }
                    row.Height = rowheight;
                }
            }
        }

        private void RefreshExpandRowHeight(Row row, IList<Row> expandRows)
        {
            // The original row and each copy grow, each on its own, to the tallest text height
            // among their cells.
            foreach (Cell c in row.Cells)
            {
                var cell = c;
                row.Height = Math.Max(row.Height, Engine.Instance.GetTextHeight(cell, screen));
            }
            foreach (Row er in expandRows)
            {
                var rowheight = er.Height;
                foreach (Cell c in er.Cells)
                {
                    var cell = c;
                    rowheight = Math.Max(rowheight, Engine.Instance.GetTextHeight(cell, screen));
                }
                er.Height = rowheight;
            }
        }

        //可能包含多个扩展字段
        private void ExpandByRow(int pageIndex, IList<int> expandCellsIndex, Row row, IList<Row> expandRows)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                // The span is reset first, so a non-expanded cell ends at 1 plus the number of
                // copies: with 2 copies RowSpan is 3 and its height is three row heights.
                row.Cells[i].RowSpan = 1;
                bool isExpandField = false;
                string[] texts = null;
                if (expandCellsIndex.Contains(i))
                {
                    //行数越界，可能没有扩展的那么多个字段
                    texts = row.Cells[i].Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    isExpandField = true;
                }
                for (int j = 0; j < expandRows.Count; j++)
                {
                    //多个扩展字段的情况
                    Row nextRow = expandRows[j];
                    if (!isExpandField || texts.Length <= j + 1)
                        nextRow.Cells[i].Text = "";
                    else
                        nextRow.Cells[i].Text = texts[j + 1];

                    nextRow.Cells[i].BackColor = "white";
                    nextRow.Cells[i].TextColor = "black";
                    nextRow.Cells[i].CellKind = CellKind.Default;
                    //避免后面的列再截取
                    nextRow.Cells[i].FieldKind = FieldKind.None;
                    nextRow.Cells[i].RowSpan = 1;
                    nextRow.Cells[i].OrigHeight = row.Height;
                    nextRow.Height = row.Height;
                    if (!isExpandField)
                        nextRow.Cells[i].IsVisible = false;
                }
                if (!isExpandField)
                {
                    // Row spans are increased through the helper so that a cell hidden under a
                    // span from above widens the visible spanning cell instead.
                    SetStrideRowCellRowSpan(row, row.Cells[i], expandRows.Count, pageIndex);
                    row.Cells[i].Height = row.Height * (expandRows.Count + 1);
                }
                else
                    row.Cells[i].Text = texts[0];
            }
        }
             
        //表头扩展
        private int ExpandByColumn(IList<int> expandCellsIndex, Row row, int pageIndex)
        {
            // Every IsExpandSizeGroup cell with a matching expand entry is split into columns, and
            // the indices it now covers are recorded. The result is the largest CRLF line count of
            // any split text, at least 1.
            var maxCount = 1;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                var cell = row.Cells[i];
                if (!cell.IsExpandSizeGroup)
                    continue;

                var info = Engine.Instance.CellExpand.FindExpand(cell.FieldKind, cell.Text, pageIndex);
                if (info != null)
                {
                    maxCount = Math.Max(maxCount, ExpandByColumnCount(row.Cells[i], info.CellArray));
                    for (int j = 0; j < info.CellArray.Length; j++)
                    {
                        expandCellsIndex.Add(i + j);
                    }
                }
            }
            return maxCount;
        }

        //设置rowspan
        private void SetStrideRowCellRowSpan(Row row, Cell cell, int count, int templateIndex)
        {
            // A visible cell simply spans count more rows. A hidden cell is resolved by searching
            // the produced rows bottom up with CalcInSpanAreaCell for a visible cell spanning more
            // than one row, then recursing with the row where the search stopped.
            if (row == null)
                return;
            if (!cell.IsVisible)
            {
                Row preRow = null;
                for (int i = Engine.Instance.AllProducedDataRows[templateIndex].Count - 1; i >= 0; i--)
                {
                    preRow = Engine.Instance.AllProducedDataRows[templateIndex][i];
                    cell = preRow.CalcInSpanAreaCell(cell);
                    if (cell != null && cell.RowSpan > 1 && cell.IsVisible)
                    {
                        break;
                    }
                }
                SetStrideRowCellRowSpan(preRow, cell, count, templateIndex);
                return;
            }
            cell.RowSpan += count;
        }

        /// <summary>
        /// Splits one cell into as many side-by-side cells as there are texts, inserting the clones
        /// right after it in its row. cellTexts needs at least one entry, because entry 0 is read
        /// first.
        /// </summary>
        private int ExpandByColumnCount(Cell expandCell, string[] cellTexts)
        {
            int rowIndex = 1;
            FieldKind fieldKind = expandCell.FieldKind;
            int cellColumnIndex = expandCell.ColumnIndex;
            int colCount = cellTexts.Length;
            expandCell.Text = cellTexts[0];
            string[] texts = expandCell.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            rowIndex = Math.Max(rowIndex, texts.Length);
            double width = expandCell.Width;
            // Equal shares: a width of 100 over 3 texts gives 33.33 each.
            expandCell.Width = expandCell.Width / colCount;

            for (int i = 1; i < colCount; i++)
            {
                Cell nextCell = (Cell)expandCell.Clone();
                nextCell.OrigWidth = expandCell.Width;
                nextCell.Y = expandCell.Y;
                nextCell.X = expandCell.X + i * expandCell.Width;
                nextCell.Text = cellTexts[i];
                nextCell.FieldKind = fieldKind;
                nextCell.CellKind = expandCell.CellKind;
                nextCell.RowSpan = expandCell.RowSpan;
                nextCell.ColSpan = 1;
                nextCell.Row = expandCell.Row;
                expandCell.Row.Cells.Insert(cellColumnIndex + i, nextCell);
                texts = nextCell.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                rowIndex = Math.Max(rowIndex, texts.Length);
            }
            // The original cell takes whatever width is left after the clones, so together they
            // still add up to the old width.
            expandCell.OrigWidth = width - (colCount - 1) * expandCell.Width;
            expandCell.Width = expandCell.OrigWidth;
            return rowIndex;
        }

        private void ExportRow(Worksheet sheet, int rowIndex, Row row, int templateIndex)
        {
            foreach (Cell cell in row.Cells)
            {                
                // Hidden cells and image cells are not written at all.
                if (!cell.IsVisible || cell.CellKind == CellKind.Image)
                    continue;

                var excelColSpan = GetExcelColSpan(cell);
                var colIndex = columnXList.IndexOf(Math.Round(cell.X, 3));
                if (excelColSpan == 0 || colIndex == -1)
                    throw new Exception("运算错误!");
                // Borders are set only on the outer edges of the block the cell covers, so inner
                // cells of a merged area get no edge lines from this cell.
                for (int i = rowIndex; i < rowIndex + cell.RowSpan; i++)
                {
                    for (int j = colIndex; j < colIndex + excelColSpan; j++)
                    {
                        var excelCell = sheet.GetCell(i, j);                        
                        if (i == rowIndex)
                            excelCell.CellFormat.TopBorderStyle = cell.TopLineVisible ? CellBorderLineStyle.Thin : CellBorderLineStyle.None;
                        if (i == rowIndex + cell.RowSpan - 1)
                            excelCell.CellFormat.BottomBorderStyle = cell.BottomLineVisible ? CellBorderLineStyle.Thin : CellBorderLineStyle.None;
                        if (j == colIndex)
                            excelCell.CellFormat.LeftBorderStyle = cell.LeftLineVisible ? CellBorderLineStyle.Thin : CellBorderLineStyle.None;
                        if (j == colIndex + excelColSpan - 1)
                            excelCell.CellFormat.RightBorderStyle = cell.RightLineVisible ? CellBorderLineStyle.Thin : CellBorderLineStyle.None;
                    }
                }

                var region = sheet.MergedCellsRegions.Add(rowIndex, colIndex, rowIndex + cell.RowSpan - 1, colIndex + excelColSpan - 1);
                var topLeftCell = region.TopLeftCell;
                FormatExcelCell(cell, topLeftCell);
                var value = cell.GetExportXlsText();

                // Matches an optional minus, then either a single 0 or a number without a leading
                // zero, then an optional fraction: "-12.50" is stored as a decimal, while "007"
                // and "1e3" stay text.
                var pattern = @"^(-)?(([1-9]{1}\d*)|([0]{1}))(\.(\d)+)?$";
                var regex = new Regex(pattern);                              
                // The number test also requires the cell's own Text to be non-empty, not just the
                // export value.
                if (!string.IsNullOrEmpty(cell.Text) && regex.IsMatch(value) && IsDecimal(value, out decimal result))
                    topLeftCell.Value = result;
                else
                    topLeftCell.Value = value;
            }
        }

        private bool IsDecimal(object value, out decimal d)
        { 
            // Null, and values whose string form is empty, return false with d left at 0.
            d = 0;
            if (value == null)
                return false;    
            if (string.IsNullOrEmpty(value.ToString()))
                return false;
            if (ConvertUtils.TryConvertToDecimal(value, out d))
                return true;
            return false;
        }

        private static void FormatExcelCell(TextElementBase element, WorksheetCell excelCell)
        {
            excelCell.CellFormat.Font.Name = element.FontName;
            // Excel font height is in twentieths of a point, and the size is truncated first: 9
            // gives 180, 10.5 gives 200.
            excelCell.CellFormat.Font.Height = (int)element.FontSize * 20;
            if (element.BoldFont)
                excelCell.CellFormat.Font.Bold = ExcelDefaultableBoolean.True;

            // Alignments are mapped by enum member name with case-sensitive parsing, so a report
            // alignment whose name has no Excel counterpart throws ArgumentException.
            excelCell.CellFormat.VerticalAlignment = (VerticalCellAlignment)Enum.Parse(typeof(VerticalCellAlignment), element.TextVAlign.ToString(), false);
            excelCell.CellFormat.Alignment = (HorizontalCellAlignment)Enum.Parse(typeof(HorizontalCellAlignment), element.TextHAlign.ToString(), false);          
            excelCell.CellFormat.WrapText = element.WordWrap ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False;            
        }

        #region 垂直方向上合并单元格

        /// <summary>
        /// Sorted, distinct column start positions rounded to 3 decimals; columnWidthList holds the
        /// gaps between neighbours, one entry fewer.
        /// </summary>
        List<double> columnXList;
        List<double> columnWidthList;

        /// <summary>
        /// Boundaries come from each table's right edge, each cell's X (or its expanded
        /// sub-columns), each band text's left X, and the furthest right edge. A table at X 10,
        /// width 100, with cells at 10 and 50 yields 10, 50, 110 and widths 40, 60.
        /// </summary>
        public void GetExcelColumnInfo(List<List<List<TextElement>>> sortedproducedTexts)
        {
            columnXList.Clear();
            columnWidthList.Clear();

            // Counts template pages so that expansion lookups use the same page index as
            // ExpandHead.
            int pageindex = 0;
            double maxWidth = 0;
            foreach (Page p in Engine.Instance.Template.Pages)
            {
                foreach (ReportElement elem in p.Elements)
                {
                    if (!(elem is TableElement))
                        continue;
                    TableElement tableelem = (TableElement)elem;
                    double pos = tableelem.X + tableelem.Width;
                    maxWidth = Math.Max(pos, maxWidth);
                    if (!columnXList.Contains(Math.Round(pos, 3)))
                        columnXList.Add(Math.Round(pos, 3));
                    foreach (Row row in tableelem.Rows)
                    {
                        foreach (Cell cell in row.Cells)
                        {
                            AddCellX(cell, pageindex);
                        }
                    }
                }
                pageindex++;
            }
            foreach (var bandTextss in sortedproducedTexts)
            {
                foreach (var texts in bandTextss)
                {
                    foreach (TextElement te in texts)
                    {
                        var pos = te.X + te.Width;
                        maxWidth = Math.Max(pos, maxWidth);
                        if (!columnXList.Contains(Math.Round(te.X, 3)))
                            columnXList.Add(Math.Round(te.X, 3));
                    }
                }
            }
            // The overall right edge closes the last column, so the last element gets a width.
            if (maxWidth != 0 && !columnXList.Contains(Math.Round(maxWidth, 3)))
                columnXList.Add(Math.Round(maxWidth, 3));

            columnXList.Sort();            

            for (int k = 0; k < columnXList.Count; k++)
            {
                if (k + 1 < columnXList.Count)
                    columnWidthList.Add((double)columnXList[k + 1] - (double)columnXList[k]);
            }
            //纯表格报表只选了表格元素的情况
            if (maxWidth == 0)
            {
                var settings = Engine.Instance.Template.PageSettings;
                var columWidth = settings.RealPageWidth - settings.MarginLeft - settings.MarginRight - columnXList[columnXList.Count - 1];
                columnWidthList.Add(columWidth);
            }
            // The grid must have exactly one more boundary than widths.
            if (columnXList.Count != columnWidthList.Count + 1)
                throw new Exception("运算错误");
        }

        private void AddCellX(Cell cell, int pageIndex)
        {
            var isAdd = false;
            if (Engine.Instance.CellExpand.HasExpand)
            {
                var info = Engine.Instance.CellExpand.FindExpand(cell.FieldKind, cell.Text, pageIndex);
                if (info != null)
                {
                    // Expanded cells give one boundary per sub-column, using the same equal split
                    // as ExpandByColumnCount: X 20, original width 60 and 3 texts give 20, 40, 60.
                    var colSpan = cell.OrigWidth / info.CellArray.Length;
                    for (int i = 0; i < info.CellArray.Length; i++)
                    {
                        if (!columnXList.Contains(Math.Round(cell.X + i * colSpan, 3)))
                            columnXList.Add(Math.Round(cell.X + i * colSpan, 3));
                    }
                    isAdd = true;
                }
            }
            // Cells without expansion add just their own start X.
            if(!isAdd && !columnXList.Contains(Math.Round(cell.X, 3)))
                columnXList.Add(Math.Round(cell.X, 3));
        }

        private List<List<TextElement>> GetSortedTexts(List<TextElement> texts)
        {
            //这里得到X值最靠近的作为列对齐的标准
            texts.Sort((ele1, ele2) => { return (ele1.Y.CompareTo(ele2.Y)); });
            var curTexts = new List<TextElement>();
            var allText = new List<List<TextElement>>();
            var standardX = texts[0];
            int maxColCount = 0;		//同行最多元素个数
            int maxElemIdx = -1;//元素最多的行索引

            foreach (TextElement text in texts)
            {
                //按照文字区域所属模板元素的Y坐标进行分组
                if (text.Y > standardX.Y + 3 || text.Y < standardX.Y - 3)
                {
                    standardX = text;
                    curTexts.Sort((ele1, ele2) => { return ele1.X.CompareTo(ele2.X); });
                    if (curTexts.Count > maxColCount)
                    {
                        maxColCount = curTexts.Count;
                        maxElemIdx = allText.Count;
                    }
                    allText.Add(curTexts);
                    curTexts = new List<TextElement>();
                }
                curTexts.Add(text);
            }
            if (curTexts.Count > 0)
            {
                curTexts.Sort((ele1, ele2) => { return ele1.X.CompareTo(ele2.X); });
                if (curTexts.Count > maxColCount)
                {
                    maxColCount = curTexts.Count;
                    maxElemIdx = allText.Count;
                }
                allText.Add(curTexts);
            }

            //以列数最多行的绝对坐标作为整个列对齐的标准
            for (int i = 0; i < allText.Count; i++)
            {
                if (i == maxElemIdx)
                    continue;
                var curs = allText[i];
                var tars = allText[maxElemIdx];
                for (int j = 0; j < curs.Count; j++)
                {
                    for (int k = 0; k < tars.Count; k++)
                    {
                        // With the widest line at X 10 and 50, an element at 51.5 is moved to 50.
                        if (curs[j].X <= tars[k].X + 2 && curs[j].X >= tars[k].X - 2)
                        {
                            curs[j].X = tars[k].X;
                        }                        
                    }
                }
            }
            return allText;

        }

        #endregion

        #region Excel

        private static void SaveXls(Workbook book, string filename)
        {
            // The workbook is written to memory first, and the service then saves the bytes under
            // the chosen name.
            using (MemoryStream ms = new MemoryStream())
            {
                book.Save(ms);
                byte[] bytes = ms.ToArray();
                ReportService.Instance.SaveBinaryFile(filename, bytes);
            }
        }

        /// <summary>
        /// Returns clones, so display code can change them without touching the page.
        /// </summary>
        private ReportElementCollection GetPageElements(VirtualPage page)
        {
            //将页里面的元素克隆一份到集合里，显示时不需要更改原来的数据
            ReportElementCollection subElements = new ReportElementCollection();
            AppendElements(subElements, page);
            return subElements;
        }

        private void AppendElements(ReportElementCollection elements, VirtualPage page)
        {
            // Depth first: a page's own elements come before those of its nested virtual pages.
            foreach (ReportElement elem in page.Elements)
            {
                elements.Add(elem.Clone());
            }
            foreach (VirtualPage vpage in page.VirtualPages)
            {
                AppendElements(elements, vpage);
            }
        }

        #endregion

        public void DoZoomChange(double zoomValue)
        {
            // Takes a percentage (150 gives 1.5) and only rescales the current rendering, without
            // rendering the page again.
            scale = zoomValue / 100;
            ScaleReportViewer();
        }

        private void OnZoomIn(object sender, EventArgs e)
        {
            DoZoomIn();
        }

        private void OnZoomOut(object sender, EventArgs e)
        {
            DoZoomOut();
        }

        private void DoZoomIn()
        {
            try
            {
                // Stops at 5 (500%), allowing values close to it.
                if (scale.IsGreaterThanOrClose(5f))
                    return;
                scale += 0.2;
                // With a main form the trackbar value is moved instead of rendering here; any
                // exception in this step is ignored.
                if (mainForm == null)
                    PreviewCurPage();
                else
                    mainForm.trackBar.Value = scale * 100;
            }
            catch (Exception)
            {
            }
            finally
            {
                // The toggle is reset on every path, including an early return.
                ZoomIn.IsChecked = false;
            }
        }

        private void DoZoomOut()
        {
            try
            {
                // Stops once the scale is below 0.5, so from 1 the steps go 0.8, 0.6, 0.4 and then
                // stop.
                if (scale < 0.5)
                {
                    return;
                }
                scale -= 0.2;
                if (mainForm == null)
                    PreviewCurPage();
                else
                    mainForm.trackBar.Value = scale * 100;
            }
            finally
            {
                ZoomOut.IsChecked = false;
            }
        }

        private void ShowAllPage()
        {
            // Shows the total page count in the form "共N页".
            AllPage.Text = string.Format("共{0}页", Engine.Instance.Content.Pages.Count);
        }

        private void ReportViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!isCtrlDown)
                return;
            // Any positive delta zooms in; zero or negative zooms out.
            if (e.Delta > 0)
                DoZoomIn();
            else
                DoZoomOut();

        }

        private void ReportViewer_KeyDown(object sender, KeyEventArgs e)
        {            
            if (e.Key == Key.Ctrl)
                isCtrlDown = true;
            // Escape can do both: ask the facade preview to close and close this form in execute
            // mode.
            if (e.Key == Key.Escape && Engine.Instance.IsFacadePreview)
                Engine.Instance.QueryClose(false);
            if (e.Key == Key.Escape && Engine.Instance.IsExecute)
                Close();
        }

        private void ReportViewer_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Ctrl)
                isCtrlDown = false;
        }
    }
}
