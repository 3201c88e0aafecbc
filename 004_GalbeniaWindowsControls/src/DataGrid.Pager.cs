/*
 * Connects the grid to a data pager and keeps the state that goes with it: the pager data source,
 * sorting, filtering, column totals, report flags and per-user column settings. The pager data
 * source is either a server context name or client data. Assigning PagerDataSource, directly or
 * from SetServerContextValue when the server answers, runs EnsurePager. EnsurePager pushes page
 * size, show-all, the summary flag and the data into the Pager part and makes this grid its
 * Target. Once the pager's Target is this grid, FindPager returns it, and sorting and filtering go
 * to it as new queries; otherwise sorting runs on the client over the loaded rows. Totals either
 * arrive from the pager through SummaryItems or are summed on the client row by row, and user
 * settings live in one hash of named sections that ApplyColumnsConfig applies and
 * NotifyConfigChanged writes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Data;
using Galbenia.Web.Script.Proxy;

namespace Galbenia.Windows.Controls
{
    public partial class DataGrid
    {
        #region 分页器

        /// <summary>
        /// The Pager template part; EnsurePager, PagerClientId and the page-size and show-all
        /// accessors leave it alone while it is null.
        /// </summary>
        private DataPager pager;
        private object pagerDataSource;
        /// <summary>
        /// Page size used while no pager is connected, and the fallback when the user configuration
        /// holds no positive PageSize.
        /// </summary>
        private int pagerPageSize = ClientSettings.GridDefaultPagerPageSize;

        /// <summary>
        /// 分页的数据源：标记中是 ${服务器上下文的名称}，取回后为 <see cref="ServerPagerInfo"/>，
        /// 也可以是客户端的 IList。
        /// </summary>
        public object PagerDataSource
        {
            get { return this.pagerDataSource; }
            set
            {
                // A null or string value is only stored, because EnsurePager returns early for
                // those; the pager is fed once real data or a ServerPagerInfo is assigned.
                this.pagerDataSource = value;
                this.EnsurePager();
            }
        }

        /// <summary>
        /// 有分页数据源（不是服务器上下文名称）时把它交给分页器。
        /// </summary>
        private void EnsurePager()
        {
            object value = this.pagerDataSource;
            // A string is still an unresolved server context name and null means no pager, so
            // neither reaches the pager.
            if (value == null || value is string)
            {
                return;
            }
            DataPager target = this.Pager;
            if (target == null)
            {
                return;
            }
            // Setting Target to this grid is what FindPager, PagerPageSize and PagerShowAll check
            // before they read from or write to the pager.
            target.Target = this;
            // A saved configuration value wins over the field: with PageSize 50 in the config and
            // 20 here, the pager gets 50; with no positive saved value, it gets 20. A field of
            // zero or less leaves the pager's own size untouched.
            if (this.pagerPageSize > 0)
            {
                target.SetPageSizeInternal(this.GetConfigPageSize());
            }
            target.ShowAll = this.pagerShowAll;
            // 服务器分页时，有合计列才向服务器取合计
            target.HasSummary = value is ServerPagerInfo && this.columnsInternal.ItemsInternal.Exists(c => c.SummaryKind == ColumnSummaryKind.Sum);
            target.Visibility = Visibility.Visible;
            // The data source is assigned last, after size, show-all, summary flag and visibility
            // have been set.
            target.DataSource = value;
        }

        /// <summary>
        /// Returns a positive PageSize from the user configuration, else pagerPageSize; a missing
        /// key or a saved value of zero or less falls back to the field.
        /// </summary>
        private int GetConfigPageSize()
        {
            IHashObject config = this.configData;
            if (config != null && config.ContainsKey("PageSize"))
            {
                int size = config.GetValue<int>("PageSize");
                if (size > 0) return size;
            }
            return this.pagerPageSize;
        }

        /// <summary>
        /// 表格的分页器（模板中的 Pager 部件）。
        /// </summary>
        public DataPager Pager
        {
            get { return this.pager; }
        }

        /// <summary>
        /// 已连接数据的分页器；没有时返回 null。
        /// </summary>
        public DataPager FindPager()
        {
            // The pager counts as connected only when its Target is this grid, so a Pager part
            // that EnsurePager never fed gives null here.
            return this.pager != null && this.pager.Target == this ? this.pager : null;
        }

        /// <summary>
        /// 是否通过分页器显示数据。
        /// </summary>
        public bool HasPager
        {
            // Also true while the source is still a context name string, before the server data
            // has arrived.
            get { return this.pagerDataSource != null; }
        }

        /// <summary>
        /// 服务器上分页器的标识。
        /// </summary>
        public string PagerClientId
        {
            get { return this.pager != null ? this.pager.ID : null; }
        }

        /// <summary>
        /// 每页的行数。
        /// </summary>
        public int PagerPageSize
        {
            // Reads from the pager while it is connected, so a size changed inside the pager shows
            // here; otherwise returns the stored value.
            get { return this.pager != null && this.pager.Target == this ? this.pager.PageSize : this.pagerPageSize; }
            set
            {
                // The value is always stored, so it still applies when EnsurePager connects the
                // pager later.
                this.pagerPageSize = value;
                if (this.pager != null && this.pager.Target == this)
                {
                    this.pager.PageSize = value;
                }
            }
        }

        /// <summary>
        /// 分页器显示全部数据（不分页）。
        /// </summary>
        public bool PagerShowAll
        {
            get { return this.pager != null && this.pager.Target == this ? this.pager.ShowAll : this.pagerShowAll; }
            set
            {
                this.pagerShowAll = value;
                if (this.pager != null && this.pager.Target == this)
                {
                    this.pager.ShowAll = value;
                }
            }
        }
        /// <summary>
        /// Kept for the time before a pager is connected; EnsurePager copies it to the pager.
        /// </summary>
        private bool pagerShowAll;

        public bool PagerShowRefreshButton { get; set; }

        /// <summary>
        /// 分页器显示“合计”按钮，合计在单击时才载入。
        /// </summary>
        public bool PagerShowSummaryButton { get; set; }

        public bool ShowGotoPagePanel { get; set; }

        /// <summary>
        /// 跟随该表格宽度的分页器。
        /// </summary>
        internal DataPager FollowPager { get; set; }

        /// <summary>
        /// 是否保存用户设置的每页行数；null 时按客户端设置。
        /// </summary>
        public bool? SaveGridPagerPageSizeConfig { get; set; }

        /// <summary>
        /// 分页器正在翻到上一页（翻页后选中最后一行）。
        /// </summary>
        internal bool isPriorPage;

        /// <summary>
        /// 刷新时是否清除过滤条件。
        /// </summary>
        public bool AllowRefreshResetFilter { get; set; }

        public event EventHandler<CancelEventArgs> PagerPageIndexChanging;

        /// <summary>
        /// The cell being edited is committed before handlers run, so the edit is not lost on the
        /// page change; a handler may set Cancel on e.
        /// </summary>
        internal void RaisePagerPageIndexChanging(CancelEventArgs e)
        {
            this.EndEdit();
            EventHandler<CancelEventArgs> handler = this.PagerPageIndexChanging;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Internal entry points like this one let the pager reach the protected virtual hooks that
        /// subclasses override.
        /// </summary>
        internal void DoPagerRefreshButtonClickInternal(DataPager pager)
        {
            this.DoPagerRefreshButtonClick(pager);
        }

        /// <summary>
        /// 单击分页器的刷新按钮：刷新当前页。
        /// </summary>
        protected internal virtual void DoPagerRefreshButtonClick(DataPager pager)
        {
            pager.RefreshPage();
        }

        internal bool GetPagerCanRefreshPageInternal()
        {
            return this.DoGetPagerCanRefreshPage();
        }

        /// <summary>
        /// By default the current page may always be refreshed.
        /// </summary>
        protected internal virtual bool DoGetPagerCanRefreshPage()
        {
            return true;
        }

        internal void DoPagerBeforeQueryInternal()
        {
            this.DoPagerBeforeQuery();
        }

        /// <summary>
        /// 分页器按新的查询条件查询之前。
        /// </summary>
        protected internal virtual void DoPagerBeforeQuery()
        {
        }

        /// <summary>
        /// 分页器刷新之前：提交正在编辑的单元格。
        /// </summary>
        internal void DoPagerBeforeRefreshInternal()
        {
            this.EndEdit();
        }

        /// <summary>
        /// 所在窗体刷新之前。
        /// </summary>
        protected internal virtual void DoFormBeforeRefresh()
        {
            this.EndEdit();
        }

        /// <summary>
        /// 状态刷新（如分组）之后是否重新载入合计。
        /// </summary>
        internal bool LoadSummaryAfterRefreshState()
        {
            // Totals are reloaded only when the footer that shows them is visible.
            return this.ShowFooter;
        }

        #endregion

        #region 服务器上下文

        /// <summary>
        /// Returns null when the pager data source is not a server context reference, so nothing is
        /// requested; otherwise it returns the context name plus the client information from
        /// DoRequireClientInfo.
        /// </summary>
        _RequiredServerContextInfo IServerContextConsumer.GetRequiredServerContextInfo()
        {
            // 标记写的是 ${名称}，如 Chart.DataSource 那样取出名称
            string name = null;
            if (!UIUtils.GetServerContext(this.pagerDataSource, ref name))
            {
                return null;
            }
            _RequiredServerContextInfo info = new _RequiredServerContextInfo();
            info.Name = name;
            info.Param = this.DoRequireClientInfo();
            return info;
        }

        void IServerContextConsumer.SetServerContextValue(object value)
        {
            this.SetServerContextValue(value);
        }

        /// <summary>
        /// 服务器返回的分页数据：IHashObject 转换为 <see cref="ServerPagerInfo"/>，其中的 serverInfo
        /// 交给 <see cref="DoGotServerInfo"/>，config 是保存过的用户配置；数组由子类读取（XWGrid 的层信息）。
        /// </summary>
        protected virtual void SetServerContextValue(object value)
        {
            // Values that are not a hash are ignored, and the pager data source stays as it was.
            IHashObject hash = value as IHashObject;
            if (hash != null)
            {
                // The saved configuration must be in place before PagerDataSource is assigned
                // below, because that assignment runs EnsurePager, which reads PageSize from the
                // configuration.
                if (this.UseConfigData && hash.ContainsKey("config"))
                {
                    this.ConfigData = hash.GetValue<IHashObject>("config");
                }
                // Subclasses receive the server info before the pager data is built from the rest
                // of the hash.
                this.DoGotServerInfo(hash.GetValue<IHashObject>("serverInfo"));
                ServerPagerInfo info = new ServerPagerInfo();
                info.PagerId = hash.GetValue<string>("pagerId");
                info.DelayQuery = hash.GetValue<bool>("delayQuery");
                info.ItemCount = hash.GetValue<int>("itemCount");
                // The first page's raw data is converted with this grid passed in.
                info.FirstPageData = DataPager.ConvertPageData(hash.GetValue<object>("firstPageData"), this);
                info.ColumnExpands = hash.GetValue<IList>("columnExpands");
                info.CellMergeItems = hash.GetValue<IList>("cellMergeItems");
                info.QueryParams = hash.GetValue<IHashObject>("queryParams");
                info.IsMemoryPager = hash.GetValue<bool>("isMemoryPager");
                info.Settings = hash.GetValue<IHashObject>("settings");
                info.QueryState = hash.GetValue<object>("queryState");
                info.PageIndex = hash.GetValue<int>("pageIndex");
                info.SelectRowIndex = hash.GetValue<int>("selectRowIndex");
                // Replaces the context name with the built info; through EnsurePager this connects
                // the pager and enables HasSummary when a Sum column exists.
                this.PagerDataSource = info;
            }
        }

        /// <summary>
        /// 向服务器取分页数据时附带的客户端信息。
        /// </summary>
        protected virtual IHashObject DoRequireClientInfo()
        {
            return null;
        }

        /// <summary>
        /// 服务器随分页数据返回的信息。
        /// </summary>
        protected virtual void DoGotServerInfo(IHashObject serverInfo)
        {
        }

        #endregion

        #region 排序

        /// <summary>
        /// 是否允许单击表头排序。
        /// </summary>
        public bool AllowSort { get; set; }

        /// <summary>
        /// 是否允许用户改变列宽（列的 <see cref="Column.AllowResize"/> 也须允许）。
        /// </summary>
        public bool AllowResize { get; set; }

        /// <summary>
        /// 有分页器时也在客户端排序当前页。
        /// </summary>
        public bool IsClientSort { get; set; }

        /// <summary>
        /// 最近一次服务器排序的排序项。
        /// </summary>
        internal IList LastOrders
        {
            get
            {
                if (this.lastOrders == null)
                {
                    this.lastOrders = new System.Collections.ArrayList();
                }
                return this.lastOrders;
            }
        }
        private IList lastOrders;

        /// <summary>
        /// A header click on a row delete column adds or removes rows instead of sorting.
        /// </summary>
        internal void OnColumnHeaderClick(Column column)
        {
            RowDeleteColumn deleteColumn = column as RowDeleteColumn;
            if (deleteColumn != null)
            {
                // A read-only grid ignores these header clicks.
                if (this.IsReadOnly) return;
                if (deleteColumn.Caption == "+")
                {
                    // A caption of + appends one row with null data.
                    this.AppendRowData(null);
                }
                else if (deleteColumn.Caption == "X")
                {
                    // Rows are deleted from the last one down, so the indexes of rows not yet
                    // deleted stay valid; a caption other than + or X does nothing.
                    for (int i = this.RecordCount - 1; i >= 0; i--)
                    {
                        this.DeleteRow(i);
                    }
                }
                return;
            }
            // Sorting needs both grid and column to allow it, a column that is not a command
            // column, and a data field to sort by.
            if (!this.AllowSort || !column.AllowSort || column is ICommandColumn || string.IsNullOrEmpty(column.DataField))
            {
                return;
            }
            // Any pending edit is committed before rows are reordered.
            this.EndEdit();
            // This toggles the direction. An unsorted column or one sorted descending becomes
            // ascending, and one sorted ascending becomes descending.
            bool ascending = !column.IsSorted || !column.IsSortAscending;
            // Only the clicked column stays marked as sorted; every other column loses its mark.
            foreach (Column c in this.columnsInternal)
            {
                c.IsSorted = false;
            }
            column.IsSorted = true;
            column.IsSortAscending = ascending;
            // The hook runs after the flags are set, so an override already sees the new
            // direction.
            this.DoBeforeProcessSort(column);
            this.DoProcessSort(column);
            this.RefreshSortIcons();
        }

        /// <summary>
        /// 排序之前。
        /// </summary>
        protected virtual void DoBeforeProcessSort(Column clickColumn)
        {
        }

        /// <summary>
        /// 排序：没有分页器或客户端排序时在当前页排序，否则由分页器按排序项重新查询。
        /// </summary>
        protected virtual void DoProcessSort(Column clickColumn)
        {
            DataPager pager = this.FindPager();
            if (pager == null || this.IsClientSort)
            {
                this.ProcessColumnSort(clickColumn);
                this.DoAfterProcessSort(clickColumn);
            }
            else
            {
                // One order entry is built per sorted column; after a header click that is just
                // the clicked one, e.g. dataField Amount with ascending false. The same entries
                // are kept in LastOrders, and the pager queries again in that order.
                this.LastOrders.Clear();
                IList orders = new System.Collections.ArrayList();
                foreach (Column c in this.columnsInternal)
                {
                    if (c.IsSorted)
                    {
                        IHashObject order = new HashObject();
                        order["dataField"] = c.DataField;
                        order["ascending"] = c.IsSortAscending;
                        orders.Add(order);
                        this.LastOrders.Add(order);
                    }
                }
                pager.RefreshSort(orders);
            }
        }

        /// <summary>
        /// 在客户端按列排序当前页的数据。
        /// </summary>
        internal void ProcessColumnSort(Column column)
        {
            this.EndEdit();
            // The loaded records are sorted, then merge info is rebuilt and rows are redrawn,
            // because row positions have changed.
            this.dataController.SortBy(column, column.IsSortAscending);
            this.BuildColumnsMergeInfo();
            this.InvalidateRows();
        }

        /// <summary>
        /// 客户端排序之后。
        /// </summary>
        internal void DoAfterProcessSort(Column clickColumn)
        {
            this.RefreshSortIcons();
            // A client sort counts as a data modification.
            this.DoAfterDataModified();
        }

        /// <summary>
        /// 清除所有列的排序标记。
        /// </summary>
        internal void ClearSortFlag()
        {
            foreach (Column column in this.columnsInternal)
            {
                column.IsSorted = false;
            }
            this.RefreshSortIcons();
        }

        private void RefreshSortIcons()
        {
            // Each header updates its sort icon after the column flags have changed.
            foreach (Primitives.DataGridColumnHeader header in this.headers.Values)
            {
                header.UpdateSortIcon();
            }
        }

        #endregion

        #region 过滤

        /// <summary>
        /// 最近一次的过滤条件。
        /// </summary>
        internal FilterCollection LastFilters
        {
            get
            {
                if (this.lastFilters == null)
                {
                    // Created on first read, so this property never returns null.
                    this.lastFilters = new FilterCollection();
                }
                return this.lastFilters;
            }
        }
        private FilterCollection lastFilters;

        /// <summary>
        /// 是否有过滤条件。
        /// </summary>
        internal virtual bool HasGridFilter()
        {
            // Unlike LastFilters, this does not create the collection; no collection or an empty
            // one means no filter.
            return this.lastFilters != null && this.lastFilters.Count > 0;
        }

        /// <summary>
        /// 过滤条件改变（参数含 items）之后。
        /// </summary>
        public event EventHandler<GridFilterEverntArgs> FilterChanged;

        /// <summary>
        /// 引发 <see cref="FilterChanged"/>，有分页器时按条件重新查询。
        /// </summary>
        internal void RaiseGridFilter(IHashObject args)
        {
            // Handlers see the change first; then a connected pager reruns its query with the same
            // arguments.
            EventHandler<GridFilterEverntArgs> handler = this.FilterChanged;
            if (handler != null)
            {
                handler(this, new GridFilterEverntArgs(args));
            }
            DataPager pager = this.FindPager();
            if (pager != null)
            {
                pager.RefreshFilter(args);
            }
        }

        #endregion

        #region 合计

        /// <summary>
        /// 分页器返回的服务器合计（字段名到合计值）。
        /// </summary>
        internal IHashObject SummaryItems
        {
            get { return this.summaryItems; }
            set
            {
                // Each column whose data field is a key in the hash gets that total; a null total
                // shows as 0, and other values are converted with the invariant culture. Columns
                // without an entry keep their previous footer.
                this.summaryItems = value;
                if (value != null)
                {
                    foreach (Column column in this.columnsInternal)
                    {
                        if (string.IsNullOrEmpty(column.DataField) || !value.ContainsKey(column.DataField)) continue;
                        object summary = value[column.DataField];
                        this.SetColumnSummary(column, summary == null ? 0m : Convert.ToDecimal(summary, CultureInfo.InvariantCulture));
                    }
                }
                // SummaryLoaded is raised on every assignment, including null.
                EventHandler handler = this.SummaryLoaded;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
        private IHashObject summaryItems;

        public event EventHandler SummaryLoaded;

        public event EventHandler<DataGridSummaryEventArgs> SummaryChanged;

        /// <summary>
        /// 清除合计栏中的合计。
        /// </summary>
        internal void ClearSummaries()
        {
            // Only Sum columns are reset, to value 0 with no text and no footer; other columns
            // keep theirs.
            foreach (Column column in this.columnsInternal)
            {
                if (column.SummaryKind == ColumnSummaryKind.Sum)
                {
                    column.SummaryValue = 0;
                    column.SummaryText = null;
                    column.Footer = null;
                }
            }
        }

        private void CalcClientSummaries()
        {
            foreach (Column column in this.columnsInternal)
            {
                // Only columns marked IsClientSum are recalculated; other columns keep their
                // current totals.
                if (column.IsClientSum) this.CalcColumnSummary(column);
            }
        }

        /// <summary>
        /// 在客户端计算一列的合计（<see cref="CellBeginSum"/> 可以跳过行，<see cref="CellSumValue"/> 可以改变值）。
        /// </summary>
        internal void CalcColumnSummary(Column column)
        {
            // A column with no data field has nothing to read, so its total is left unchanged and
            // no event is raised.
            if (column == null || string.IsNullOrEmpty(column.DataField)) return;
            decimal sum = 0;
            for (int i = 0; i < this.RecordCount; i++)
            {
                object rowData = this.dataController.GetRecord(i);
                // Null records are skipped and add nothing.
                if (rowData == null) continue;
                EventHandler<DataGridCellBeginSumEventArgs> begin = this.CellBeginSum;
                if (begin != null)
                {
                    var args = new DataGridCellBeginSumEventArgs(rowData, column.DataField);
                    begin(this, args);
                    // A handler can leave a row out of the total by setting Cancel.
                    if (args.Cancel) continue;
                }
                object value = DataGridDataController.GetCellValue(rowData, column.DataField);
                EventHandler<DataGridCellSumValueEventArgs> sumValue = this.CellSumValue;
                if (sumValue != null)
                {
                    var args = new DataGridCellSumValueEventArgs(rowData, column.DataField, value);
                    sumValue(this, args);
                    // A handler can replace the value that is added for this row.
                    value = args.Value;
                }
                // Each value goes through ToDecimal, so the values 10, "2,500" and null add up to
                // 2510.
                sum += ToDecimal(value);
            }
            // The total is stored even when every row was skipped, in which case it is 0, and
            // SummaryChanged is raised for this one column.
            this.SetColumnSummary(column, sum);
            this.RaiseSummaryChanged(column, sum);
        }

        /// <summary>
        /// 计算不直接绑定数据的列（如表达式列）的合计：按单元格显示的数值。
        /// </summary>
        internal void CalcVirtualColumnSummary(Column column)
        {
            if (column == null) return;
            decimal sum = 0;
            for (int i = 0; i < this.RecordCount; i++)
            {
                // Empty rows are skipped, and the total uses each cell's displayed text, so text
                // that does not parse counts as 0.
                if (this.IsEmptyRow(i)) continue;
                sum += ToDecimal(column.GetCellText(i));
            }
            this.SetColumnSummary(column, sum);
            this.RaiseSummaryChanged(column, sum);
        }

        private void SetColumnSummary(Column column, decimal sum)
        {
            column.SummaryValue = sum;
            // The invariant text, e.g. 1234.50, is kept apart from the footer, which a
            // NumberColumn formats with its own number format.
            column.SummaryText = sum.ToString(CultureInfo.InvariantCulture);
            NumberColumn numberColumn = column as NumberColumn;
            column.Footer = numberColumn != null ? numberColumn.FormatNumber(sum) : column.SummaryText;
        }

        private void RaiseSummaryChanged(Column column, decimal sum)
        {
            EventHandler<DataGridSummaryEventArgs> handler = this.SummaryChanged;
            if (handler != null)
            {
                IDictionary<string, decimal> values = new Dictionary<string, decimal>();
                // A column without a data field is keyed by an empty string in the values.
                values[column.DataField ?? string.Empty] = sum;
                handler(this, new DataGridSummaryEventArgs(new[] { column.DataField }, values, this.DataSource));
            }
        }

        private static decimal ToDecimal(object value)
        {
            if (value == null) return 0;
            string text = value as string;
            if (text != null)
            {
                decimal result;
                // Thousand separators are removed first, so "1,234.5" becomes 1234.5; text that
                // still does not parse, such as "abc", gives 0.
                return decimal.TryParse(text.Replace(",", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
            try
            {
                // Other values are converted with the invariant culture; a FormatException or an
                // InvalidCastException gives 0.
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return 0;
            }
            catch (InvalidCastException)
            {
                return 0;
            }
        }

        public event EventHandler<DataGridCellBeginSumEventArgs> CellBeginSum;

        public event EventHandler<DataGridCellSumValueEventArgs> CellSumValue;

        #endregion

        #region 报表

        /// <summary>
        /// 报表中明细对应的字段。
        /// </summary>
        public string ReportField { get; set; }

        /// <summary>
        /// 报表是否自己计算合计。
        /// </summary>
        public bool ReportCalcSum
        {
            // True only when the flag is set and the subclass hook also returns true.
            get { return this.reportCalcSum && this.DoGetReportCalcSum(); }
            set { this.reportCalcSum = value; }
        }
        private bool reportCalcSum;

        protected virtual bool DoGetReportCalcSum()
        {
            return true;
        }

        /// <summary>
        /// 列展开（报表）的字段。
        /// </summary>
        public string ExpandFields { get; set; }

        /// <summary>
        /// 分页器返回的列展开信息。
        /// </summary>
        public IList ColumnExpands { get; set; }

        #endregion

        #region 用户配置

        private IHashObject configData;

        /// <summary>
        /// 用户配置：列的可见性（键 "ColumnsVisible"）、用户改的标题（"ColumnsCaption"）、对齐（"textAligns"）、
        /// 显示顺序（"ColumnsDisplayOrder"）、冻结列数（"frozenColumnCount"）和每页行数（"PageSize"）。
        /// 不使用用户配置（<see cref="UseConfigData"/> 为 false）时也有，只是不载入、不保存。
        /// </summary>
        public IHashObject ConfigData
        {
            get
            {
                if (this.configData == null)
                {
                    // Created on first read, so this getter never returns null, even when
                    // UseConfigData is false.
                    this.configData = new HashObject();
                }
                return this.configData;
            }
            set { this.configData = value; }
        }

        /// <summary>
        /// 是否使用和保存用户配置。
        /// </summary>
        public bool UseConfigData
        {
            get { return this.useConfigData; }
            set { this.useConfigData = value; }
        }
        /// <summary>
        /// Configuration is on unless turned off.
        /// </summary>
        private bool useConfigData = true;

        /// <summary>
        /// 用户配置在服务器上的标识。
        /// </summary>
        public string ConfigGUID { get; set; }

        /// <summary>
        /// 配置改变：save 为 true 时保存，有 <see cref="ConfigGUID"/> 时按它存到服务器上，否则交给窗体保存。
        /// </summary>
        public void NotifyConfigChanged(bool save)
        {
            // Nothing is saved when save is false, when configuration is turned off, or when no
            // configuration has been created.
            if (!save || !this.UseConfigData || this.configData == null)
            {
                return;
            }
            // A ConfigGUID takes precedence: the whole configuration goes to the data service
            // under that GUID, and the form is not asked.
            if (!string.IsNullOrEmpty(this.ConfigGUID))
            {
                new DataServiceProxy().SaveGridConfig(this.ConfigGUID, this.configData);
                return;
            }
            Form form = this.Form;
            // Without a GUID, the form saves the configuration under the grid's Name; with no form
            // or no name, the change stays in memory only.
            if (form != null && !string.IsNullOrEmpty(this.Name))
            {
                form.SaveControlConfig(this.Name, this.configData);
            }
        }

        /// <summary>
        /// 保存当前列的配置。
        /// </summary>
        public void SaveConfig()
        {
            IHashObject config = this.ConfigData;
            if (config == null) return;
            IHashObject visible = new HashObject();
            IHashObject captions = new HashObject();
            List<object> order = new List<object>();
            // The visible, caption and order sections are built from the columns
            // GetDisplayedColumns returns, in that order; a column whose key is null is left out.
            foreach (Column column in this.columnsInternal.GetDisplayedColumns())
            {
                string key = GetConfigKey(column);
                if (key == null) continue;
                visible[key] = column.IsVisible;
                // Only captions that differ from the design caption are stored, so unchanged
                // columns keep following the design.
                if (column.Caption != column.DesignCaption) captions[key] = column.Caption;
                order.Add(key);
            }
            // These sections replace the stored ones as a whole, unlike the per-column Config
            // methods, which update single entries.
            config[ColumnsVisibleKey] = visible;
            config[ColumnsCaptionKey] = captions;
            config[ColumnsDisplayOrderKey] = order.ToArray();
            config["frozenColumnCount"] = this.FrozenColumnCount;
            this.NotifyConfigChanged(true);
        }

        /// <summary>
        /// 还原设计时的列配置。
        /// </summary>
        public void ResetConfig()
        {
            // The configuration is emptied before the columns are restored, so NotifyConfigChanged
            // at the end saves an empty configuration.
            this.ConfigData = new HashObject();
            foreach (Column column in this.columnsInternal)
            {
                column.IsVisible = column.DesignVisible;
                column.Caption = column.DesignCaption;
            }
            int i = 0;
            foreach (Column column in this.columnsInternal)
            {
                // The display order becomes the order of the column collection, numbered from 0.
                column.DisplayIndex = i++;
            }
            this.RefreshHeaders();
            this.InvalidateRows();
            this.NotifyConfigChanged(true);
        }

        /// <summary>
        /// 用户配置的键，与 XWGrid 的相同。
        /// </summary>
        private const string ColumnsVisibleKey = "ColumnsVisible";
        private const string ColumnsCaptionKey = "ColumnsCaption";
        private const string ColumnsDisplayOrderKey = "ColumnsDisplayOrder";

        private static string GetConfigKey(Column column)
        {
            // ColumnName is preferred and DataField is the fallback; callers skip the column when
            // the result is null.
            return !string.IsNullOrEmpty(column.ColumnName) ? column.ColumnName : column.DataField;
        }

        private IHashObject GetConfigSection(string name)
        {
            IHashObject config = this.configData;
            return config != null ? config.GetValue<IHashObject>(name) : null;
        }

        /// <summary>
        /// 用户配置中列的可见性，没有时为 null。
        /// </summary>
        public bool? LoadColumnVisible(Column column)
        {
            IHashObject section = this.GetConfigSection(ColumnsVisibleKey);
            string key = GetConfigKey(column);
            // A missing section, key or entry gives null, so the caller keeps the column's current
            // visibility.
            if (section == null || key == null || !section.ContainsKey(key))
            {
                return null;
            }
            return section.GetValue<bool>(key);
        }

        /// <summary>
        /// 用户配置中列的标题，没有时为 null。
        /// </summary>
        public string LoadColumnCaption(Column column)
        {
            IHashObject section = this.GetConfigSection(ColumnsCaptionKey);
            string key = GetConfigKey(column);
            return section != null && key != null ? section.GetValue<string>(key) : null;
        }

        /// <summary>
        /// 按用户配置设置列（<see cref="DoConfigColumns"/> 的默认动作）。
        /// </summary>
        private void ApplyColumnsConfig()
        {
            // With no configuration, the columns keep their current settings.
            if (this.configData == null)
            {
                return;
            }
            foreach (Column column in this.columnsInternal)
            {
                bool? visible = this.LoadColumnVisible(column);
                // AllowConfig guards only visibility and caption; a saved alignment is applied to
                // any column that has a key.
                if (visible.HasValue && column.AllowConfig) column.IsVisible = visible.Value;
                string caption = this.LoadColumnCaption(column);
                if (caption != null && column.AllowConfig) column.Caption = caption;
                IHashObject textAligns = this.GetConfigSection("textAligns");
                string key = GetConfigKey(column);
                // Alignments are stored as the enum's integer value, as ConfigColumnTextAlign
                // writes them.
                if (textAligns != null && key != null && textAligns.ContainsKey(key)) column.TextAlign = (HorizontalAlignment)textAligns.GetValue<int>(key);
            }
            // Each saved key gets its list position as DisplayIndex. A key for which FindColumn
            // finds no column is skipped but still uses up its position, so ["b","x","a"] with no
            // column x gives b 0 and a 2.
            IList order = this.configData.GetValue<IList>(ColumnsDisplayOrderKey);
            if (order != null)
            {
                for (int i = 0; i < order.Count; i++)
                {
                    Column column = this.FindColumn(order[i] as string);
                    if (column != null) column.DisplayIndex = i;
                }
            }
            // The frozen column count changes only when the key is present.
            if (this.configData.ContainsKey("frozenColumnCount"))
            {
                this.FrozenColumnCount = this.configData.GetValue<int>("frozenColumnCount");
            }
        }

        /// <summary>
        /// 用户设置列的可见性并保存。
        /// </summary>
        public void ConfigColumnVisible(Column column, bool visible)
        {
            column.IsVisible = visible;
            // The column is changed first; saving only records its new state.
            this.CheckSaveColumnVisible(column);
        }

        /// <summary>
        /// 把列的可见性写入配置。
        /// </summary>
        internal void CheckSaveColumnVisible(Column column)
        {
            IHashObject config = this.ConfigData;
            string key = GetConfigKey(column);
            if (config == null || key == null) return;
            IHashObject section = config.GetValue<IHashObject>(ColumnsVisibleKey);
            if (section == null)
            {
                section = new HashObject();
                config[ColumnsVisibleKey] = section;
            }
            // Only this column's entry changes, and other entries in the section are kept.
            section[key] = column.IsVisible;
            this.NotifyConfigChanged(true);
        }

        /// <summary>
        /// 用户设置列的标题并保存。
        /// </summary>
        public void ConfigColumnCaption(Column column, string caption)
        {
            // The caption is applied even when the column has no key and nothing gets saved.
            column.Caption = caption;
            IHashObject config = this.ConfigData;
            string key = GetConfigKey(column);
            if (config == null || key == null) return;
            IHashObject section = config.GetValue<IHashObject>(ColumnsCaptionKey);
            if (section == null)
            {
                section = new HashObject();
                config[ColumnsCaptionKey] = section;
            }
            section[key] = caption;
            this.NotifyConfigChanged(true);
        }

        /// <summary>
        /// 用户设置列的对齐方式并保存。
        /// </summary>
        public void ConfigColumnTextAlign(Column column, HorizontalAlignment align)
        {
            column.TextAlign = align;
            // Rows are redrawn before saving, so the new alignment shows even when the column has
            // no key and nothing is saved.
            this.InvalidateRows();
            IHashObject config = this.ConfigData;
            string key = GetConfigKey(column);
            if (config == null || key == null) return;
            IHashObject section = config.GetValue<IHashObject>("textAligns");
            if (section == null)
            {
                section = new HashObject();
                config["textAligns"] = section;
            }
            section[key] = (int)align;
            this.NotifyConfigChanged(true);
        }

        /// <summary>
        /// 用户设置冻结列数并保存。
        /// </summary>
        public void ConfigFrozenColumnCount(int count)
        {
            this.FrozenColumnCount = count;
            IHashObject config = this.ConfigData;
            if (config == null) return;
            // The count is saved as given, with no check against the number of columns.
            config["frozenColumnCount"] = count;
            this.NotifyConfigChanged(true);
        }

        /// <summary>
        /// 列的显示顺序被改变之后：保存顺序并引发 <see cref="AfterColumnReordered"/>。
        /// </summary>
        public void NotifyColumnReordered()
        {
            // Headers, footers and rows are laid out first, so the new order is visible before it
            // is saved and before handlers run.
            this.LayoutHeadersAndFooters();
            this.InvalidateRows();
            IHashObject config = this.ConfigData;
            if (config != null)
            {
                List<object> order = new List<object>();
                foreach (Column column in this.columnsInternal.GetDisplayedColumns())
                {
                    string key = GetConfigKey(column);
                    if (key != null) order.Add(key);
                }
                // The whole order is rebuilt from the displayed columns, replacing the stored
                // order rather than patching it.
                config[ColumnsDisplayOrderKey] = order.ToArray();
                this.NotifyConfigChanged(true);
            }
            EventHandler<DataGridAfterColumnReorderedEventArgs> handler = this.AfterColumnReordered;
            if (handler != null)
            {
                // Handlers receive the focused column.
                handler(this, new DataGridAfterColumnReorderedEventArgs(this.FocusedColumn));
            }
        }

        public event EventHandler<DataGridAfterColumnReorderedEventArgs> AfterColumnReordered;

        /// <summary>
        /// 表格的状态（如分组、合并）改变：common 为 true 时回到普通状态，可以排序和编辑。
        /// </summary>
        internal void NotifyGridStateChanged(bool common)
        {
            this.EndEdit();
            // Leaving the common state clears all sort marks and icons; a value of true for common
            // leaves the sort flags as they are.
            if (!common)
            {
                this.ClearSortFlag();
            }
            this.InvalidateRows();
        }

        #endregion
    }
}
