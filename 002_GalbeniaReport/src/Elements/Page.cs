/*
 * Holds one report page's design: a flat list of elements, a set of bands keyed by BandKind, the
 * user's options for detail ordering, grouping and row renumbering, and a background image. It
 * also holds runtime paging and printer-offset state. Static factories build default pages whose
 * band layouts are measured in the same millimetre units as Width and Height, which
 * RenderBackground converts with MMToXPixie. ProduceBands sorts Elements into bands: a table goes
 * through AppendBandRowsHelper, other elements are placed by where they sit, and body-header items
 * below the table then move to the body footer. Render draws the background in preview only, then
 * draws every element, logging any element that fails.
 */
using System;
using System.Collections.Generic;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using Galbenia.Report.Kernel;
using Galbenia.Report.Common;
using Galbenia.Windows.Common;

namespace Galbenia.Report.Elements
{
	/// <summary>
	/// 表示一个报表的页面。
	/// </summary>
	public class Page : ReportElement
    {
        /// <summary>
        /// The flat design list that ProduceBands reads; the bands hold only the sorted copies that
        /// each ProduceBands call rebuilds.
        /// </summary>
        ReportElementCollection elements = new ReportElementCollection();
        BandCollection bands = new BandCollection();
        //排序该字段选择
        protected bool isAllowDetailOrder;
        private OrderFieldCollection orderFields = new OrderFieldCollection();
        protected bool isAllowGrouping;
        protected GroupingField groupingField;
        protected bool isGroupingLink;
        protected bool isIgnortEmpty;
        protected bool isShowTotalOnly;
        int groupIndex;
        protected string background = null;
        protected bool isDisplayBackground = false;
        protected bool isGrayBackground = false;
        //续排编号
        private bool isResortRowNo = false;
        /// <summary>
        /// This field and the ones below it are runtime layout and paging state, marked
        /// NonSerialized so binary serialization leaves them out.
        /// </summary>
        [NonSerialized]
        private double printerOffsetX = 0;//打印机X偏移量
        [NonSerialized]
        private double printerOffsetWidth = 0;//纸张加上偏移后的宽度
        [NonSerialized]
        private double printerOffsetY = 0;//打印机Y偏移量
        [NonSerialized]
        private double printerOffsetHeight = 0;//纸张加上偏移后的高度
        [NonSerialized]
        private int index;//当前页码
        [NonSerialized]
        private int masterTableRowIndexValue;
        [NonSerialized]
        private int templateIndex;//指定左模板页码
        [NonSerialized]
        private TableElement tableElement;
        /// <summary>
        /// 初始化一个页面的新实例。
        /// </summary>
        public Page()
            : base()
        {
            // A new page is 210 x 297 mm, A4 portrait, and the band layouts in the default
            // factories are sized to fill that height.
            this.Width = 210;
            this.Height = 297;
            this.Index = 0;
        }

        /// <summary>
        /// Besides what the base constructor copies, only the table reference, background name and
        /// size are carried over; Elements, Bands and the ordering and grouping options start from
        /// their field initializers.
        /// </summary>
        internal Page(Page page)
            : base(page)
        {
            this.TableElement = page.TableElement;
            this.Background = page.Background;
            this.Width = page.Width;
            this.Height = page.Height;
        }

        /// <summary>
        /// 获取或设置是否启用自由控制明细记录排序。
        /// </summary>
        /// <value></value>
        public bool IsAllowDetailOrder
        {
            get
            {
                return this.isAllowDetailOrder;
            }
            set
            {
                this.isAllowDetailOrder = value;
            }
        }

        /// <summary>
        /// 结核提供报表明细排序字段集合
        /// </summary>
        public OrderFieldCollection OrderFields
        {
            get
            {
                return this.orderFields;
            }
            set
            {
                this.orderFields = value;
            }
        }

        /// <summary>
        /// 是否续排编号
        /// </summary>
        public bool IsResortRowNo
        {
            get
            {
                return this.isResortRowNo;
            }
            set
            {
                this.isResortRowNo = value;
            }
        }

        /// <summary>
        /// Returns true only when ordering is switched on, OrderFields is not null, and every order
        /// field names a detail field of the engine's dataset. For example, with detail fields
        /// {Code, Name}, order fields {Name} give true and {Name, Price} give false. An empty
        /// OrderFields collection also gives true.
        /// </summary>
        internal bool GetIsAllowDetailOrder()
        {
            if (!this.isAllowDetailOrder || this.OrderFields == null)
                return false;
            else
            {
                IList<string> fieldList = Engine.Instance.Dataset.GetDetailFields();
                bool result = true;
                foreach (OrderField of in this.OrderFields)
                {
                    if (!fieldList.Contains(of.FieldName))
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 是否允许用户自己指定分组
        /// </summary>
        public bool IsAllowGrouping
        {
            get
            {
                return this.isAllowGrouping;
            }
            set
            {
                this.isAllowGrouping = value;
            }
        }
        /// <summary>
        /// 返回或设置报表预览时自己输入的分组
        /// </summary>
        public GroupingField GroupingField
        {
            get
            {
                return this.groupingField;
            }
            set
            {
                this.groupingField = value;
            }
        }

        /// <summary>
        /// Returns true only when grouping is switched on, a grouping field is set, and its
        /// FieldName is one of the engine dataset's detail fields.
        /// </summary>
        internal bool GetIsAllowGrouping()
        {
            if (!this.isAllowGrouping || this.GroupingField == null)
                return false;
            else
            {
                IList<string> fieldList = Engine.Instance.Dataset.GetDetailFields();
                return fieldList.Contains(this.GroupingField.FieldName);
            }
        }
        /// <summary>
        /// 续排编号: 当按品名分组后,排序列还是按底层表的全部列的方式
        /// 编号,而续排编号则按品名分组排列
        /// </summary>
        /// <returns></returns>
        internal bool GetIsResortRowNo()
        {
            // Renumbering needs a row-number column in the dataset, so without one the stored flag
            // is ignored.
            if (!Engine.Instance.Dataset.ExistRowNo())
                return false;

            return this.IsResortRowNo;
        }


        public int GroupIndex
        {
            get { return groupIndex; }
            set { groupIndex = value; }
        }
        /// <summary>
        /// 是否作分组查询
        /// </summary>
        public bool IsGroupingLink
        {
            get
            {
                return isGroupingLink;
            }
            set
            {
                isGroupingLink = value;
            }
        }
        /// <summary>
        /// 激活分组查询时是否只显示合计部分
        /// </summary>
        public bool IsShowGroupingTotalOnly
        {
            get
            {
                return isShowTotalOnly;
            }
            set
            {
                isShowTotalOnly = value;
            }
        }
        /// <summary>
        /// 是否忽略某字段为空的记录
        /// </summary>
        public bool IsGrouppingIgnortEmpty
        {
            get
            {
                return this.isIgnortEmpty;
            }
            set
            {
                this.isIgnortEmpty = value;
            }
        }

		/// <summary>
		/// 获取页面的元素集合。
		/// </summary>
		public ReportElementCollection Elements
        {
            get
            {
                return this.elements;
            }
        }

        public BandCollection Bands
        {
            get
            {
                return this.bands;
            }
        }
        /// <summary>
        /// 背景图片
        /// </summary>
        public string Background
        {
            get
            {
                return this.background;
            }
            set
            {
                this.background = value;
            }
        }
        /// <summary>
        /// 设置是否显示背景图片
        /// </summary>
        public bool IsDisplayBackground
        {
            get { return this.isDisplayBackground; }
            set { this.isDisplayBackground = value; }
        }
        /// <summary>
        /// 设置是否要强制使用灰色背景
        /// </summary>
        public bool IsGrayBackground
        {
            get { return this.isGrayBackground; }
            set { this.isGrayBackground = value; }
        }

        public double PrinterOffsetX
        {
            get { return this.printerOffsetX; }
            set { this.printerOffsetX = value; }
        }
        public double PrinterOffsetWidth
        {
            get { return this.printerOffsetWidth; }
            set { this.printerOffsetWidth = value; }
        }
        public double PrinterOffsetY
        {
            get { return this.printerOffsetY; }
            set { this.printerOffsetY = value; }
        }
        public double PrinterOffsetHeight
        {
            get { return this.printerOffsetHeight; }
            set { this.printerOffsetHeight = value; }
        }
        internal int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }
        internal int masterTableRowIndex
        {
            get { return this.masterTableRowIndexValue; }
            set { this.masterTableRowIndexValue = value; }
        }
        internal int TemplateIndex
        {
            get { return this.templateIndex; }
            set { this.templateIndex = value; }
        }
        internal TableElement TableElement
        {
            get { return this.tableElement; }
            set { this.tableElement = value; }
        }

        /// <summary>
        /// Builds a fresh page on every read. The bands stack to fill 297 mm: page header 0-20, a
        /// hidden report header 20-50, detail 50-277 and page footer 277-297. No report footer band
        /// is created here.
        /// </summary>
        internal static Page DefaultInstance
        {
            get
            {
                Page page = new Page();
                page.Bands[BandKind.AutoDetect] = new Band(BandKind.AutoDetect);
                page.Bands[BandKind.PageHeader] = new Band(BandKind.PageHeader) { Height = 20, IsVisible = true };
                page.Bands[BandKind.ReportHeader] = new Band(BandKind.ReportHeader) { Height = 30, Y = 20, IsVisible = false };
                page.Bands[BandKind.PageDetail] = new Band(BandKind.PageDetail) { Height = 227, Y = 50, IsVisible = true };
                page.Bands[BandKind.PageFooter] = new Band(BandKind.PageFooter) { Height = 20, Y = 277, IsVisible = true };
                return page;
            }
        }
        /// <summary>
        /// 根据是否有组头组尾来决定页面的显示窗口
        /// </summary>
        /// <param name="reportHeaderVisible"></param>
        /// <param name="reportFooterVisible"></param>
        /// <returns></returns>
        internal static Page GetDefaultInstance(bool reportHeaderVisible, bool reportFooterVisible)
        {
            // Same stack as DefaultInstance, except that detail shrinks to 207 so a report footer
            // fits at 257-277. Detail keeps Y = 50 even when the report header is hidden, so the
            // hidden header's 30 mm stays as a gap.
            Page page = new Page();
            page.Bands[BandKind.AutoDetect] = new Band(BandKind.AutoDetect);
            page.Bands[BandKind.PageHeader] = new Band(BandKind.PageHeader) { Height = 20, IsVisible = true };
            page.Bands[BandKind.ReportHeader] = new Band(BandKind.ReportHeader) { Height = 30, Y = 20, IsVisible = reportHeaderVisible };
            page.Bands[BandKind.PageDetail] = new Band(BandKind.PageDetail) { Height = 207, Y = 50, IsVisible = true };
            page.Bands[BandKind.ReportFooter] = new Band(BandKind.ReportFooter) { Height = 20, Y = 257, IsVisible = reportFooterVisible };
            page.Bands[BandKind.PageFooter] = new Band(BandKind.PageFooter) { Height = 20, Y = 277, IsVisible = true };
            return page;
        }

        /// <summary>
        /// A hidden band counts as zero height, so callers can add up band heights without checking
        /// visibility.
        /// </summary>
        internal double CalcBandHeight(BandKind bandKind)
        {
            Band band = this.Bands[bandKind];
            return band.IsVisible ? band.Height : 0;
        }

        /// <summary>
        /// Takes the band heights from the template's page settings. For example, with PageHeight
        /// 297, MarginTop 20 and MarginBottom 20, the header is 0-20, detail is 20-277 (257 high)
        /// and the footer is 277-297. The page keeps the constructor's width of 210, which
        /// SetDefaultTable then uses for the table width.
        /// </summary>
        internal static Page GetStandardReportDefaultInstance(Engine engin)
        {
            Page page = new Page();
            page.Bands[BandKind.AutoDetect] = new Band(BandKind.AutoDetect);
            page.Bands[BandKind.PageHeader] = new Band(BandKind.PageHeader) { Height = engin.Template.PageSettings.MarginTop, IsVisible = true };
            page.Bands[BandKind.PageDetail] = new Band(BandKind.PageDetail) { Height = engin.Template.PageSettings.PageHeight - engin.Template.PageSettings.MarginTop - engin.Template.PageSettings.MarginBottom, Y = page.Bands[BandKind.PageHeader].Height, IsVisible = true };
            page.Bands[BandKind.PageFooter] = new Band(BandKind.PageFooter) { Height = engin.Template.PageSettings.MarginBottom, Y = engin.Template.PageSettings.PageHeight - engin.Template.PageSettings.MarginBottom, IsVisible = true };
            SetDefaultTable(engin.Template, page);
            return page;
        }

        /// <summary>
        /// Only standard reports get a table. It fills the detail band and spans the page width
        /// less the left and right margins. For example, width 210 with margins 25 and 15 gives
        /// 170, and 5 columns give cells 34 wide.
        /// </summary>
        internal static void SetDefaultTable(Report report, Page page)
        {
            if (report.ReportKind == ReportKind.StandardReport)
            {
                TableElement table = new TableElement();
                table.X = page.Bands[BandKind.PageDetail].X + report.PageSettings.MarginLeft;
                table.Y = page.Bands[BandKind.PageDetail].Y;
                table.Height = page.Bands[BandKind.PageDetail].Height;
                table.Width = page.Width - report.PageSettings.MarginLeft - report.PageSettings.MarginRight;

                // A configured count of 1 or less falls back to 3 rows and 5 columns, so a
                // single-row or single-column default is never produced.
                int rows = Engine.Instance.TableRows > 1 ? Engine.Instance.TableRows : 3;
                int columns = Engine.Instance.TableColumns > 1 ? Engine.Instance.TableColumns : 5;
                double columnWidth = table.Width / columns;
                for (int i = 0; i < rows; i++)
                {
                    Row row = new Row();
                    table.Rows.Add(row);
                    for (int j = 0; j < columns; j++)
                    {
                        Cell cell = new Cell();
                        cell.OrigWidth = columnWidth;
                        row.Cells.Add(cell);
                    }
                    row.Width = table.Width;
                }
                page.elements.Add(table);

                // The table is laid out only after it has been added to the page's elements.
                InitDefaultTableElement(table);
            }
        }

        //默认生成的break报表,在构造响应的dataset后,需要描画这些空行
        private static void InitDefaultTableElement(TableElement tableElement)
        {
            // With no rows there is nothing to lay out, so the row layout refresh is skipped.
            if (tableElement.Rows.Count == 0)
                return;
            tableElement.Rows.RefreshLayout();
            for (int i = 0; i < tableElement.Rows.Count; i++)
            {
                for (int j = 0; j < tableElement.Rows[i].Cells.Count; j++)
                {
                    tableElement.Rows[i].Cells[j].RefreshLayout(true);
                }

                // Rows left with no cells are dropped; i is stepped back so the row that moves
                // into slot i is not skipped.
                if (tableElement.Rows[i].Cells.Count == 0)
                {
                    tableElement.Rows.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Uses the same margin-based stack as the standard report, but adds no AutoDetect band and
        /// no default table, and sets the detail Y straight from MarginTop.
        /// </summary>
        internal static Page GetLableReportDefaultInstance(Engine engin)
        {
            Page page = new Page();
            page.Bands[BandKind.PageHeader] = new Band(BandKind.PageHeader) { Height = engin.Template.PageSettings.MarginTop, IsVisible = true };
            page.Bands[BandKind.PageDetail] = new Band(BandKind.PageDetail) { Height = engin.Template.PageSettings.PageHeight - engin.Template.PageSettings.MarginTop - engin.Template.PageSettings.MarginBottom, Y = engin.Template.PageSettings.MarginTop, IsVisible = true };
            page.Bands[BandKind.PageFooter] = new Band(BandKind.PageFooter) { Height = engin.Template.PageSettings.MarginBottom, Y = engin.Template.PageSettings.PageHeight - engin.Template.PageSettings.MarginBottom, IsVisible = true };
            return page;
        }

        /// <summary>
        /// Account reports use the label report layout unchanged.
        /// </summary>
        internal static Page GetAccountReportDefaultInstance(Engine engin)
        {
            return GetLableReportDefaultInstance(engin);
        }

        internal override ReportElement Clone()
        {
            return new Page(this);
        }

        /// <summary>
        /// 删除页面中的所有元素。
        /// </summary>
        public void Clear()
        {
            Elements.Clear();
        }

        /// <summary>
        /// A table always belongs to the detail band. Any other element first has negative X or Y
        /// clamped to 0, which changes the element itself. It then goes to the first band in
        /// collection order that contains it. A hit in the detail band is filed as PageBodyHeader,
        /// which ReproduceBodyFooter may later change, and an element that no band contains falls
        /// to PageFooter.
        /// </summary>
        BandKind DetectElementBand(BandElement bandElement)
        {
            if (bandElement is TableElement)
                return BandKind.PageDetail;
            else
            {
                if (bandElement.Y < 0)
                    bandElement.Y = 0;
                if (bandElement.X < 0)
                    bandElement.X = 0;

                for (int i = 0; i < bands.Count; i++)
                {
                    if (bands[i].IsContainBandElement(bandElement))
                    {
                        if (bands[i].BandKind != BandKind.PageDetail)
                            return bands[i].BandKind;
                        else
                            return BandKind.PageBodyHeader;
                    }
                }

                return BandKind.PageFooter;//must be
            }
        }
        /// <summary>
        /// Empties each band's element list and drops the table reference, but leaves band sizes
        /// and visibility as they are.
        /// </summary>
        private void ClearBands()
        {
            tableElement = null;
            for (int i = 0; i < bands.Count; i++)
                bands[i].Elements.Clear();
        }

        /// <summary>
        /// Walks backwards so that RemoveAt never shifts an item that has not been visited yet.
        /// Items whose top is at or below the table's bottom, within the tolerance of
        /// IsGreaterThanOrClose, move to the body footer in reverse order of their appearance.
        /// </summary>
        private void ReproduceBodyFooter(TableElement tableElement)
        {
            ReportElementCollection headerItems = this.Bands[BandKind.PageBodyHeader].Elements;
            ReportElementCollection footerItems = this.Bands[BandKind.PageBodyFooter].Elements;
            for (int i = headerItems.Count - 1; i >= 0; i--)
            {
                BandElement band = headerItems[i] as BandElement;
                if (band.Y.IsGreaterThanOrClose(tableElement.Bottom))
                {
                    footerItems.Add(band);
                    headerItems.RemoveAt(i);
                }

            }
        }

        /// <summary>
        /// Rebuilds the bands from scratch on each call, and ClearBands runs first so repeated
        /// calls do not add duplicates. Each table gets its band rows through AppendBandRowsHelper.
        /// If there are several tables, the last one stays as TableElement and is used for the
        /// body-footer split.
        /// </summary>
        internal void ProduceBands()
        {
            this.ClearBands();
            TableElement tableElement = null;
            for (int i = 0; i < this.Elements.Count; i++)
            {
                BandElement _element = this.elements[i] as BandElement;
                if (_element is TableElement)
                {
                    tableElement = _element as TableElement;
                    this.TableElement = tableElement;
                    new AppendBandRowsHelper(tableElement, this).Run();
                }
                else
                {
                    BandKind bandKind = DetectElementBand(_element);
                    _element.BandKind = bandKind;
                    Band band = this.bands[bandKind];
                    band.Elements.Add(_element);
                }
            }
            // The split into body header and body footer needs the table's bottom edge, so it runs
            // only when a table was found.
            if (tableElement != null)
            {
                ReproduceBodyFooter(tableElement);
            }

        }

        internal override ReportControl CreateControl()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The background is drawn only in preview, before the elements, so that elements are drawn
        /// over it.
        /// </summary>
        internal override void Render(Device device)
        {
            if (device.RenderState == RenderState.Preview)
            {
                this.RenderBackground(device);
            }
            int i = 0;
            while (i < this.Elements.Count)
            {
                // Each element renders in its own try block, so a failing element is logged and
                // the elements after it are still drawn.
                try
                {
                    this.Elements[i].Render(device);
                }
                catch (Exception exc)
                {
                    DebugUtils.Log(exc);
                }
                i++;
            }
        }

        /// <summary>
        /// Does nothing unless a background name is set and display is turned on. The file is
        /// loaded from the rwx folder through ReportService, and an empty byte array draws nothing.
        /// The image is stretched with FullExpand over the whole page, converted from millimetres
        /// to device pixels, and drawn in grey when IsGrayBackground is set. Any exception is
        /// logged rather than thrown, so rendering goes on.
        /// </summary>
        private void RenderBackground(Device device)
        {
            if (String.IsNullOrEmpty(this.Background) || !this.IsDisplayBackground)
                return;
            try
            {
                byte[] bytes = ReportService.Instance.LoadBinaryFile("rwx\\" + this.Background);
                if (bytes.Length == 0)
                    return;
                device.Background(0, 0, device.MMToXPixie(this.Width), device.MMToXPixie(this.Height), bytes, ImageRenderStyle.FullExpand, this.IsGrayBackground);
            }
            catch (Exception exc)
            {
                DebugUtils.Log(exc);
            }
        }
    }
}
