/*
 * Implements a table control with multi-level column headers, a footer row, frozen left columns
 * and vertical scrolling by whole rows, creating row elements only for the rows that fit in view.
 * OnApplyTemplate fetches the template parts and wires the scroll bars. Column changes go through
 * RefreshHeaders, which rebuilds the header and footer elements, and LayoutHeadersAndFooters,
 * which places them on their canvases; both then call InvalidateRows. InvalidateRows marks the
 * rows dirty and invalidates the rows presenter, and OnRowsMeasure then clamps the first displayed
 * slot, reuses or creates rows, reloads the rows that need it and sizes both scroll bars. The
 * vertical position is a slot index held in displayData, and the horizontal position is a pixel
 * offset whose frozen columns are placed without it. The headersDirty flag makes layout wait while
 * the header dictionaries are being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表格：表头（可多层）、只生成可见行的数据行、合计栏、冻结列、单元格内编辑，以及通过
    /// <see cref="DataPager"/> 分页。
    /// </summary>
    /// <remarks>
    /// 模板部件：InnerControl（Control，接收焦点和按键）、OuterGrid（Grid）、
    /// ColumnHeadersPresenter（Canvas，表头）、ColumnFootersPresenter（Canvas，合计栏）、
    /// RowsPresenter（DataGridRowsPresenter）、TopLeftCornerHeader（ContentControl，行号列的表头）、
    /// VerticalScrollbar、HorizontalScrollbar（ScrollBar）、Pager（DataPager）。
    /// </remarks>
    [ContentProperty("Columns")]
    public partial class DataGrid : Control, IDataGrid, IServerContextConsumer
    {
        #region 变量和常量

        /// <summary>
        /// Row height used for counting how many slots fit in the available height while RowHeight
        /// is NaN.
        /// </summary>
        private const double DefaultRowHeight = 22;
        /// <summary>
        /// Each header level is this tall, so the header canvas is levels * 24 high, for example 72
        /// for three levels.
        /// </summary>
        private const double ColumnHeaderHeight = 24;
        private const double ColumnFooterHeight = 22;

        /// <summary>
        /// Created lazily on first access and shared by every grid instance.
        /// </summary>
        private static Brush frozenLineBrush;

        private readonly DataGridColumnCollection columnsInternal;
        private readonly DataGridDisplayData displayData = new DataGridDisplayData();
        private readonly DataGridDataController dataController;
        /// <summary>
        /// Holds one entry per band and per displayed leaf column that produced a header;
        /// RefreshHeaders rebuilds it and LayoutHeadersAndFooters reads it for positioning.
        /// </summary>
        private readonly Dictionary<Column, DataGridColumnHeader> headers = new Dictionary<Column, DataGridColumnHeader>();
        private readonly Dictionary<Column, DataGridColumnFooter> footers = new Dictionary<Column, DataGridColumnFooter>();

        private Grid outerGrid;
        private Canvas columnHeadersPresenter;
        private Canvas columnFootersPresenter;
        private DataGridRowsPresenter rowsPresenter;
        private ContentControl topLeftCornerHeader;
        private ScrollBar verticalScrollBar;
        private ScrollBar horizontalScrollBar;

        /// <summary>
        /// Pixels by which non-frozen columns are shifted left; the HorizontalOffset setter keeps
        /// it between 0 and the total visible column width minus the viewport width.
        /// </summary>
        private double horizontalOffset;
        /// <summary>
        /// NaN means automatic height; OnRowsMeasure then counts slots with DefaultRowHeight.
        /// </summary>
        private double rowHeight = double.NaN;
        private bool showRowNo = true;
        private bool showFooter;
        private bool isReadOnly;
        /// <summary>
        /// Kept non-negative by the FrozenColumnCount setter.
        /// </summary>
        private int frozenColumnCount;
        private bool wordWrap;
        /// <summary>
        /// While true, LayoutHeadersAndFooters returns at once; it starts true so nothing is
        /// positioned before the first full RefreshHeaders.
        /// </summary>
        private bool headersDirty = true;
        /// <summary>
        /// Row header width reported through RowHeadersDesiredWidth; while row numbers are shown it
        /// pushes headers, footers and cells to the right.
        /// </summary>
        private double rowHeaderWidth;
        private DataGridGridLinesVisibility gridLinesVisibility = DataGridGridLinesVisibility.All;

        #endregion

        #region 构造函数

        public DataGrid()
        {
            this.DefaultStyleKey = typeof(DataGrid);
            this.columnsInternal = new DataGridColumnCollection(this);
            this.dataController = new DataGridDataController(this);
            this.AllowSort = true;
            this.AllowResize = true;
            this.SummaryText = "合计";
            this.RowNoColumnCaption = "行号";
            this.ReportCalcSum = ClientSettings.GridDefaultReportCalcSum;
            this.PagerShowRefreshButton = ClientSettings.GridPagerDefaultShowRefreshButton;
            this.PagerShowSummaryButton = !ClientSettings.GridPagerShowSummaryAfterRefresh;
            this.ShowGotoPagePanel = true;
            this.SelectedRowIndex = -1;
            // Only a positive configured height is applied; zero or a negative value leaves Height
            // unset.
            if (ClientSettings.GridDefaultHeight > 0)
            {
                this.Height = ClientSettings.GridDefaultHeight;
            }
        }

        /// <summary>
        /// 最后一个冻结列右侧的冻结线颜色。
        /// </summary>
        internal static Brush FrozenLineBrush
        {
            get
            {
                if (frozenLineBrush == null)
                {
                    frozenLineBrush = new SolidColorBrush(Color.FromArgb(255, 0x59, 0x8E, 0xCF));
                }
                return frozenLineBrush;
            }
        }

        #endregion

        #region 模板

        public override void OnApplyTemplate()
        {
            // Handlers are detached from the previous template's scroll bars so that re-templating
            // does not leave the old parts driving this grid.
            if (this.verticalScrollBar != null)
            {
                this.verticalScrollBar.Scroll -= this.VerticalScrollBar_Scroll;
            }
            if (this.horizontalScrollBar != null)
            {
                this.horizontalScrollBar.Scroll -= this.HorizontalScrollBar_Scroll;
            }
            // Existing rows belong to the old presenter, so both its children and displayData are
            // cleared; the next OnRowsMeasure creates rows in the new presenter.
            if (this.rowsPresenter != null)
            {
                this.rowsPresenter.Children.Clear();
                this.displayData.ClearRows();
            }

            this.outerGrid = this.GetTemplateChild("OuterGrid") as Grid;
            this.columnHeadersPresenter = this.GetTemplateChild("ColumnHeadersPresenter") as Canvas;
            this.columnFootersPresenter = this.GetTemplateChild("ColumnFootersPresenter") as Canvas;
            this.rowsPresenter = this.GetTemplateChild("RowsPresenter") as DataGridRowsPresenter;
            this.topLeftCornerHeader = this.GetTemplateChild("TopLeftCornerHeader") as ContentControl;
            this.verticalScrollBar = this.GetTemplateChild("VerticalScrollbar") as ScrollBar;
            this.horizontalScrollBar = this.GetTemplateChild("HorizontalScrollbar") as ScrollBar;
            DataPager templatePager = this.GetTemplateChild("Pager") as DataPager;
            // A pager that was already assigned takes precedence; the template's pager is used
            // only when none exists yet.
            if (templatePager != null && this.pager == null)
            {
                this.pager = templatePager;
            }

            if (this.rowsPresenter != null)
            {
                this.rowsPresenter.OwningGrid = this;
                this.rowsPresenter.MouseWheel += this.RowsPresenter_MouseWheel;
            }
            if (this.verticalScrollBar != null)
            {
                this.verticalScrollBar.Scroll += this.VerticalScrollBar_Scroll;
                // The vertical scroll value is a slot index, so one small step moves one row.
                this.verticalScrollBar.SmallChange = 1;
            }
            if (this.horizontalScrollBar != null)
            {
                this.horizontalScrollBar.Scroll += this.HorizontalScrollBar_Scroll;
                // The horizontal scroll value is in pixels, so one small step moves 20 pixels.
                this.horizontalScrollBar.SmallChange = 20;
            }
            if (this.columnHeadersPresenter != null)
            {
                this.columnHeadersPresenter.ClipToBounds = true;
                // Headers and footers are repositioned whenever the header canvas changes size.
                this.columnHeadersPresenter.SizeChanged += (sender, e) => this.LayoutHeadersAndFooters();
            }
            if (this.columnFootersPresenter != null)
            {
                this.columnFootersPresenter.ClipToBounds = true;
            }
            // Marked dirty so that any layout triggered before RefreshHeaders below does nothing.
            this.headersDirty = true;

            // Control.OnApplyTemplate 调用 Initialize
            base.OnApplyTemplate();

            // These run after the base call so that the headers are built into the new canvases
            // and the footer visibility applies to the new footer part.
            this.EnsurePager();
            this.RefreshHeaders();
            this.UpdateFooterVisibility();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Every column is initialized before DoConfigColumns runs, so the configuration step
            // sees initialized columns; DoColumnsLoaded comes last.
            foreach (Column column in this.columnsInternal)
            {
                column.InternalInitialize();
            }
            this.DoConfigColumns();
            this.DoColumnsLoaded();
        }

        /// <summary>
        /// 列加入表格并初始化之后，子类调整列（如按用户配置）。
        /// </summary>
        protected virtual void DoConfigColumns()
        {
            this.ApplyColumnsConfig();
        }

        /// <summary>
        /// 列全部载入之后。
        /// </summary>
        protected virtual void DoColumnsLoaded()
        {
        }

        /// <summary>
        /// 外层网格，可以在其中加入面板（如过滤面板）。
        /// </summary>
        internal Grid OuterGrid
        {
            get { return this.outerGrid; }
        }

        #endregion

        #region 列

        /// <summary>
        /// 顶层的列（包括列组）。
        /// </summary>
        public DataGridColumnCollection Columns
        {
            get { return this.columnsInternal; }
        }

        /// <summary>
        /// 所有的列，同 <see cref="Columns"/>。
        /// </summary>
        internal DataGridColumnCollection ColumnsInternal
        {
            get { return this.columnsInternal; }
        }

        internal List<Column> ColumnsItemsInternal
        {
            get { return this.columnsInternal.ItemsInternal; }
        }

        /// <summary>
        /// 所有的列组，按声明顺序（外层在前）。
        /// </summary>
        public List<Column> Bands
        {
            get
            {
                // A new list is built on every call, in the collection's iteration order, so
                // changing it does not affect the grid.
                List<Column> result = new List<Column>();
                foreach (Column column in this.columnsInternal)
                {
                    if (column.IsBand) result.Add(column);
                }
                return result;
            }
        }

        /// <summary>
        /// 表头的层数。
        /// </summary>
        public int MaxHeaderLevel
        {
            get
            {
                // Starts at 1, so a grid with no leaf columns still reports one header level;
                // bands are skipped, so the deepest leaf decides, for example leaves at levels 1
                // and 3 give 3.
                int result = 1;
                foreach (Column column in this.columnsInternal)
                {
                    if (!column.IsBand) result = Math.Max(result, column.HeaderLevel);
                }
                return result;
            }
        }

        public bool HasVisibleBand
        {
            get
            {
                foreach (Column band in this.Bands)
                {
                    if (band.BandVisible) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 可见的末级列数。
        /// </summary>
        public int VisibleColumnCount
        {
            get
            {
                return this.columnsInternal.VisibleColumnCount;
            }
        }

        /// <summary>
        /// 按列名查找列，没有时按数据字段查找；都没有时返回 null。
        /// </summary>
        public Column FindColumn(string name)
        {
            // Null or empty names never match, even a column whose name or field is empty.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Every column is checked by name before any is checked by data field, so a column
            // named "X" wins over an earlier column whose DataField is "X".
            foreach (Column column in this.columnsInternal)
            {
                if (column.ColumnName == name) return column;
            }
            foreach (Column column in this.columnsInternal)
            {
                if (column.DataField == name) return column;
            }
            return null;
        }

        /// <summary>
        /// 按列名查找列组。
        /// </summary>
        public Column FindBand(string name)
        {
            foreach (Column band in this.Bands)
            {
                if (band.ColumnName == name) return band;
            }
            return null;
        }

        /// <summary>
        /// 鼠标位置（相对于表格）所在的列；不在列上时返回 null。
        /// </summary>
        public Column FindMouseOverColumn(Point location)
        {
            // Converts the point into cell-area coordinates by subtracting the presenter's offset
            // within the grid and, when row numbers show, the row header width.
            double x = location.X - this.GetCellsLeft();
            foreach (ColumnPosition position in this.GetColumnPositions())
            {
                // The interval is half-open, so a point on a shared border belongs to the
                // right-hand column; when a frozen and a scrolled column overlap, the first one in
                // visible order wins.
                if (x >= position.Left && x < position.Left + position.Column.ActualWidth)
                {
                    return position.Column;
                }
            }
            return null;
        }

        /// <summary>
        /// 列增减之后：行和表头重新生成。
        /// </summary>
        internal void OnColumnsChanged()
        {
            // Before the grid is initialized, Initialize initializes the columns, so this pass
            // only runs afterwards.
            if (this.IsInitialized)
            {
                foreach (Column column in this.columnsInternal)
                {
                    column.InternalInitialize();
                }
            }
            // Any edit is ended before the rows that hold the editing cells are discarded.
            this.EndEdit();
            // ClearRows returns the rows it dropped; they are also removed from the presenter so
            // that the next measure builds rows with the new set of cells.
            foreach (DataGridRow row in this.displayData.ClearRows())
            {
                if (this.rowsPresenter != null)
                {
                    this.rowsPresenter.Children.Remove(row);
                }
            }
            this.RefreshHeaders();
            this.InvalidateRows();
        }

        internal void OnColumnVisibleChanged(Column column)
        {
            this.RefreshHeaders();
            this.InvalidateRows();
        }

        internal void OnColumnWidthChanged(Column column)
        {
            this.LayoutHeadersAndFooters();
            this.InvalidateRows();
        }

        internal void OnColumnDisplayIndexChanged(Column column)
        {
            this.LayoutHeadersAndFooters();
            this.InvalidateRows();
        }

        /// <summary>
        /// 冻结在左侧的列数。
        /// </summary>
        public int FrozenColumnCount
        {
            get { return this.frozenColumnCount; }
            set
            {
                // Negative values become 0; there is no upper clamp here.
                this.frozenColumnCount = Math.Max(0, value);
                this.RefreshHeaders();
                this.InvalidateRows();
            }
        }

        #endregion

        #region 表头和合计栏

        /// <summary>
        /// 重新生成表头和合计栏。
        /// </summary>
        internal void RefreshColumnHeaders()
        {
            this.RefreshHeaders();
        }

        private void RefreshHeaders()
        {
            // Set first so that layout triggered while the canvas children change does nothing.
            this.headersDirty = true;
            if (this.columnHeadersPresenter == null)
            {
                // Without a header canvas the flag stays set, and layout keeps waiting until a
                // later RefreshHeaders finds a canvas.
                return;
            }
            this.columnHeadersPresenter.Children.Clear();
            this.headers.Clear();
            foreach (Column band in this.Bands)
            {
                DataGridColumnHeader header = band.CreateHeader();
                // Band headers are disabled so they take no mouse input; only leaf headers get an
                // OwningColumn.
                header.IsEnabled = false;
                this.headers[band] = header;
                this.columnHeadersPresenter.Children.Add(header);
            }
            foreach (Column column in this.columnsInternal.GetDisplayedColumns())
            {
                if (column.IsBand) continue;
                DataGridColumnHeader header = column.CreateHeader();
                // A column whose CreateHeader returns null gets no header entry and is therefore
                // never positioned.
                if (header == null) continue;
                header.OwningColumn = column;
                this.headers[column] = header;
                this.columnHeadersPresenter.Children.Add(header);
            }

            if (this.columnFootersPresenter != null)
            {
                this.columnFootersPresenter.Children.Clear();
                this.footers.Clear();
                // Creates one footer for each displayed leaf column, aligned like the column's
                // text and showing its Footer content.
                foreach (Column column in this.columnsInternal.GetDisplayedColumns())
                {
                    if (column.IsBand) continue;
                    DataGridColumnFooter footer = new DataGridColumnFooter();
                    footer.OwningColumn = column;
                    footer.HorizontalContentAlignment = column.TextAlign;
                    footer.Content = column.Footer;
                    this.footers[column] = footer;
                    this.columnFootersPresenter.Children.Add(footer);
                }
            }
            this.RefreshTopLeftCornerHeader();
            // Cleared before layout, because LayoutHeadersAndFooters would return at once while it
            // is set.
            this.headersDirty = false;
            this.LayoutHeadersAndFooters();
        }

        internal void RefreshColumnFooter(Column column)
        {
            DataGridColumnFooter footer;
            // Columns without a footer element, such as bands or columns added since the last
            // rebuild, are ignored.
            if (this.footers.TryGetValue(column, out footer))
            {
                footer.Content = column.Footer;
            }
        }

        private void UpdateFooterVisibility()
        {
            if (this.columnFootersPresenter != null)
            {
                this.columnFootersPresenter.Visibility = this.showFooter ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void RefreshTopLeftCornerHeader()
        {
            if (this.topLeftCornerHeader == null)
            {
                return;
            }
            // The caption is produced even when the corner is collapsed, so handlers run whenever
            // the corner header is refreshed.
            this.topLeftCornerHeader.Visibility = this.showRowNo ? Visibility.Visible : Visibility.Collapsed;
            var args = new DataGridLeftCornerHeaderRenderingEventArgs(this.RowNoColumnCaption);
            args.Content = this.RowNoColumnCaption;
            // The handler is copied to a local before the null check, and whatever Content it
            // leaves in args is what gets displayed.
            EventHandler<DataGridLeftCornerHeaderRenderingEventArgs> handler = this.LeftCornerHeaderRendering;
            if (handler != null)
            {
                handler(this, args);
            }
            this.topLeftCornerHeader.Content = args.Content;
        }

        /// <summary>
        /// 行号列的表头显示之前，可以替换其内容。
        /// </summary>
        public event EventHandler<DataGridLeftCornerHeaderRenderingEventArgs> LeftCornerHeaderRendering;

        /// <summary>
        /// Pairs a visible column with its left edge in cell-area coordinates.
        /// </summary>
        private struct ColumnPosition
        {
            public Column Column;
            public double Left;
        }

        /// <summary>
        /// 可见列在单元格区中的左边位置（冻结列不随水平滚动）。
        /// </summary>
        private IList<ColumnPosition> GetColumnPositions()
        {
            // Frozen columns are placed from frozenLeft, which ignores scrolling; scrollingLeft
            // starts at -horizontalOffset and grows by every column's width, frozen ones included.
            // For example, with widths 50 (frozen), 100 and 80 and an offset of 30, the lefts are
            // 0, 20 and 120, so the second column slides partly under the frozen one.
            List<ColumnPosition> result = new List<ColumnPosition>();
            double frozenLeft = 0;
            double scrollingLeft = -this.horizontalOffset;
            foreach (Column column in this.columnsInternal.GetVisibleColumns())
            {
                ColumnPosition position = new ColumnPosition();
                position.Column = column;
                if (column.IsFrozen)
                {
                    position.Left = frozenLeft;
                    frozenLeft += column.ActualWidth;
                }
                else
                {
                    position.Left = scrollingLeft;
                }
                scrollingLeft += column.ActualWidth;
                result.Add(position);
            }
            return result;
        }

        /// <summary>
        /// 单元格区相对于表格的左边位置（行号列之后）。
        /// </summary>
        private double GetCellsLeft()
        {
            if (this.rowsPresenter == null)
            {
                return 0;
            }
            // The presenter's origin relative to the grid, plus the row header width when row
            // numbers are shown.
            return this.rowsPresenter.TranslatePoint(new Point(0, 0), this).X + (this.showRowNo ? this.rowHeaderWidth : 0);
        }

        private void LayoutHeadersAndFooters()
        {
            if (this.headersDirty)
            {
                return;
            }
            // Header levels are counted again on each layout, so a change in band depth changes
            // the canvas height.
            int levels = this.MaxHeaderLevel;
            // Header and footer positions are shifted right past the row-number corner when it is
            // shown.
            double headerLeft = this.showRowNo ? this.rowHeaderWidth : 0;
            if (this.columnHeadersPresenter != null)
            {
                this.columnHeadersPresenter.Height = levels * ColumnHeaderHeight;
            }
            if (this.topLeftCornerHeader != null && this.showRowNo && this.rowHeaderWidth > 0)
            {
                this.topLeftCornerHeader.Width = this.rowHeaderWidth;
            }
            // Column lefts are indexed once so that each header and footer looks up its position
            // instead of walking the list again.
            Dictionary<Column, double> lefts = new Dictionary<Column, double>();
            foreach (ColumnPosition position in this.GetColumnPositions())
            {
                lefts[position.Column] = position.Left;
            }
            foreach (KeyValuePair<Column, DataGridColumnHeader> pair in this.headers)
            {
                Column column = pair.Key;
                DataGridColumnHeader header = pair.Value;
                double left;
                double width;
                // Level 1 starts at the top, and each deeper level sits one header height lower.
                double top = (column.HeaderLevel - 1) * ColumnHeaderHeight;
                double height;
                if (column.IsBand)
                {
                    // A band is placed over its first visible column and spans BandWidth at one
                    // level's height; it is hidden when the band is invisible or has no visible
                    // column with a position.
                    Column first = DataGridBand.GetBandFirstVisbileColumn(column);
                    bool visible = column.BandVisible && first != null && lefts.ContainsKey(first);
                    header.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                    if (!visible) continue;
                    left = lefts[first];
                    width = column.BandWidth;
                    height = ColumnHeaderHeight;
                }
                else
                {
                    bool visible = lefts.ContainsKey(column);
                    header.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                    if (!visible) continue;
                    left = lefts[column];
                    width = column.ActualWidth;
                    // A leaf header stretches from its own level to the bottom; with 3 levels, a
                    // level-2 leaf has top 24 and height 48.
                    height = (levels - column.HeaderLevel + 1) * ColumnHeaderHeight;
                    header.UpdateSeparatorVisibility(this.columnsInternal.LastVisibleColumn, this.columnsInternal.LastVisibleFrozenColumn);
                }
                Canvas.SetLeft(header, headerLeft + left);
                Canvas.SetTop(header, top);
                // Frozen headers are drawn above the others, so scrolled headers pass beneath
                // them.
                Canvas.SetZIndex(header, column.IsFrozen ? 1 : 0);
                header.Width = width;
                header.Height = height;
            }
            if (this.columnFootersPresenter != null)
            {
                this.columnFootersPresenter.Height = ColumnFooterHeight;
                foreach (KeyValuePair<Column, DataGridColumnFooter> pair in this.footers)
                {
                    double left;
                    // A footer whose column has no position, for example because it is no longer
                    // visible, is collapsed.
                    bool visible = lefts.TryGetValue(pair.Key, out left);
                    pair.Value.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                    if (!visible) continue;
                    Canvas.SetLeft(pair.Value, headerLeft + left);
                    Canvas.SetZIndex(pair.Value, pair.Key.IsFrozen ? 1 : 0);
                    pair.Value.Width = pair.Key.ActualWidth;
                    pair.Value.Height = ColumnFooterHeight;
                }
            }
        }

        #endregion

        #region 布局（供 DataGridRowsPresenter 和 DataGridCellsPresenter 使用）

        internal DataGridDisplayData DisplayData
        {
            get { return this.displayData; }
        }

        /// <summary>
        /// 水平滚动的距离。
        /// </summary>
        public double HorizontalOffset
        {
            get { return this.horizontalOffset; }
            set
            {
                // Clamped to the scrollable range: with 800 pixels of columns and a 500-pixel
                // viewport the max is 300, so 400 becomes 300 and -10 becomes 0.
                double max = Math.Max(0, this.columnsInternal.VisibleEdgedColumnsWidth - this.CellsViewportWidth);
                value = Math.Max(0, Math.Min(value, max));
                // Only a real change syncs the scroll bar, moves the headers and reloads the rows,
                // so the scroll bar's own Scroll event setting the same value does no extra work.
                if (this.horizontalOffset != value)
                {
                    this.horizontalOffset = value;
                    if (this.horizontalScrollBar != null)
                    {
                        this.horizontalScrollBar.Value = value;
                    }
                    this.LayoutHeadersAndFooters();
                    this.InvalidateRows();
                }
            }
        }

        /// <summary>
        /// 行按 -HorizontalOffset 排列，冻结列在行内向右移回同样的距离，所以固定在左侧。
        /// </summary>
        internal double FrozenHorizontalOffset
        {
            get { return -this.horizontalOffset; }
        }

        /// <summary>
        /// 按整行滚动，第一行总是完整显示。
        /// </summary>
        internal double NegVerticalOffset
        {
            get { return 0; }
        }

        internal double HorizontalAdjustment
        {
            get { return 0; }
        }

        /// <summary>
        /// 单元格区在行坐标中的右边界（可见宽度加上水平滚动距离）。
        /// </summary>
        internal double CellsWidth
        {
            // Example: a 500-pixel viewport scrolled by 100 gives a right edge of 600 in row
            // coordinates.
            get { return this.CellsViewportWidth + this.horizontalOffset; }
        }

        private double CellsViewportWidth
        {
            get
            {
                // Uses the size last given to the rows presenter, falling back to the grid's
                // ActualWidth before any measure.
                double width = this.RowsPresenterAvailableSize.HasValue ? this.RowsPresenterAvailableSize.Value.Width : this.ActualWidth;
                // An unconstrained width is treated as exactly the column width, which leaves
                // nothing to scroll horizontally.
                if (double.IsInfinity(width) || double.IsNaN(width))
                {
                    width = this.columnsInternal.VisibleEdgedColumnsWidth;
                }
                return Math.Max(0, width - (this.showRowNo ? this.rowHeaderWidth : 0));
            }
        }

        internal Size? RowsPresenterAvailableSize { get; set; }

        internal double RowHeadersDesiredWidth
        {
            get { return this.rowHeaderWidth; }
            set
            {
                // Only a real change makes each displayed row update its header and moves the
                // headers and footers.
                if (this.rowHeaderWidth != value)
                {
                    this.rowHeaderWidth = value;
                    foreach (DataGridRow row in this.displayData.Rows)
                    {
                        row.EnsureHeader();
                    }
                    this.LayoutHeadersAndFooters();
                }
            }
        }

        internal double RowHeaderWidth
        {
            get { return this.rowHeaderWidth; }
        }

        /// <summary>
        /// 行测量后剩余的高度，为负时最后一行只显示了一部分。
        /// </summary>
        internal double AvailableSlotElementRoom { get; set; }

        /// <summary>
        /// 最后一列右侧剩余的宽度由填充列占据。
        /// </summary>
        internal void OnFillerColumnWidthNeeded(double finalWidth)
        {
            // 行按 -HorizontalOffset 排列，行宽为列宽加填充宽度，所以填充到可见区的右边界
            this.columnsInternal.FillerColumn.FillerWidth = Math.Max(0, finalWidth - this.columnsInternal.VisibleEdgedColumnsWidth + this.horizontalOffset);
            // 自动宽度的列在测量单元格时可能变宽，表头和合计栏随之重新排列
            this.LayoutHeadersAndFooters();
        }

        /// <summary>
        /// 测量行之前：按可用高度生成显示区中的行。
        /// </summary>
        internal void OnRowsMeasure()
        {
            // Nothing is generated until the presenter exists and has passed in its available
            // size.
            if (this.rowsPresenter == null || !this.RowsPresenterAvailableSize.HasValue)
            {
                return;
            }
            double available = this.RowsPresenterAvailableSize.Value.Height;
            double height = double.IsNaN(this.rowHeight) ? DefaultRowHeight : this.rowHeight;
            int slotCount = this.SlotCount;
            // Full rows use floor and shown rows use ceiling, so the last row may be partly
            // visible: 100 pixels at 22 each give 4 full rows and 5 shown. Both are at least 1,
            // and an infinite height shows every slot.
            int fullRows = double.IsInfinity(available) ? slotCount : Math.Max(1, (int)Math.Floor(available / height));
            int shownRows = double.IsInfinity(available) ? slotCount : Math.Max(1, (int)Math.Ceiling(available / height));
            // Keeps the first slot low enough that the last page is full: with 20 slots and 4 full
            // rows the first slot is at most 16. With fewer slots than full rows the negative
            // bound becomes 0.
            int first = Math.Max(0, Math.Min(this.displayData.FirstScrollingSlot, slotCount - fullRows));
            this.displayData.FirstScrollingSlot = first;
            // Example: first slot 16 of 20 gives min(5, 4) = 4 rows.
            int count = Math.Max(0, Math.Min(shownRows, slotCount - first));

            IList<DataGridRow> rows = this.displayData.Rows;
            // Surplus rows are removed from the end, so the rows that remain keep their order.
            while (rows.Count > count)
            {
                DataGridRow removed = this.displayData.RemoveLastRow();
                this.rowsPresenter.Children.Remove(removed);
            }
            for (int i = 0; i < count; i++)
            {
                DataGridRow row;
                if (i < rows.Count)
                {
                    row = rows[i];
                }
                else
                {
                    // A recycled row is reused before a new one is created.
                    row = this.displayData.PopRecycledRow() ?? this.CreateRow();
                    this.displayData.AddRow(row);
                    this.rowsPresenter.Children.Add(row);
                }
                // A row is reloaded only when it now shows a different slot or when everything is
                // dirty, so plain re-measures keep loaded rows.
                if (row.Index != first + i || this.rowsDirty)
                {
                    this.LoadRow(row, first + i);
                }
            }
            // Cleared only after every displayed row has been visited, so one dirty pass reloads
            // all of them.
            this.rowsDirty = false;

            if (this.verticalScrollBar != null)
            {
                this.verticalScrollBar.Minimum = 0;
                // The scroll value is a slot index: Maximum is the last allowed first slot, and a
                // page step keeps one row of overlap, with a minimum of 1.
                this.verticalScrollBar.Maximum = Math.Max(0, slotCount - fullRows);
                this.verticalScrollBar.ViewportSize = fullRows;
                this.verticalScrollBar.LargeChange = Math.Max(1, fullRows - 1);
                this.verticalScrollBar.Value = first;
                // The vertical scroll bar appears only when there are more slots than fully
                // visible rows.
                this.verticalScrollBar.Visibility = slotCount > fullRows ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this.horizontalScrollBar != null)
            {
                double viewport = this.CellsViewportWidth;
                double total = this.columnsInternal.VisibleEdgedColumnsWidth;
                this.horizontalScrollBar.Minimum = 0;
                this.horizontalScrollBar.Maximum = Math.Max(0, total - viewport);
                this.horizontalScrollBar.ViewportSize = viewport;
                // A page step is one viewport width, but never less than 20 pixels.
                this.horizontalScrollBar.LargeChange = Math.Max(20, viewport);
                this.horizontalScrollBar.Visibility = total > viewport ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Forces OnRowsMeasure to reload every displayed row even when its slot is unchanged;
        /// InvalidateRows sets it.
        /// </summary>
        private bool rowsDirty;

        /// <summary>
        /// 行需要重新载入（数据或列改变）。
        /// </summary>
        internal void InvalidateRows()
        {
            // The flag is set even without a presenter, so the first measure after the template is
            // applied reloads everything.
            this.rowsDirty = true;
            if (this.rowsPresenter != null)
            {
                this.rowsPresenter.InvalidateMeasure();
                this.rowsPresenter.InvalidateArrange();
            }
        }

        private DataGridRow CreateRow()
        {
            DataGridRow row = new DataGridRow();
            row.OwningGrid = this;
            row.BuildCells();
            return row;
        }

        /// <summary>
        /// 显示区第一行的行号。
        /// </summary>
        private int FirstDisplayedSlot
        {
            get { return this.displayData.FirstScrollingSlot; }
            set
            {
                // Clamped to the last slot here; OnRowsMeasure clamps it further, so with 20 slots
                // and 4 full rows, setting 25 gives 19 and then 16.
                int max = Math.Max(0, this.SlotCount - 1);
                value = Math.Max(0, Math.Min(value, max));
                // Only a change invalidates the rows.
                if (this.displayData.FirstScrollingSlot != value)
                {
                    this.displayData.FirstScrollingSlot = value;
                    this.InvalidateRows();
                }
            }
        }

        internal bool IsSlotVisible(int slot)
        {
            return this.displayData.GetDisplayedElement(slot) != null;
        }

        /// <summary>
        /// 把行滚动到显示区中。
        /// </summary>
        private void ScrollIntoView(int slot)
        {
            if (slot < 0) return;
            int first = this.displayData.FirstScrollingSlot;
            // A partly shown last row does not count as visible, but at least one row does.
            int count = Math.Max(1, this.displayData.NumDisplayedScrollingElements - (this.AvailableSlotElementRoom < 0 ? 1 : 0));
            if (slot < first)
            {
                this.FirstDisplayedSlot = slot;
            }
            else if (slot >= first + count)
            {
                // Example: first slot 10 with 5 visible rows and target 16 makes 12 the first
                // slot, so 16 becomes the last full row.
                this.FirstDisplayedSlot = slot - count + 1;
            }
        }

        /// <summary>
        /// 把列滚动到显示区中。
        /// </summary>
        private void ScrollIntoView(Column column)
        {
            // Frozen columns never scroll, so they need no adjustment.
            if (column == null || column.IsFrozen) return;
            foreach (ColumnPosition position in this.GetColumnPositions())
            {
                if (position.Column != column) continue;
                double frozenWidth = this.columnsInternal.VisibleFrozenColumnsWidth;
                double viewport = this.CellsViewportWidth;
                // A column whose left edge is under the frozen area is scrolled back by the
                // overlap: frozen width 50 and left 20 reduce the offset by 30.
                if (position.Left < frozenWidth)
                {
                    this.HorizontalOffset -= frozenWidth - position.Left;
                }
                else if (position.Left + column.ActualWidth > viewport)
                {
                    this.HorizontalOffset += position.Left + column.ActualWidth - viewport;
                }
                break;
            }
        }

        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // The scroll bar works in slots, so its value is rounded to a slot index.
            this.FirstDisplayedSlot = (int)Math.Round(e.NewValue);
        }

        private void HorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            this.HorizontalOffset = e.NewValue;
        }

        private void RowsPresenter_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive delta moves three rows toward the top and a negative delta three rows
            // toward the bottom, whatever the delta's size; the event is marked handled so it goes
            // no further.
            this.FirstDisplayedSlot -= e.Delta > 0 ? 3 : -3;
            e.Handled = true;
        }

        #endregion

        #region 外观属性

        /// <summary>
        /// 行高；NaN 为按内容自动确定。
        /// </summary>
        public double RowHeight
        {
            get { return this.rowHeight; }
            set
            {
                // Any change, including back to NaN, reloads every displayed row.
                this.rowHeight = value;
                this.InvalidateRows();
            }
        }

        internal DataGridGridLinesVisibility GridLinesVisibility
        {
            get { return this.gridLinesVisibility; }
            set
            {
                this.gridLinesVisibility = value;
                this.InvalidateRows();
            }
        }

        /// <summary>
        /// 文本列默认是否自动换行。
        /// </summary>
        public bool WordWrap
        {
            get { return this.wordWrap; }
            set { this.wordWrap = value; }
        }

        /// <summary>
        /// 是否显示行号。
        /// </summary>
        public bool ShowRowNo
        {
            get { return this.showRowNo; }
            set
            {
                // The corner header's visibility follows the flag, and the rows are reloaded
                // because the cell area's left edge moves.
                this.showRowNo = value;
                this.RefreshTopLeftCornerHeader();
                this.InvalidateRows();
            }
        }

        /// <summary>
        /// 行号列的表头。
        /// </summary>
        public string RowNoColumnCaption { get; set; }

        /// <summary>
        /// 是否显示合计栏。
        /// </summary>
        public bool ShowFooter
        {
            get { return this.showFooter; }
            set
            {
                this.showFooter = value;
                this.UpdateFooterVisibility();
            }
        }

        /// <summary>
        /// 合计栏中行号列的文本。
        /// </summary>
        public string SummaryText { get; set; }

        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set
            {
                // Only a change has any effect; turning read-only on ends any edit in progress
                // before the flag changes.
                if (this.isReadOnly != value)
                {
                    if (value) this.EndEdit();
                    this.isReadOnly = value;
                    this.InvalidateRows();
                }
            }
        }

        #endregion

        #region 列状态与过滤

        /// <summary>
        /// 列的格式改变之后，只刷新该列的合计栏，不重新载入单元格。
        /// </summary>
        internal void RefreshColumnState(Column column)
        {
            // Only the column's footer content is refreshed here; the cells are not reloaded.
            this.RefreshColumnFooter(column);
        }

        /// <summary>
        /// 打开过滤窗体，按用户设定的条件过滤。
        /// </summary>
        public void Filter()
        {
            // The filter window receives this grid and is shown modally.
            new UI.GridFilter(this).ShowModal();
        }

        #endregion
    }
}
