/*
 * Defines a grid column and the collection that holds columns. A column keeps its settings in
 * plain fields. Once it has an owning grid, it forwards changes of caption, visibility, width,
 * footer and display order to that grid. A column with at least one child acts as a band, and its
 * leaf columns are gathered through DataGridBand.GetLeafColumns. Editing runs through paired
 * hooks: PrepareCellForEditInternal stores UneditedValue, CancelCellEditInternal hands it back,
 * and CommitCellEdit moves it to the committed value. ColumnCollection gives each inserted column
 * the owning band as Parent.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表格 <see cref="DataGrid"/> 的列。含有子列（<see cref="Children"/>）的列是列组，只显示多层表头，
    /// 不显示单元格。
    /// </summary>
    [ContentProperty("Children")]
    public class Column : DependencyObject, IColumn, IFocusable
    {
        #region 变量

        /// <summary>
        /// Null until the column belongs to a grid; every setter that notifies the grid checks it
        /// first, so a detached column only stores values.
        /// </summary>
        private DataGrid owningGrid;
        private Column parent;
        private ColumnCollection children;
        private string columnName;
        private string dataField;
        private string caption;
        private string designCaption;
        private bool isVisible = true;
        private bool designVisible = true;
        private bool reportVisible = true;
        /// <summary>
        /// -1 means the column has no place in the grid's column list; DisplayIndex, IsFrozen and
        /// GetCellContent treat a negative index as unattached.
        /// </summary>
        private int index = -1;
        /// <summary>
        /// Requested display position, kept apart from the grid's live order so a value set before
        /// attaching survives and is what RequestedDisplayIndex reports.
        /// </summary>
        private int displayIndex = -1;
        private DataGridLength width = DataGridLength.Auto;
        private double minWidth = 20;
        private double maxWidth = double.PositiveInfinity;
        private double desiredWidth;
        private HorizontalAlignment textAlign = HorizontalAlignment.Left;
        /// <summary>
        /// Read from the client setting when the column is constructed, so changing that setting
        /// later does not affect columns that already exist.
        /// </summary>
        private HorizontalAlignment headerAlign = ClientSettings.GridColumnDefaultHeaderAlign;
        private string footer;
        /// <summary>
        /// Guards Initialize so it runs once per column, however many times InternalInitialize is
        /// called.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Last header built by CreateHeader; RefreshHeaderContent rebuilds its content when
        /// Caption changes.
        /// </summary>
        private DataGridColumnHeader header;

        #endregion

        public Column()
        {
            this.AllowConfig = true;
            this.AllowHide = true;
            this.AllowSort = true;
            this.AllowFilter = true;
            this.AllowReorder = true;
            this.AllowResize = true;
            this.IsEnabled = true;
            this.ReportShowFooter = true;
            this.FilterType = DataFilterType.Like;
            // A positive default width turns the Auto width into a fixed one, e.g. a setting of
            // 100 gives DataGridLength(100); zero or less keeps Auto.
            if (ClientSettings.GridColumnDefaultWidth > 0)
            {
                this.width = new DataGridLength(ClientSettings.GridColumnDefaultWidth);
            }
        }

        #region 名称和标题

        /// <summary>
        /// 列在代码中的名称（标记中的 x:Name）。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 列名，<see cref="DataGrid.FindColumn"/> 按它查找列。
        /// </summary>
        public string ColumnName
        {
            get { return this.columnName; }
            set { this.columnName = value; }
        }

        /// <summary>
        /// 绑定的数据字段。
        /// </summary>
        public string DataField
        {
            get { return this.dataField; }
            set { this.dataField = value; }
        }

        protected bool HasDataField
        {
            get { return !string.IsNullOrEmpty(this.dataField); }
        }

        /// <summary>
        /// 表头文本。
        /// </summary>
        public string Caption
        {
            get { return this.caption; }
            set
            {
                this.caption = value;
                // Only an already built header is refreshed; before CreateHeader runs, the new
                // caption is simply picked up when the header is first built.
                this.RefreshHeaderContent();
            }
        }

        /// <summary>
        /// 设计时的表头文本；用户修改 <see cref="Caption"/> 后用它还原。
        /// </summary>
        public string DesignCaption
        {
            get { return this.designCaption; }
            set { this.designCaption = value; }
        }

        /// <summary>
        /// 显示的表头文本：<see cref="Caption"/>，没有时为 <see cref="DesignCaption"/>。
        /// </summary>
        public string DisplayCaption
        {
            // An empty Caption counts as absent, e.g. Caption "" with DesignCaption "Name"
            // displays "Name".
            get { return string.IsNullOrEmpty(this.caption) ? this.designCaption : this.caption; }
        }

        /// <summary>
        /// 报表中使用的标题。
        /// </summary>
        public string ReportCaption
        {
            get { return this.DisplayCaption; }
        }

        /// <summary>
        /// 修改列组的标题。
        /// </summary>
        public void SetBandCaption(string caption)
        {
            // Setting Caption refreshes this column's own header first; the grid-wide header
            // refresh follows.
            this.Caption = caption;
            if (this.owningGrid != null)
            {
                this.owningGrid.RefreshColumnHeaders();
            }
        }

        /// <summary>
        /// 列展开（报表）的分组名。
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 报表中对应的字段名。
        /// </summary>
        public string ReportField { get; set; }

        /// <summary>
        /// 字段长度：未设置时取分页器返回的字段长度。
        /// </summary>
        public int DataSize
        {
            get
            {
                int size;
                // The grid's field size map is used only while no size has been set. For example,
                // dataSize 0 with a map entry of 50 for the field gives 50, but an explicit 20 is
                // returned even when the map holds another value. With no entry, the result is 0.
                if (this.dataSize == 0 && this.owningGrid != null && this.owningGrid.FieldSizeMap != null
                    && this.HasDataField && this.owningGrid.FieldSizeMap.TryGetValue(this.dataField, out size))
                {
                    return size;
                }
                return this.dataSize;
            }
            set { this.dataSize = value; }
        }
        /// <summary>
        /// Zero means not set, which lets DataSize fall back to the grid's map.
        /// </summary>
        private int dataSize;

        /// <summary>
        /// 新行中该列的默认值。
        /// </summary>
        public object DefaultValue { get; set; }

        internal object GetDefaultValue()
        {
            return this.DefaultValue;
        }

        #endregion

        #region 列组

        /// <summary>
        /// 所属的列组。
        /// </summary>
        public Column Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        public bool HasParent
        {
            get { return this.parent != null; }
        }

        /// <summary>
        /// 子列；有子列的列是列组。
        /// </summary>
        public ColumnCollection Children
        {
            get
            {
                // Created on first read, so reading Children on a plain column allocates an empty
                // collection without making it a band, because IsBand needs at least one child.
                if (this.children == null)
                {
                    this.children = new ColumnCollection(this);
                }
                return this.children;
            }
        }

        internal bool IsBand
        {
            // Reads the field rather than Children, so checking for a band never creates the
            // collection.
            get { return this.children != null && this.children.Count > 0; }
        }

        /// <summary>
        /// 是否是列组（有子列）。
        /// </summary>
        public bool HasChildren
        {
            get { return this.IsBand; }
        }

        /// <summary>
        /// 表头所在的层，顶层为 1。
        /// </summary>
        public int HeaderLevel
        {
            // Counts up through Parent links: a child of a top-level band is level 2, and its own
            // child is level 3.
            get { return this.parent == null ? 1 : this.parent.HeaderLevel + 1; }
        }

        /// <summary>
        /// 列组下可见的末级列数。
        /// </summary>
        public int VisibleColumnCount
        {
            get
            {
                int count = 0;
                // Counts leaf columns only; nested bands contribute through their leaves, not
                // through their own visibility.
                foreach (Column column in DataGridBand.GetLeafColumns(this))
                {
                    if (column.IsVisible) count++;
                }
                return count;
            }
        }

        /// <summary>
        /// 列组下可见的末级列的总宽度。
        /// </summary>
        public double BandWidth
        {
            get
            {
                double result = 0;
                foreach (Column column in DataGridBand.GetLeafColumns(this))
                {
                    // Sums ActualWidth, so each leaf adds its clamped width; e.g. visible leaves
                    // of 80 and 120 give 200, and hidden leaves add nothing.
                    if (column.IsVisible) result += column.ActualWidth;
                }
                return result;
            }
        }

        /// <summary>
        /// 设置列组及其所有子列的可见性。
        /// </summary>
        public void SetBandVisible(bool visible)
        {
            // The band's own flag goes through IsVisible, so an attached grid is notified for the
            // band too; the loop then sets every descendant, recursing into nested bands.
            this.IsVisible = visible;
            foreach (Column column in this.Children)
            {
                if (column.IsBand)
                {
                    column.SetBandVisible(visible);
                }
                else
                {
                    column.IsVisible = visible;
                }
            }
        }

        /// <summary>
        /// 列组本身可见且有可见的子列。
        /// </summary>
        public bool BandVisible
        {
            // A band whose leaves are all hidden reads false here even when its own flag is true.
            get { return this.isVisible && this.VisibleColumnCount > 0; }
        }

        #endregion

        #region 所属表格

        public DataGrid OwningGrid
        {
            get { return this.owningGrid; }
            set { this.owningGrid = value; }
        }

        internal DataGridDataController DataController
        {
            // Null when detached; GetCellText and the row-index GetReportText use it without a
            // check, so they require the column to belong to a grid.
            get { return this.owningGrid != null ? this.owningGrid.DataController : null; }
        }

        /// <summary>
        /// 在 <see cref="DataGrid.ColumnsInternal"/> 中的位置，也是行的单元格序号。
        /// </summary>
        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        /// <summary>
        /// 显示顺序。属于表格时设置它会把列移到该位置，其余的列依次后移。
        /// </summary>
        public int DisplayIndex
        {
            get
            {
                // When attached, the grid's live order wins; a negative answer from the grid falls
                // back to the requested value.
                if (this.owningGrid != null && this.index >= 0)
                {
                    int result = this.owningGrid.ColumnsInternal.GetDisplayIndex(this);
                    if (result >= 0) return result;
                }
                return this.displayIndex;
            }
            set
            {
                // Stored even when detached, so a position set in markup is kept for
                // RequestedDisplayIndex and the getter's fallback.
                this.displayIndex = value;
                if (this.owningGrid != null && this.index >= 0)
                {
                    this.owningGrid.ColumnsInternal.MoveDisplayIndex(this, value);
                }
            }
        }

        internal int RequestedDisplayIndex
        {
            get { return this.displayIndex; }
        }

        #endregion

        #region 可见性和选项

        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                // Only a real change notifies the grid, so assigning the current value again
                // raises no notification.
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    if (this.owningGrid != null)
                    {
                        this.owningGrid.OnColumnVisibleChanged(this);
                    }
                }
            }
        }

        /// <summary>
        /// 设计时（标记中）的可见性，用户配置不改变它。
        /// </summary>
        public bool DesignVisible
        {
            get { return this.designVisible; }
            set { this.designVisible = value; }
        }

        /// <summary>
        /// 是否出现在报表中：列可见、不是命令列并且报表可见。
        /// </summary>
        public bool ReportVisible
        {
            // Command columns are always left out; subclasses receive the combined flag through
            // DoGetReportVisible and can change it.
            get { return this.DoGetReportVisible(this.reportVisible && this.isVisible && !(this is ICommandColumn)); }
            set { this.reportVisible = value; }
        }

        /// <summary>
        /// 子类修改报表可见性。
        /// </summary>
        protected internal virtual bool DoGetReportVisible(bool value)
        {
            return value;
        }

        public bool ReportShowFooter { get; set; }

        public bool IsDynamic { get; set; }

        public bool IsDiyCol { get; set; }

        public bool SaveInitConfig { get; set; }

        public bool SaveInitVisible { get; set; }

        public bool AllowConfig { get; set; }

        public bool AllowHide { get; set; }

        public bool AllowAddColumn { get; set; }

        public bool AllowSort { get; set; }

        public bool AllowFilter { get; set; }

        public bool AllowReorder { get; set; }

        public bool AllowResize { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// 列或表格只读，或列不可用时为 true。
        /// </summary>
        public bool ActualIsReadOnly
        {
            // A read-only grid makes each of its columns report read-only, even when the column's
            // own IsReadOnly is false.
            get { return this.IsReadOnly || !this.IsEnabled || (this.owningGrid != null && this.owningGrid.IsReadOnly); }
        }

        /// <summary>
        /// 是否是冻结列（显示在最左边的 <see cref="DataGrid.FrozenColumnCount"/> 个列）。
        /// </summary>
        public bool IsFrozen
        {
            // Depends on the grid's column list, so a detached or unplaced column is never frozen.
            get { return this.owningGrid != null && this.index >= 0 && this.owningGrid.ColumnsInternal.IsFrozen(this); }
        }

        /// <summary>
        /// 表格当前是否按该列排序。
        /// </summary>
        public bool IsSorted { get; internal set; }

        public bool IsSortAscending { get; internal set; }

        /// <summary>
        /// 相邻行的值相同时合并显示。
        /// </summary>
        public bool AutoMerge { get; set; }

        internal ColumnCellMergeInfo MergeInfo { get; set; }

        internal bool HasMergeInfo
        {
            // Needs both the info object and its Items; an info object with null Items counts as
            // no merge data.
            get { return this.MergeInfo != null && this.MergeInfo.Items != null; }
        }

        public DataFilterType FilterType { get; set; }

        #endregion

        #region 宽度

        public DataGridLength Width
        {
            get { return this.width; }
            set
            {
                this.width = value;
                // Unlike MinWidth and MaxWidth, whose setters only store the value, changing Width
                // notifies an attached grid.
                if (this.owningGrid != null)
                {
                    this.owningGrid.OnColumnWidthChanged(this);
                }
            }
        }

        public double MinWidth
        {
            get { return this.minWidth; }
            set { this.minWidth = value; }
        }

        public double MaxWidth
        {
            get { return this.maxWidth; }
            set { this.maxWidth = value; }
        }

        internal DataGridLength EffectiveWidth
        {
            get { return this.width; }
        }

        /// <summary>
        /// 按内容测得的宽度，非固定宽度的列用它。
        /// </summary>
        internal double DesiredWidth
        {
            get { return this.desiredWidth; }
            set { this.desiredWidth = value; }
        }

        /// <summary>
        /// 实际显示的宽度：固定宽度，或者测得的宽度，都限制在最小和最大宽度之间。
        /// </summary>
        public double ActualWidth
        {
            get
            {
                // Fixed widths use their own value; any other width uses the measured width but
                // not below 80. For example, Auto with a measured 50 gives 80, and MinWidth 20
                // with an infinite MaxWidth keeps 80. If MinWidth exceeds MaxWidth, MaxWidth wins
                // because it is applied last.
                double value = this.width.IsAbsolute ? this.width.Value : Math.Max(this.desiredWidth, DefaultAutoWidth);
                return Math.Min(Math.Max(value, this.minWidth), this.maxWidth);
            }
        }

        internal double ActualMaxWidth
        {
            get { return this.maxWidth; }
        }

        /// <summary>
        /// Floor that ActualWidth applies to widths that are not fixed.
        /// </summary>
        private const double DefaultAutoWidth = 80;

        #endregion

        #region 外观

        public HorizontalAlignment TextAlign
        {
            get { return this.textAlign; }
            set { this.textAlign = value; }
        }

        public HorizontalAlignment HeaderAlign
        {
            get { return this.headerAlign; }
            set { this.headerAlign = value; }
        }

        /// <summary>
        /// 表头的提示。
        /// </summary>
        public string HeaderHint { get; set; }

        public string TextColor { get; set; }

        public string BackColor { get; set; }

        #endregion

        #region 替换文本和合计

        /// <summary>
        /// 非空时单元格显示该文本而不是值。
        /// </summary>
        public string ReplaceText { get; set; }

        /// <summary>
        /// 设置替换文本；有分页器时合计栏同样显示它。
        /// </summary>
        public void SetReplaceText(string text, bool hasPager)
        {
            this.ReplaceText = text;
            // Only a Sum column on a grid with a pager copies the text to its footer; otherwise
            // just the cell text is replaced.
            if (hasPager && this.SummaryKind == ColumnSummaryKind.Sum)
            {
                this.Footer = text;
            }
        }

        /// <summary>
        /// 合计栏显示的文本。
        /// </summary>
        public string Footer
        {
            get { return this.footer; }
            set
            {
                this.footer = value;
                if (this.owningGrid != null)
                {
                    this.owningGrid.RefreshColumnFooter(this);
                }
            }
        }

        public ColumnSummaryKind SummaryKind { get; set; }

        /// <summary>
        /// 合计的文本（未格式化的合计值）。
        /// </summary>
        public string SummaryText { get; set; }

        public decimal SummaryValue { get; set; }

        /// <summary>
        /// 合计在客户端计算（没有分页器的表格）。
        /// </summary>
        public bool IsClientSum
        {
            // A Sum column with no grid counts as client-summed; a Sum column in a grid with a
            // pager does not.
            get { return this.SummaryKind == ColumnSummaryKind.Sum && (this.owningGrid == null || !this.owningGrid.HasPager); }
        }

        #endregion

        #region 初始化

        /// <summary>
        /// 列加入表格后初始化一次。
        /// </summary>
        protected virtual void Initialize()
        {
            // Keeps the markup caption as the design caption, so DisplayCaption can fall back to
            // it after Caption is cleared; an explicit DesignCaption is not overwritten.
            if (string.IsNullOrEmpty(this.designCaption))
            {
                this.designCaption = this.caption;
            }
        }

        /// <summary>
        /// 初始化尚未初始化的列。
        /// </summary>
        public void InternalInitialize()
        {
            if (!this.isInitialized)
            {
                // Set before Initialize runs, so a repeated call from inside an override does not
                // initialize twice.
                this.isInitialized = true;
                this.Initialize();
            }
        }

        #endregion

        #region 表头

        /// <summary>
        /// 生成列的表头。
        /// </summary>
        internal virtual DataGridColumnHeader CreateHeader()
        {
            DataGridColumnHeader result = new DataGridColumnHeader();
            result.OwningColumn = this;
            // Content comes from the overridable CreateHeaderContent, so subclasses can change the
            // header without replacing this method.
            result.Content = this.CreateHeaderContent();
            result.HorizontalContentAlignment = this.headerAlign;
            if (!string.IsNullOrEmpty(this.HeaderHint))
            {
                UIUtils.SetHint(result, this.HeaderHint);
            }
            // Remembered so later Caption changes can rebuild its content; building another header
            // replaces the reference.
            this.header = result;
            return result;
        }

        /// <summary>
        /// 表头的内容，默认为显示标题的文本块。
        /// </summary>
        protected internal virtual object CreateHeaderContent()
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = this.DisplayCaption ?? string.Empty;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.TextWrapping = TextWrapping.Wrap;
            // Maps header alignment to text alignment; Left and Stretch both give left-aligned
            // text.
            textBlock.TextAlignment = this.headerAlign == HorizontalAlignment.Right ? TextAlignment.Right
                : (this.headerAlign == HorizontalAlignment.Center ? TextAlignment.Center : TextAlignment.Left);
            return textBlock;
        }

        internal DataGridColumnHeader HeaderCell
        {
            get { return this.header; }
        }

        private void RefreshHeaderContent()
        {
            if (this.header != null)
            {
                this.header.Content = this.CreateHeaderContent();
            }
        }

        #endregion

        #region 单元格

        /// <summary>
        /// 生成显示单元格内容的元素；默认为显示值的文本块。
        /// </summary>
        protected virtual FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object rowData)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Margin = new Thickness(3, 2, 5, 1);
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.HorizontalAlignment = this.textAlign;
            // Reads the field named by DataField from the row data and formats it with
            // UIUtils.ValueToStr; RefreshCellContent repeats this for reused text blocks.
            textBlock.Text = UIUtils.ValueToStr(this.DoGetCellValue(rowData));
            return textBlock;
        }

        /// <summary>
        /// 生成编辑单元格的元素；返回 null 的列不能编辑。
        /// </summary>
        protected virtual FrameworkElement GenerateEditingElement(DataGridCell cell, object rowData)
        {
            return null;
        }

        /// <summary>
        /// 重用编辑元素时载入新行的值。
        /// </summary>
        protected virtual void InitEditingElement(FrameworkElement element, object rowData)
        {
        }

        /// <summary>
        /// 进入编辑状态，返回用于取消编辑的原值。
        /// </summary>
        protected virtual object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            return null;
        }

        /// <summary>
        /// 取消编辑，恢复原值。
        /// </summary>
        protected virtual void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
        }

        /// <summary>
        /// 行重用或数据改变后刷新显示元素。
        /// </summary>
        protected internal virtual void RefreshCellContent(FrameworkElement element, object rowData, DataGridRow row, DataGridCell cell)
        {
            TextBlock textBlock = element as TextBlock;
            // Elements other than TextBlock are left unchanged, so a subclass that generates other
            // elements has to override this as well.
            if (textBlock != null)
            {
                textBlock.Text = UIUtils.ValueToStr(this.DoGetCellValue(rowData));
            }
        }

        /// <summary>
        /// 把编辑元素的值写入数据；值改变时返回 true。
        /// </summary>
        protected internal virtual bool CommitCellEdit(FrameworkElement editingElement, int rowIndex)
        {
            IEditControl control = editingElement as IEditControl;
            // Without an edit control or a data controller nothing is written, but the
            // after-commit step still runs, so a client sum is recalculated either way.
            if (control == null || this.DataController == null)
            {
                this.DoAfterCommitCellEdit();
                return false;
            }
            object value = control.Value;
            // The data controller reports whether the value changed; only then is the change
            // raised and UneditedValue moved.
            bool changed = this.DataController.SetCellValue(rowIndex, this, value);
            if (changed)
            {
                // RaiseChange returns the value it was given, so UneditedValue becomes the
                // committed value and a later cancel restores that value.
                this.UneditedValue = this.RaiseChange(value, this.UneditedValue);
            }
            this.DoAfterCommitCellEdit();
            return changed;
        }

        /// <summary>
        /// 提交单元格编辑之后。
        /// </summary>
        protected internal virtual void DoAfterCommitCellEdit()
        {
            if (this.owningGrid != null && this.IsClientSum)
            {
                this.owningGrid.CalcColumnSummary(this);
            }
        }

        /// <summary>
        /// These internal wrappers let grid code reach the protected hooks without making them
        /// public.
        /// </summary>
        internal FrameworkElement GenerateElementInternal(DataGridRow row, DataGridCell cell, object rowData)
        {
            return this.GenerateElement(row, cell, rowData);
        }

        internal FrameworkElement GenerateEditingElementInternal(DataGridCell cell, object rowData)
        {
            return this.GenerateEditingElement(cell, rowData);
        }

        internal void InitEditingElementInternal(FrameworkElement element, object rowData)
        {
            this.InitEditingElement(element, rowData);
        }

        internal object PrepareCellForEditInternal(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            // IsEditing is set before the subclass hook runs, and whatever the hook returns
            // becomes UneditedValue for a later cancel or commit.
            this.IsEditing = true;
            this.UneditedValue = this.PrepareCellForEdit(editingElement, editingEventArgs);
            return this.UneditedValue;
        }

        internal void CancelCellEditInternal(FrameworkElement editingElement)
        {
            this.CancelCellEdit(editingElement, this.UneditedValue);
            // Cleared only after the subclass has restored the original value.
            this.IsEditing = false;
        }

        /// <summary>
        /// 单元格进入编辑时的原值；取消编辑时恢复它。
        /// </summary>
        protected internal object UneditedValue { get; set; }

        /// <summary>
        /// 该列的单元格是否正在编辑。
        /// </summary>
        protected internal bool IsEditing { get; internal set; }

        /// <summary>
        /// 正在引发值改变时为 true。
        /// </summary>
        protected bool IsRaisingChange { get; private set; }

        /// <summary>
        /// 返回该列在指定行中的显示元素。
        /// </summary>
        public FrameworkElement GetCellContent(DataGridRow row)
        {
            // Returns null for a missing row, an unplaced column, or a row with too few cells;
            // e.g. Index 5 on a row of 5 cells gives null.
            if (row == null || this.index < 0 || this.index >= row.Cells.Count)
            {
                return null;
            }
            return row.Cells[this.index].Content as FrameworkElement;
        }

        #endregion

        #region 值和文本

        /// <summary>
        /// 行数据中该列字段的值。
        /// </summary>
        protected object DoGetCellValue(object rowData)
        {
            return DataGridDataController.GetCellValue(rowData, this.dataField);
        }

        /// <summary>
        /// 选择列显示的文本（DisplayField 的值，没有时为 DataField 的值）。
        /// </summary>
        protected internal string DoGetCellText(object rowData)
        {
            string field = null;
            // Only selector columns have a separate display field; an empty DisplayField falls
            // back to DataField, and a null value gives an empty string rather than null.
            if (this is ISelectorColumn) field = ((ISelectorColumn)this).DisplayField;
            if (string.IsNullOrEmpty(field)) field = this.dataField;
            object value = DataGridDataController.GetCellValue(rowData, field);
            return value != null ? value.ToString() : string.Empty;
        }

        protected object DoGetFieldValue(object rowData, string field)
        {
            return DataGridDataController.GetCellValue(rowData, field);
        }

        /// <summary>
        /// 指定行的显示文本。
        /// </summary>
        internal virtual string GetCellText(int rowIndex)
        {
            // Uses the data controller without a null check, so the column must belong to a grid.
            object rowData = this.DataController.GetRecord(rowIndex);
            return UIUtils.ValueToStr(this.DoGetCellValue(rowData));
        }

        /// <summary>
        /// 报表中的文本。
        /// </summary>
        protected virtual string GetReportText(object rowData, int rowIndex, out object value)
        {
            // The raw value is also handed out, so report code can use it alongside the formatted
            // text.
            value = this.DoGetCellValue(rowData);
            return UIUtils.ValueToStr(value);
        }

        internal string GetReportText(int rowIndex, out object value)
        {
            return this.GetReportText(this.DataController.GetRecord(rowIndex), rowIndex, out value);
        }

        internal string GetReportText(object rowData, int rowIndex)
        {
            object value;
            return this.GetReportText(rowData, rowIndex, out value);
        }

        internal virtual void ApplySkinConfig(FrameworkElement element, InternalSkinConfigData skinConfig)
        {
        }

        #endregion

        #region 值改变

        /// <summary>
        /// 用户修改了当前行的值：通知表格，返回新的原值。
        /// </summary>
        protected internal object RaiseChange(object value, object uneditedValue)
        {
            // A detached column returns the value unchanged and raises nothing.
            if (this.owningGrid == null)
            {
                return value;
            }
            // IsRaisingChange stays true through every step below and is cleared in finally, even
            // when a handler throws.
            this.IsRaisingChange = true;
            try
            {
                this.DoBeforeRaiseChange(value);
                int rowIndex = this.owningGrid.EditingRowIndex;
                // A negative EditingRowIndex means no row is being edited, so handlers get null
                // row data along with that index.
                object rowData = rowIndex >= 0 ? this.DataController.GetRecord(rowIndex) : null;
                this.owningGrid.DoAfterColumnRaiseChange(new ColumnChangeEventArgs(rowData, rowIndex, this, value, uneditedValue));
                this.DoAfterRaiseChangeAndValueSetted(rowData, value);
                // Subclass hooks run before and after the grid's handler, and the editing row is
                // refreshed last, once all of them have run.
                this.owningGrid.RefreshEditingRow();
            }
            finally
            {
                this.IsRaisingChange = false;
            }
            // Returns the new value, which CommitCellEdit stores as UneditedValue.
            return value;
        }

        /// <summary>
        /// 引发值改变之前。
        /// </summary>
        protected internal virtual void DoBeforeRaiseChange(object value)
        {
        }

        /// <summary>
        /// 引发值改变并且值已写入行数据之后。
        /// </summary>
        protected internal virtual void DoAfterRaiseChangeAndValueSetted(object rowData, object value)
        {
        }

        #endregion

        #region 焦点

        /// <summary>
        /// 让表格的当前行移到该列并获得焦点。
        /// </summary>
        public bool Focus()
        {
            // Hidden or detached columns return false without asking the grid.
            if (this.owningGrid == null || !this.isVisible)
            {
                return false;
            }
            return this.owningGrid.FocusColumn(this);
        }

        void IFocusable.Focus()
        {
            // The explicit interface member calls Focus and drops its bool result.
            this.Focus();
        }

        #endregion
    }

    /// <summary>
    /// 列的集合：表格的 <see cref="DataGrid.Columns"/> 和列组的 <see cref="Column.Children"/>。
    /// </summary>
    public class ColumnCollection : ObservableCollection<Column>
    {
        /// <summary>
        /// Null for a grid's own collection; set for a band's Children, so inserted columns get
        /// that band as Parent.
        /// </summary>
        private Column owner;

        public ColumnCollection()
        {
        }

        internal ColumnCollection(Column owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Column item)
        {
            if (this.owner != null)
            {
                // Parent is set before the base insert raises its collection change, so handlers
                // already see the link; a collection without an owner leaves Parent as it was.
                item.Parent = this.owner;
            }
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Column item)
        {
            if (this.owner != null)
            {
                // A column placed by replacement gets the owning band as its parent, the same as
                // an inserted one.
                item.Parent = this.owner;
            }
            base.SetItem(index, item);
        }
    }
}
