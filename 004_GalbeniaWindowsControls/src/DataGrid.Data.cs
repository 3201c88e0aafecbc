/*
 * Data, row, selection, editing and input handling of the grid, built around dataController, which
 * holds the records, and displayData, which holds the displayed row containers. SetDataSource is
 * the rebinding path: it commits any edit, swaps the records, rebuilds merge info and resets
 * selection and current column before raising the binding events. Selection is selectedRowIndex
 * plus currentColumnIndex, and changing either first calls EndEdit so an open editor commits
 * against its own row. BeginEdit sets editingRow, editingColumn and editingRowIndex together;
 * EndEdit and CancelEdit clear them together, and LoadRow leaves an editing cell alone when its
 * row reloads in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public partial class DataGrid
    {
        #region 变量

        /// <summary>
        /// Record key holding a row's multi-select check state; SetRowSelected writes it and
        /// SelectedItems, SelectedRowSelected and GetIsAllSelected read it as a bool.
        /// </summary>
        private const string SelectedField = "__selected";

        /// <summary>
        /// Also exposed as CurrentSlot; -1 when no row is current, and it can equal RecordCount
        /// when the trailing empty row of an editable grid is current.
        /// </summary>
        private int selectedRowIndex = -1;
        /// <summary>
        /// Index into columnsInternal, not a display position; -1 when no column is current.
        /// </summary>
        private int currentColumnIndex = -1;
        private DataGridRow editingRow;
        private Column editingColumn;
        /// <summary>
        /// Row index taken when editing began; compared with a row container's Index so a container
        /// that now shows another row is not treated as the edited one.
        /// </summary>
        private int editingRowIndex = -1;
        /// <summary>
        /// Set by every RaiseChange and cleared when the selection leaves a row, at which point
        /// DoAfterRowChanged runs.
        /// </summary>
        private bool editingRowModified;
        /// <summary>
        /// Makes EndEdit return at once while a column is committing, so value-change handlers that
        /// call EndEdit do not commit twice.
        /// </summary>
        private bool isCommitting;
        /// <summary>
        /// Tree level and expansion state keyed by row index, then by column; cleared on every
        /// rebind since row indexes then refer to new records.
        /// </summary>
        private readonly Dictionary<int, Dictionary<Column, RowColumnExpandInfo>> rowExpandInfos = new Dictionary<int, Dictionary<Column, RowColumnExpandInfo>>();
        /// <summary>
        /// Horizontal merges keyed by row index; SetRowCellMergeItems replaces the whole
        /// dictionary.
        /// </summary>
        private readonly Dictionary<int, List<RowCellMergeItem>> rowCellMergeItems = new Dictionary<int, List<RowCellMergeItem>>();

        #endregion

        #region 数据

        internal DataGridDataController DataController
        {
            get { return this.dataController; }
        }

        /// <summary>
        /// 当前页的数据。
        /// </summary>
        public IList DataSource
        {
            get { return this.dataController.DataSource; }
            // Rebinding through the property keeps scroll position and current column but clears
            // sort flags.
            set { this.SetDataSource(value, false, true); }
        }

        /// <summary>
        /// 绑定数据：清除编辑缓冲区、选择第一行、重算合计，并引发 <see cref="AfterDataBind"/>。
        /// </summary>
        /// <param name="list">数据。</param>
        /// <param name="keepSort">保留列的排序标记，客户端排序时并按它重新排序。</param>
        /// <param name="keepPosition">保留滚动位置和当前列。</param>
        internal void SetDataSource(IList list, bool keepSort, bool keepPosition)
        {
            // Commits any open editor into the old records before they are replaced, then lets
            // BeforeDataBind handlers see the old data.
            this.EndEdit();
            EventHandler before = this.BeforeDataBind;
            if (before != null)
            {
                before(this, EventArgs.Empty);
            }
            this.dataController.ClearEditBuffer();
            this.dataController.DataSource = list;
            this.rowExpandInfos.Clear();
            // Without keepSort the flags are cleared; with keepSort and client sorting, only the
            // first column flagged as sorted is applied again to the new records.
            if (!keepSort)
            {
                this.ClearSortFlag();
            }
            else if (this.IsClientSort)
            {
                foreach (Column column in this.columnsInternal)
                {
                    if (column.IsSorted)
                    {
                        this.ProcessColumnSort(column);
                        break;
                    }
                }
            }
            if (!keepPosition)
            {
                // Scrolls back to the top when position is not kept.
                this.displayData.FirstScrollingSlot = 0;
            }
            // Merge info depends on the cell text of the new records, so it is rebuilt before rows
            // are invalidated and reloaded.
            this.BuildColumnsMergeInfo();
            // Defaults to the first row, or -1 for an empty list; assigned to the field directly,
            // so the SelectedRowIndex setter's EndEdit, scrolling and events do not run here.
            this.selectedRowIndex = this.RowCount > 0 ? 0 : -1;
            // isPriorPage is a one-shot flag cleared here; with the setting on and e.g. 20 rows,
            // row 19 is selected and becomes the first scrolling slot.
            if (this.isPriorPage)
            {
                // 翻到上一页时按设置选中最后一行
                this.isPriorPage = false;
                if (ClientSettings.GridPagerPriorPageToLastRow && this.RowCount > 0)
                {
                    this.selectedRowIndex = this.RowCount - 1;
                    this.displayData.FirstScrollingSlot = this.selectedRowIndex;
                }
            }
            // The current column is chosen again on a fresh bind or when none was current;
            // otherwise the previous column index carries over to the new data.
            if (!keepPosition || this.currentColumnIndex < 0)
            {
                Column first = this.GetFirstFocusableColumn();
                this.currentColumnIndex = first != null ? first.Index : -1;
            }
            // Summaries, row invalidation, AfterDataBind and SelectionChanged run in that order,
            // so binding handlers see recalculated totals and reloaded rows.
            this.CalcClientSummaries();
            this.InvalidateRows();
            this.DoAfterDataBind();
            this.RaiseSelectionChanged();
        }

        /// <summary>
        /// 用新数据刷新表格。
        /// </summary>
        public void Refresh(IList list)
        {
            // Same as assigning DataSource: sort flags cleared, scroll position and current column
            // kept.
            this.SetDataSource(list, false, true);
        }

        /// <summary>
        /// 数据绑定之后：引发 <see cref="AfterDataBind"/>，通知需要的列。
        /// </summary>
        protected virtual void DoAfterDataBind()
        {
            // Columns implementing IColumnAfterDataBind are notified before the public
            // AfterDataBind event.
            foreach (Column column in this.columnsInternal)
            {
                IColumnAfterDataBind afterDataBind = column as IColumnAfterDataBind;
                if (afterDataBind != null)
                {
                    afterDataBind.DoAfterDataBind();
                }
            }
            EventHandler handler = this.AfterDataBind;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler BeforeDataBind;

        public event EventHandler AfterDataBind;

        /// <summary>
        /// 记录数（数据源和新增的行）。
        /// </summary>
        public int RecordCount
        {
            get { return this.dataController.RecordCount; }
        }

        /// <summary>
        /// 行数，同 <see cref="RecordCount"/>；可编辑的表格在最后另有一个空行用于新增。
        /// </summary>
        public int RowCount
        {
            get { return this.dataController.RecordCount; }
        }

        /// <summary>
        /// 显示的行数：可编辑且没有分页器时最后多一个空行。
        /// </summary>
        internal int SlotCount
        {
            // E.g. 10 records in an editable grid without a pager give 11 slots, the last being
            // the empty row used for appending; read-only or paged grids have exactly RecordCount
            // slots.
            get { return this.RowCount + (this.CanAppendRow ? 1 : 0); }
        }

        private bool CanAppendRow
        {
            get { return !this.isReadOnly && !this.HasPager; }
        }

        /// <summary>
        /// 当前页第一行在全部数据中的序号。
        /// </summary>
        public int StartRowIndex { get; set; }

        /// <summary>
        /// 当前页的数据取自的分页器数据源（客户端分页）。
        /// </summary>
        internal IList LoadedItemsSource { get; set; }

        /// <summary>
        /// 保存数据时为每一行写入 "__rowIndex"（行号）。
        /// </summary>
        public bool NeedRowIndex { get; set; }

        /// <summary>
        /// 分页器换页时是否重建显示而不是保留滚动位置。
        /// </summary>
        public bool IsRebuildOnDataBind { get; set; }

        /// <summary>
        /// 分页器返回的字段长度。
        /// </summary>
        internal IDictionary<string, int> FieldSizeMap { get; set; }

        /// <summary>
        /// 分页器返回的字段类型，导出 Excel 时用到。
        /// </summary>
        internal IDictionary<string, DataType> FieldTypeMap { get; set; }

        public IHashObject GetRowData(int rowIndex)
        {
            // Negative indexes give null, and so does a record that does not implement
            // IHashObject.
            return rowIndex >= 0 ? this.dataController.GetRecord(rowIndex) as IHashObject : null;
        }

        /// <summary>
        /// 替换一行的数据。
        /// </summary>
        public void ModifyRowData(int rowIndex, IHashObject rowData, bool refresh)
        {
            this.dataController.ModifyRecord(rowIndex, rowData);
            // Rows outside the display area get no reload, so subclasses receive
            // DoModifyNonDisplayedRowData to update anything built from them.
            if (this.displayData.GetDisplayedElement(rowIndex) == null)
            {
                this.DoModifyNonDisplayedRowData(rowIndex, rowData);
            }
            if (refresh)
            {
                this.RefreshRow(rowIndex);
            }
            // RaiseChange runs even when refresh is false, so the form is still told about the
            // change.
            this.RaiseChange();
        }

        /// <summary>
        /// 修改了不在显示区中的行的数据之后。
        /// </summary>
        protected internal virtual void DoModifyNonDisplayedRowData(int rowIndex, object rowData)
        {
        }

        /// <summary>
        /// 行没有数据（空行）。
        /// </summary>
        public bool IsEmptyRow(int rowIndex)
        {
            return DataGridDataController.IsEmptyItem(this.dataController.GetRecord(rowIndex));
        }

        /// <summary>
        /// 新建一行数据（填入列的默认值）。
        /// </summary>
        public IHashObject CreateRowData()
        {
            IHashObject result = this.dataController.CreateRecord();
            // Column default values are written into the new record before it is returned.
            this.dataController.FillColumnsDefaultValue(result);
            return result;
        }

        /// <summary>
        /// 在最后追加一行并选中它；rowData 为 null 时追加新建的空行。
        /// </summary>
        public void AppendRowData(object rowData)
        {
            // Commits any edit before the record count changes.
            this.EndEdit();
            // Inserting at RecordCount appends, e.g. with 5 records the new one gets index 5.
            int rowIndex = this.RecordCount;
            this.dataController.InsertRecord(rowIndex, rowData ?? this.CreateRowData());
            if (this.HasPager)
            {
                // Keeps the pager's total count in step with the inserted record.
                this.Pager.IncItemCount();
            }
            this.InvalidateRows();
            // Selection goes through the property after invalidating, so the new row is scrolled
            // into view and SelectionChanged is raised.
            this.SelectedRowIndex = rowIndex;
            this.RaiseChange();
            this.DoAfterDataModified();
        }

        /// <summary>
        /// 当前行的数据。
        /// </summary>
        public IHashObject SelectedRowData
        {
            get { return this.DoGetSelectedRowData(); }
        }

        protected virtual IHashObject DoGetSelectedRowData()
        {
            return this.GetRowData(this.selectedRowIndex);
        }

        /// <summary>
        /// 替换当前行的数据。
        /// </summary>
        public void ModifySelectedRowData(IHashObject rowData)
        {
            // With no current row, the data is appended instead of replacing a record.
            if (this.selectedRowIndex < 0)
            {
                this.AppendRowData(rowData);
            }
            else
            {
                this.EndEdit();
                this.ModifyRowData(this.selectedRowIndex, rowData, true);
            }
        }

        public void DeleteSelectedRow()
        {
            if (this.selectedRowIndex >= 0)
            {
                this.DeleteRow(this.selectedRowIndex);
            }
        }

        /// <summary>
        /// 删除一行：<see cref="RowDeleting"/> 可以取消。
        /// </summary>
        public void DeleteRow(int rowIndex)
        {
            // Out-of-range indexes, including the trailing empty row, are ignored without raising
            // RowDeleting.
            if (rowIndex < 0 || rowIndex >= this.RecordCount)
            {
                return;
            }
            object rowData = this.dataController.GetRecord(rowIndex);
            EventHandler<DataGridRowDeletingEventArgs> deleting = this.RowDeleting;
            if (deleting != null)
            {
                var args = new DataGridRowDeletingEventArgs(rowData, rowIndex);
                deleting(this, args);
                // A cancelled deletion returns before any editor or data is touched.
                if (args.Cancel) return;
            }
            // The open edit is discarded rather than committed, since its row may be the one being
            // removed.
            this.CancelEdit();
            this.dataController.DeleteRecord(rowIndex);
            if (this.HasPager)
            {
                // The pager uses positions across all pages, so the page start is added, e.g.
                // StartRowIndex 40 and row 3 remove item 43.
                this.Pager.DeleteRecord(this.StartRowIndex + rowIndex);
                this.Pager.DecItemCount();
            }
            // Clamps the selection, e.g. deleting the last of 5 rows moves it from 4 to 3;
            // deleting the only row leaves -1.
            if (this.selectedRowIndex >= this.RowCount)
            {
                this.selectedRowIndex = this.RowCount - 1;
            }
            this.CalcClientSummaries();
            this.InvalidateRows();
            this.RaiseChange();
            this.DoAfterDataModified();
            this.RaiseSelectionChanged();
            // An emptied page makes the grid move back a page through the overridable hook.
            if (this.HasPager && this.RowCount == 0)
            {
                this.DoPagerAfterDeleteRowToEmpty(null);
            }
        }

        public event EventHandler<DataGridRowDeletingEventArgs> RowDeleting;

        /// <summary>
        /// 有分页器的表格删空一页之后：回到上一页（第一页时刷新）。已处理时返回 true。
        /// </summary>
        protected internal virtual bool DoPagerAfterDeleteRowToEmpty(Action onSuccess)
        {
            DataPager pager = this.FindPager();
            // Returns false when no pager is found or it holds no items, so the caller knows
            // nothing was reloaded.
            if (pager == null || pager.ItemCount == 0)
            {
                return false;
            }
            // Loads the previous page, or page 0 again when already on the first page; onSuccess
            // is passed through to the pager.
            pager.RefreshPage(Math.Max(0, pager.PageIndex - 1), onSuccess);
            return true;
        }

        /// <summary>
        /// 清空数据。
        /// </summary>
        public void Clear()
        {
            this.DoClear();
        }

        protected virtual void DoClear()
        {
            // Binding null with both flags false resets sort flags, scroll position and current
            // column.
            this.SetDataSource(null, false, false);
        }

        /// <summary>
        /// 保存数据：返回所有非空的行（不含末尾的新增空行）。
        /// </summary>
        public IList SaveData()
        {
            return this.SaveData(true);
        }

        /// <summary>
        /// 保存数据；endEdit 为 true 时先提交正在编辑的单元格。
        /// </summary>
        public IList SaveData(bool endEdit)
        {
            // Passing false saves the records as they are, leaving any open editor uncommitted.
            if (endEdit)
            {
                this.EndEdit();
            }
            return this.dataController.Save();
        }

        /// <summary>
        /// 客户端分页时，把当前页的数据写回它取自的分页器数据源。
        /// </summary>
        internal void SaveLoadedItems()
        {
            this.SaveLoadedItems(this.StartRowIndex);
        }

        internal void SaveLoadedItems(int startIndex)
        {
            this.EndEdit();
            DataPager pager = this.FindPager();
            // Writes back only when a pager is found and a loaded source was recorded.
            IList source = pager != null ? this.LoadedItemsSource : null;
            if (source == null)
            {
                return;
            }
            int count = this.RecordCount;
            for (int i = 0; i < count; i++)
            {
                // Records map to positions in the whole source, e.g. start 20 and record 2 go to
                // index 22.
                int index = startIndex + i;
                object record = this.dataController.GetRecord(i);
                // Existing positions are overwritten; records beyond the end of the source are
                // appended only when not empty.
                if (index < source.Count)
                {
                    source[index] = record;
                }
                else if (!DataGridDataController.IsEmptyItem(record))
                {
                    source.Add(record);
                }
            }
        }

        /// <summary>
        /// 引发新增记录事件（新行已填入列的默认值）。
        /// </summary>
        internal void RaiseNewRecord(DataGridNewRecordEventArgs e)
        {
            EventHandler<DataGridNewRecordEventArgs> handler = this.NewRecord;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<DataGridNewRecordEventArgs> NewRecord;

        /// <summary>
        /// 数据被修改：通知所在窗体。
        /// </summary>
        internal void RaiseChange()
        {
            // Marks the current row as modified so leaving it later triggers DoAfterRowChanged.
            this.editingRowModified = true;
            Form form = this.Form;
            if (form != null)
            {
                form.RaiseChange();
            }
        }

        /// <summary>
        /// 数据被修改（单元格提交、增删行）之后。
        /// </summary>
        protected internal virtual void DoAfterDataModified()
        {
        }

        /// <summary>
        /// 离开修改过的行之后。
        /// </summary>
        protected internal virtual void DoAfterRowChanged()
        {
        }

        /// <summary>
        /// 某列的值被用户修改之后。
        /// </summary>
        protected internal virtual void DoAfterColumnRaiseChange(ColumnChangeEventArgs e)
        {
            // The base reaction to a user's column change is the general data-modified hook.
            this.DoAfterDataModified();
        }

        #endregion

        #region 行

        private void LoadRow(DataGridRow row, int slot)
        {
            // A row container can be loaded for a different slot; if it is the editing row and the
            // slot differs, the edit is committed first and the row loads as an ordinary row.
            bool isEditingRow = this.editingRow == row;
            if (isEditingRow && slot != this.editingRowIndex)
            {
                this.EndEdit();
                isEditingRow = false;
            }
            row.OwningGrid = this;
            row.Index = slot;
            object rowData = this.dataController.GetRecord(slot);
            row.DataContext = rowData;
            List<RowCellMergeItem> merges;
            // merges stays null when this row has no horizontal merges.
            this.rowCellMergeItems.TryGetValue(slot, out merges);
            foreach (DataGridCell cell in row.Cells)
            {
                Column column = cell.OwningColumn;
                // Band columns are skipped entirely.
                if (column.IsBand) continue;
                // Reset first so a merge from a previously shown row does not remain on the cell;
                // if several merges start at this column, the last one in the list wins.
                cell.RowMergeItem = null;
                if (merges != null)
                {
                    foreach (RowCellMergeItem item in merges)
                    {
                        if (item.FromColumn == column) cell.RowMergeItem = item;
                    }
                }
                // The cell being edited keeps its editor when its own row is reloaded in place.
                if (isEditingRow && cell.IsEditing)
                {
                    continue;
                }
                FrameworkElement element = cell.Content as FrameworkElement;
                // A new display element is generated when the cell has none or still holds an
                // editor; otherwise the existing element is refreshed with the new record.
                if (element == null || cell.IsEditing)
                {
                    cell.IsEditing = false;
                    cell.Content = null;
                    cell.Content = column.GenerateElementInternal(row, cell, rowData);
                }
                else
                {
                    column.RefreshCellContent(element, rowData, row, cell);
                }
                // Alignment is reapplied on every load from the column's TextAlign.
                cell.HorizontalContentAlignment = column.TextAlign;
            }
            row.EnsureHeader();
            row.EnsureGridLines();
            this.ApplyRowState(row);

            // RowRendering handlers may set colours in the arguments, which are applied to the row
            // right after.
            var rendering = new DataGridRowRenderingEventArgs(rowData, slot);
            EventHandler<DataGridRowRenderingEventArgs> handler = this.RowRendering;
            if (handler != null)
            {
                handler(this, rendering);
            }
            row.ApplyColors(rendering.BackColor, rendering.TextColor);

            // LoadingRow fires last, after content, grid lines, state and colours are in place.
            EventHandler<DataGridRowEventArgs> loading = this.LoadingRow;
            if (loading != null)
            {
                loading(this, new DataGridRowEventArgs(row));
            }
        }

        private void ApplyRowState(DataGridRow row)
        {
            // The visual state depends only on whether the row's index equals selectedRowIndex.
            VisualStateManager.GoToState(row, row.Index == this.selectedRowIndex ? "Selected" : "Normal", false);
        }

        /// <summary>
        /// 重新载入已显示的一行。
        /// </summary>
        private void RefreshRow(int rowIndex)
        {
            // A row that is not displayed is not reloaded; it picks up the data when it is next
            // loaded.
            DataGridRow row = this.displayData.GetDisplayedElement(rowIndex) as DataGridRow;
            if (row != null)
            {
                this.LoadRow(row, rowIndex);
            }
        }

        /// <summary>
        /// 重新载入所有已显示的行。
        /// </summary>
        private void RefreshRows()
        {
            foreach (DataGridRow row in this.displayData.Rows)
            {
                this.LoadRow(row, row.Index);
            }
        }

        /// <summary>
        /// 已显示的所有行。
        /// </summary>
        internal IEnumerable<DataGridRow> GetAllRows()
        {
            // Returns a copy of the displayed rows rather than the live collection.
            return new List<DataGridRow>(this.displayData.Rows);
        }

        /// <summary>
        /// 行号文本（从 1 开始，加上 <see cref="StartRowIndex"/>），<see cref="GetRowNo"/> 可以修改。
        /// </summary>
        internal string GetRowNoText(DataGridRow row)
        {
            // Negative indexes and the trailing empty row get no number.
            if (row.Index < 0 || row.Index >= this.RowCount)
            {
                return string.Empty;
            }
            // One-based across pages, e.g. StartRowIndex 40 and row index 2 give "43"; GetRowNo
            // handlers may replace it.
            string rowNo = (this.StartRowIndex + row.Index + 1).ToString();
            EventHandler<DataGridGetRowNoEventArgs> handler = this.GetRowNo;
            if (handler != null)
            {
                var args = new DataGridGetRowNoEventArgs(row.DataContext, row.Index, rowNo);
                handler(this, args);
                rowNo = args.RowNo;
            }
            return rowNo;
        }

        public event EventHandler<DataGridGetRowNoEventArgs> GetRowNo;

        public event EventHandler<DataGridRowRenderingEventArgs> RowRendering;

        /// <summary>
        /// 行载入数据之后。
        /// </summary>
        public event EventHandler<DataGridRowEventArgs> LoadingRow;

        /// <summary>
        /// 行是否可以选择：有数据的行（末尾的新增空行不可以）。
        /// </summary>
        internal bool GetRowSelectable(DataGridRow row)
        {
            // Excludes the trailing empty row by comparing with RecordCount.
            return row != null && row.Index >= 0 && row.Index < this.RecordCount;
        }

        /// <summary>
        /// 行是否可以编辑。
        /// </summary>
        internal bool GetRowEnabled(int rowIndex)
        {
            // Editable only in a grid that is not read-only and is enabled; the trailing empty row
            // qualifies too.
            return !this.isReadOnly && this.IsEnabled && rowIndex >= 0;
        }

        /// <summary>
        /// 复选框列在该行是否显示复选框。
        /// </summary>
        internal bool GetRowCheckBoxVisible(int rowIndex, Column column)
        {
            // Covers every slot from 0 to SlotCount - 1, so the trailing empty row shows a
            // checkbox too.
            return rowIndex >= 0 && rowIndex < this.SlotCount;
        }

        /// <summary>
        /// 树形展开的行在某列中的层次和展开状态。
        /// </summary>
        internal bool GetRowColumnExpandInfo(int rowIndex, Column column, out RowColumnExpandInfo info)
        {
            info = null;
            Dictionary<Column, RowColumnExpandInfo> infos;
            // Both lookups must succeed; info stays null otherwise.
            return this.rowExpandInfos.TryGetValue(rowIndex, out infos) && infos.TryGetValue(column, out info);
        }

        /// <summary>
        /// 设置行在某列中的树形层次和展开状态（null 为没有子行）。
        /// </summary>
        internal void SetRowColumnExpandInfo(int rowIndex, Column column, int level, bool? isExpanded)
        {
            Dictionary<Column, RowColumnExpandInfo> infos;
            if (!this.rowExpandInfos.TryGetValue(rowIndex, out infos))
            {
                infos = new Dictionary<Column, RowColumnExpandInfo>();
                this.rowExpandInfos[rowIndex] = infos;
            }
            // Replaces any earlier entry for this row and column, then reloads the row if it is
            // displayed.
            infos[column] = new RowColumnExpandInfo { Level = level, IsExpanded = isExpanded };
            this.RefreshRow(rowIndex);
        }

        public event EventHandler<DataGridRowToggleExpandedEventArgs> RowToggleExpanded;

        /// <summary>
        /// 单击了单元格中的展开/折叠图标。
        /// </summary>
        private bool HandleToggleExpand(DataGridCell cell, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image icon = e.OriginalSource as System.Windows.Controls.Image;
            // Only a click on an Image whose Tag is the int TextColumnBase.CellIconTag counts as a
            // toggle.
            if (icon == null || !(icon.Tag is int) || (int)icon.Tag != TextColumnBase.CellIconTag)
            {
                return false;
            }
            RowColumnExpandInfo info;
            // A row with no expand info or with IsExpanded null has no child rows, so the click
            // falls through to ordinary handling.
            if (!this.GetRowColumnExpandInfo(cell.RowIndex, cell.OwningColumn, out info) || !info.IsExpanded.HasValue)
            {
                return false;
            }
            EventHandler<DataGridRowToggleExpandedEventArgs> handler = this.RowToggleExpanded;
            if (handler != null)
            {
                // Handlers receive the requested state, the inverse of the current one; the grid
                // itself does not change the stored expansion.
                handler(this, new DataGridRowToggleExpandedEventArgs(cell.OwningRow.DataContext, cell.RowIndex, cell.OwningColumn, !info.IsExpanded.Value));
            }
            // Returns true even without a handler, so the caller marks the click handled.
            return true;
        }

        /// <summary>
        /// 横向合并单元格：每一项为 IHashObject，含 rowIndex、fromColumn、toColumn（列名），
        /// 可有 backColor 和 textAlign。
        /// </summary>
        internal void SetRowCellMergeItems(IList items)
        {
            this.rowCellMergeItems.Clear();
            if (items != null)
            {
                foreach (object obj in items)
                {
                    IHashObject item = obj as IHashObject;
                    if (item == null) continue;
                    Column from = this.FindColumn(item.GetValue<string>("fromColumn"));
                    Column to = this.FindColumn(item.GetValue<string>("toColumn"));
                    // Entries that are not IHashObject or name an unknown column are skipped.
                    if (from == null || to == null) continue;
                    RowCellMergeItem mergeItem = new RowCellMergeItem();
                    mergeItem.FromColumn = from;
                    mergeItem.ToColumn = to;
                    mergeItem.DisplayColumnIndex = from.DisplayIndex;
                    mergeItem.BackColor = item.GetValue<string>("backColor");
                    // Defaults to centred when textAlign is absent.
                    mergeItem.TextAlign = (HorizontalAlignment)item.GetValue<int>("textAlign", (int)HorizontalAlignment.Center);
                    // The width sums every visible column whose display index lies between the two
                    // ends inclusive, e.g. widths 80, 60 and 100 at positions 2 to 4 give 240.
                    foreach (Column column in this.columnsInternal.GetVisibleColumns())
                    {
                        if (column.DisplayIndex >= from.DisplayIndex && column.DisplayIndex <= to.DisplayIndex)
                        {
                            mergeItem.MergeWidth += column.ActualWidth;
                        }
                    }
                    // Several merges may share a row, so they are grouped in one list per row
                    // index.
                    int rowIndex = item.GetValue<int>("rowIndex");
                    List<RowCellMergeItem> list;
                    if (!this.rowCellMergeItems.TryGetValue(rowIndex, out list))
                    {
                        list = new List<RowCellMergeItem>();
                        this.rowCellMergeItems[rowIndex] = list;
                    }
                    list.Add(mergeItem);
                }
            }
            // Rows are invalidated even when items is null, so cleared merges disappear from the
            // display.
            this.InvalidateRows();
        }

        /// <summary>
        /// 是否有横向合并的单元格。
        /// </summary>
        internal bool HasCellMerge
        {
            get { return this.rowCellMergeItems.Count > 0; }
        }

        /// <summary>
        /// 为 <see cref="Column.AutoMerge"/> 的列计算相邻相同文本的合并信息。
        /// </summary>
        private void BuildColumnsMergeInfo()
        {
            // Only records are scanned, so the trailing empty row has no merge entry.
            int count = this.RecordCount;
            foreach (Column column in this.columnsInternal)
            {
                // Non-merging columns have their merge info cleared so stale data from an earlier
                // bind is dropped.
                if (!column.AutoMerge)
                {
                    column.MergeInfo = null;
                    continue;
                }
                ColumnCellMergeItem[] items = new ColumnCellMergeItem[count];
                string lastText = null;
                ColumnCellMergeItem first = null;
                for (int i = 0; i < count; i++)
                {
                    string text = column.GetCellText(i);
                    ColumnCellMergeItem item = new ColumnCellMergeItem();
                    // Adjacent rows merge only on equal non-empty text; null or empty text always
                    // starts a new group of span 1. E.g. texts A, A, B, A give spans 2, 0, 1, 1
                    // and group indexes 0, 1, 0, 0, and the second row's FirstItem is the first
                    // row.
                    if (first != null && text == lastText && !string.IsNullOrEmpty(text))
                    {
                        first.Span++;
                        item.FirstItem = first;
                        item.GroupIndex = first.Span - 1;
                    }
                    else
                    {
                        item.Span = 1;
                        first = item;
                        lastText = text;
                    }
                    items[i] = item;
                }
                column.MergeInfo = new ColumnCellMergeInfo { Items = items };
            }
        }

        #endregion

        #region 选择

        /// <summary>
        /// 当前行的行号，没有当前行时为 -1。
        /// </summary>
        public int SelectedRowIndex
        {
            get { return this.selectedRowIndex; }
            set
            {
                // Values outside -1 to SlotCount - 1, e.g. SlotCount or -2, are treated as -1.
                if (value < -1 || value >= this.SlotCount)
                {
                    value = -1;
                }
                // Reassigning the same row returns early and raises no events.
                if (this.selectedRowIndex == value)
                {
                    return;
                }
                // The edit is committed before the index changes so it still targets the row it
                // was opened on.
                this.EndEdit();
                // DoAfterRowChanged runs only when leaving a real row that RaiseChange marked as
                // modified.
                if (this.editingRowModified && this.selectedRowIndex >= 0)
                {
                    this.editingRowModified = false;
                    this.DoAfterRowChanged();
                }
                int old = this.selectedRowIndex;
                this.selectedRowIndex = value;
                this.ScrollIntoView(value);
                // Only the old and new rows need their visual state updated; either may be
                // undisplayed, which gives null.
                DataGridRow oldRow = this.displayData.GetDisplayedElement(old) as DataGridRow;
                if (oldRow != null) this.ApplyRowState(oldRow);
                DataGridRow newRow = this.displayData.GetDisplayedElement(value) as DataGridRow;
                if (newRow != null) this.ApplyRowState(newRow);
                this.RaiseCurrentCellChanged();
                this.RaiseSelectionChanged();
            }
        }

        /// <summary>
        /// 当前行（已显示时）。
        /// </summary>
        public DataGridRow SelectedRow
        {
            get { return this.displayData.GetDisplayedElement(this.selectedRowIndex) as DataGridRow; }
        }

        internal int CurrentSlot
        {
            get { return this.selectedRowIndex; }
        }

        internal int CurrentColumnIndex
        {
            get { return this.currentColumnIndex; }
        }

        /// <summary>
        /// 当前列。
        /// </summary>
        public Column FocusedColumn
        {
            get
            {
                return this.currentColumnIndex >= 0 && this.currentColumnIndex < this.columnsInternal.Count
                    ? this.columnsInternal[this.currentColumnIndex]
                    : null;
            }
        }

        IFocusable IDataGrid.FocusedColumn
        {
            get { return this.FocusedColumn; }
        }

        /// <summary>
        /// 多选列中勾选的行；没有多选列时为当前行。
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                List<object> result = new List<object>();
                // With any multi-select column, checked records are returned in row order;
                // otherwise the result holds at most the current row's record. A new list is built
                // on each read.
                if (this.HasMultiSelectColumn)
                {
                    for (int i = 0; i < this.RecordCount; i++)
                    {
                        IHashObject record = this.GetRowData(i);
                        if (record != null && record.GetValue<bool>(SelectedField)) result.Add(record);
                    }
                }
                else if (this.SelectedRowData != null)
                {
                    result.Add(this.SelectedRowData);
                }
                return result;
            }
        }

        private bool HasMultiSelectColumn
        {
            get
            {
                foreach (Column column in this.columnsInternal)
                {
                    if (column is MultiSelectColumn) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 当前行在多选列中是否被勾选。
        /// </summary>
        public bool SelectedRowSelected
        {
            get
            {
                IHashObject record = this.GetRowData(this.selectedRowIndex);
                return record != null && record.GetValue<bool>(SelectedField);
            }
            set
            {
                // No current row or the trailing empty row leaves the check state unchanged.
                if (this.selectedRowIndex < 0 || this.selectedRowIndex >= this.RecordCount) return;
                this.SetRowSelected(this.selectedRowIndex, value);
                // Reloads the row, updates each multi-select column's select-all checkbox, then
                // raises SelectionChanged.
                this.RefreshRow(this.selectedRowIndex);
                this.RefreshMultiSelectColumns();
                this.RaiseSelectionChanged();
            }
        }

        private void SetRowSelected(int rowIndex, bool value)
        {
            IHashObject record = this.GetRowData(rowIndex);
            if (record != null)
            {
                record[SelectedField] = value;
            }
        }

        /// <summary>
        /// 勾选多选列中所有有数据的行。
        /// </summary>
        public void SelectAll()
        {
            this.SetAllSelected(true);
        }

        public void DeselectAll()
        {
            this.SetAllSelected(false);
        }

        private void SetAllSelected(bool value)
        {
            // Commits any open editor so its cell is redrawn with the new check state.
            this.EndEdit();
            for (int i = 0; i < this.RecordCount; i++)
            {
                // Only rows passing GetRowEnabled change; in a read-only or disabled grid nothing
                // changes, yet rows are still refreshed and events raised.
                if (this.GetRowEnabled(i)) this.SetRowSelected(i, value);
            }
            this.RefreshRows();
            this.RefreshMultiSelectColumns();
            this.RaiseSelectionChanged();
        }

        private void RefreshMultiSelectColumns()
        {
            foreach (Column column in this.columnsInternal)
            {
                MultiSelectColumn multiSelect = column as MultiSelectColumn;
                if (multiSelect != null) multiSelect.RefreshSelectAllCheckBox();
            }
        }

        /// <summary>
        /// 是否所有可以勾选的行都已勾选；hasEnabledRow 返回是否有可以勾选的行。
        /// </summary>
        internal bool GetIsAllSelected(out bool hasEnabledRow)
        {
            hasEnabledRow = false;
            bool result = true;
            for (int i = 0; i < this.RecordCount; i++)
            {
                if (!this.GetRowEnabled(i)) continue;
                hasEnabledRow = true;
                IHashObject record = this.GetRowData(i);
                // One unchecked enabled row makes the result false; with no enabled rows the
                // method also returns false, e.g. for an empty grid.
                if (record == null || !record.GetValue<bool>(SelectedField)) result = false;
            }
            return hasEnabledRow && result;
        }

        /// <summary>
        /// 多选列在当前行的值改变（值写入之前）。
        /// </summary>
        internal void HandleMultiSelectColumnChange(object value)
        {
            this.RaiseSelectionChanged();
        }

        /// <summary>
        /// 多选列的值已写入行数据。
        /// </summary>
        internal void HandleMultiSelectColumnChange(object rowData, object value)
        {
            // The record is located by searching the controller; if it is not found nothing is
            // refreshed.
            int index = this.dataController.IndexOf(rowData);
            if (index >= 0) this.RefreshRow(index);
        }

        /// <summary>
        /// 刷新当前行（多选列的全选状态改变之后），焦点回到该列。
        /// </summary>
        internal void RefreshFocusedRow(Column column)
        {
            this.RefreshRow(this.selectedRowIndex);
        }

        public event EventHandler SelectionChanged;

        public event EventHandler CurrentCellChanged;

        private void RaiseSelectionChanged()
        {
            EventHandler handler = this.SelectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaiseCurrentCellChanged()
        {
            EventHandler handler = this.CurrentCellChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 移到指定列（当前行不变）。
        /// </summary>
        internal bool FocusColumn(Column column)
        {
            if (column == null || column.OwningGrid != this || column.Index < 0)
            {
                return false;
            }
            // With no current row but at least one slot, focusing a column also selects row 0.
            this.SetCurrentCell(this.selectedRowIndex < 0 && this.SlotCount > 0 ? 0 : this.selectedRowIndex, column);
            return this.Focus();
        }

        private void SetCurrentCell(int rowIndex, Column column)
        {
            // A column change commits the edit and raises CurrentCellChanged; the row change
            // follows through SelectedRowIndex, which raises it again when the row also changes.
            if (column != null && column.Index != this.currentColumnIndex)
            {
                this.EndEdit();
                this.currentColumnIndex = column.Index;
                this.ScrollIntoView(column);
                this.RaiseCurrentCellChanged();
            }
            this.SelectedRowIndex = rowIndex;
        }

        private Column GetFirstFocusableColumn()
        {
            foreach (Column column in this.columnsInternal.GetVisibleColumns())
            {
                // Command columns are never chosen as the first current column; null when every
                // visible column is one.
                if (!(column is ICommandColumn)) return column;
            }
            return null;
        }

        /// <summary>
        /// 换页之后让表格获得焦点。
        /// </summary>
        internal void FocusGridAfterPagerRefresh()
        {
            // After a page change, selects row 0 when nothing is selected and the page has rows,
            // then takes focus.
            if (this.SelectedRowIndex < 0 && this.RowCount > 0)
            {
                this.SelectedRowIndex = 0;
            }
            this.Focus();
        }

        /// <summary>
        /// 换页后是否保持当前列可见（为 false 时水平滚动回到开始）。
        /// </summary>
        public bool FocusCurrentColumn { get; set; }

        #endregion

        #region 编辑

        /// <summary>
        /// 正在编辑的行。
        /// </summary>
        internal DataGridRow EditingRow
        {
            get { return this.editingRow; }
        }

        internal int EditingRowIndex
        {
            // Falls back to the current row when nothing is being edited.
            get { return this.editingRow != null ? this.editingRowIndex : this.selectedRowIndex; }
        }

        /// <summary>
        /// 当前单元格进入编辑状态。
        /// </summary>
        public bool BeginEdit()
        {
            return this.BeginEdit(null);
        }

        /// <summary>
        /// editingEventArgs is the event that started editing, or null when it starts from code or
        /// F2.
        /// </summary>
        private bool BeginEdit(RoutedEventArgs editingEventArgs)
        {
            Column column = this.FocusedColumn;
            DataGridRow row = this.SelectedRow;
            // An edit already open returns true without opening another; a missing current column
            // or undisplayed current row returns false.
            if (column == null || row == null || this.editingRow != null)
            {
                return this.editingRow != null;
            }
            // A read-only column, a row that is not editable or a subclass veto stops here before
            // CellBeginEdit is raised.
            if (column.ActualIsReadOnly || !this.GetRowEnabled(row.Index) || !this.DoRowBeginEdit())
            {
                return false;
            }
            object rowData = this.dataController.GetRecord(row.Index);
            EventHandler<DataGridCellBeginEditEventArgs> handler = this.CellBeginEdit;
            if (handler != null)
            {
                var args = new DataGridCellBeginEditEventArgs(rowData, row.Index, column);
                handler(this, args);
                if (args.Cancel) return false;
            }
            DataGridCell cell = row.Cells[column.Index];
            FrameworkElement element = column.GenerateEditingElementInternal(cell, rowData);
            // A column that produces no editor cannot be edited.
            if (element == null)
            {
                return false;
            }
            // The three editing fields are set together only once an editor exists.
            this.editingRow = row;
            this.editingColumn = column;
            this.editingRowIndex = row.Index;
            cell.IsEditing = true;
            cell.Content = element;
            // The column receives the triggering event to prepare the editor, e.g. a mouse click.
            column.PrepareCellForEditInternal(element, editingEventArgs);
            return true;
        }

        /// <summary>
        /// 行进入编辑之前，返回 false 时不编辑。
        /// </summary>
        protected internal virtual bool DoRowBeginEdit()
        {
            return true;
        }

        public event EventHandler<DataGridCellBeginEditEventArgs> CellBeginEdit;

        /// <summary>
        /// 提交正在编辑的单元格。
        /// </summary>
        public bool EndEdit()
        {
            DataGridRow row = this.editingRow;
            Column column = this.editingColumn;
            // Returns true when nothing is open or a commit is already running, so nested calls
            // from change handlers return at once.
            if (row == null || column == null || this.isCommitting)
            {
                return true;
            }
            int rowIndex = this.editingRowIndex;
            DataGridCell cell = row.Cells[column.Index];
            FrameworkElement element = cell.Content as FrameworkElement;
            bool changed = false;
            this.isCommitting = true;
            try
            {
                // 提交时仍是编辑状态，列引发的值改变按正在编辑的行处理
                changed = column.CommitCellEdit(element, rowIndex);
            }
            finally
            {
                // The editing fields are cleared and the cell restored even when the commit
                // throws.
                this.isCommitting = false;
                this.editingRow = null;
                this.editingColumn = null;
                this.editingRowIndex = -1;
                column.IsEditing = false;
                this.RestoreCell(row, cell, rowIndex);
            }
            // The data-modified hook runs only when the column reports a changed value.
            if (changed)
            {
                this.DoAfterDataModified();
            }
            // Returns true whether or not the value changed.
            return true;
        }

        /// <summary>
        /// 取消正在编辑的单元格，恢复原值。
        /// </summary>
        public void CancelEdit()
        {
            DataGridRow row = this.editingRow;
            Column column = this.editingColumn;
            if (row == null || column == null)
            {
                return;
            }
            int rowIndex = this.editingRowIndex;
            DataGridCell cell = row.Cells[column.Index];
            // The fields are cleared before the column cancels, so anything it triggers sees no
            // open edit.
            this.editingRow = null;
            this.editingColumn = null;
            this.editingRowIndex = -1;
            column.CancelCellEditInternal(cell.Content as FrameworkElement);
            this.RestoreCell(row, cell, rowIndex);
        }

        private void RestoreCell(DataGridRow row, DataGridCell cell, int rowIndex)
        {
            cell.IsEditing = false;
            // A display element is regenerated only if the container still shows the edited row; a
            // container now showing another row keeps its own content.
            if (row.Index == rowIndex)
            {
                cell.Content = null;
                cell.Content = cell.OwningColumn.GenerateElementInternal(row, cell, this.dataController.GetRecord(rowIndex));
            }
            // Editing in the last record or the trailing empty row invalidates all rows, e.g. with
            // 5 records, rows 4 and 5 qualify.
            if (rowIndex >= this.RowCount - 1)
            {
                this.InvalidateRows();
            }
        }

        /// <summary>
        /// 重新载入正在编辑的行的其它单元格（值改变之后）。
        /// </summary>
        internal void RefreshEditingRow()
        {
            // Uses the edited row, or the current row when nothing is being edited.
            int rowIndex = this.EditingRowIndex;
            DataGridRow row = this.displayData.GetDisplayedElement(rowIndex) as DataGridRow;
            if (row != null)
            {
                this.LoadRow(row, rowIndex);
            }
        }

        /// <summary>
        /// 重新载入正在编辑的行中某列的单元格。
        /// </summary>
        internal void RefreshEditingRowColumnContent(Column column)
        {
            int rowIndex = this.EditingRowIndex;
            DataGridRow row = this.displayData.GetDisplayedElement(rowIndex) as DataGridRow;
            if (row == null || column == null || column.Index < 0)
            {
                return;
            }
            DataGridCell cell = row.Cells[column.Index];
            object rowData = this.dataController.GetRecord(rowIndex);
            // An open editor is filled again from the record; a display element is refreshed in
            // place.
            if (cell.IsEditing)
            {
                column.InitEditingElementInternal(cell.Content as FrameworkElement, rowData);
            }
            else if (cell.Content is FrameworkElement)
            {
                column.RefreshCellContent((FrameworkElement)cell.Content, rowData, row, cell);
            }
        }

        /// <summary>
        /// 重新载入所有已显示行中某列的单元格。
        /// </summary>
        internal void RefreshColumnContent(Column column)
        {
            if (column == null || column.Index < 0) return;
            foreach (DataGridRow row in this.displayData.Rows)
            {
                DataGridCell cell = row.Cells[column.Index];
                // Cells with an open editor are skipped so the user's input is kept.
                if (!cell.IsEditing && cell.Content is FrameworkElement)
                {
                    column.RefreshCellContent((FrameworkElement)cell.Content, row.DataContext, row, cell);
                }
            }
        }

        /// <summary>
        /// 焦点移到下一个（shift 时为上一个）可编辑的单元格，到行尾时移到下一行。
        /// </summary>
        internal void FocusNextCell(bool shift)
        {
            this.EndEdit();
            List<Column> list = new List<Column>();
            foreach (Column column in this.columnsInternal.GetVisibleColumns())
            {
                // Candidates are visible, editable, non-command columns in visible order.
                if (!column.ActualIsReadOnly && !(column is ICommandColumn)) list.Add(column);
            }
            if (list.Count == 0)
            {
                return;
            }
            // -1 when the current column is not a candidate.
            int position = list.IndexOf(this.FocusedColumn);
            // No current row is treated as row 0.
            int rowIndex = Math.Max(0, this.selectedRowIndex);
            if (shift)
            {
                // Shift moves left, wrapping to the last candidate of the previous row; on the
                // first candidate of row 0 the current cell stays and its editor is reopened.
                if (position > 0)
                {
                    this.SetCurrentCell(rowIndex, list[position - 1]);
                }
                else if (rowIndex > 0)
                {
                    this.SetCurrentCell(rowIndex - 1, list[list.Count - 1]);
                }
            }
            else if (position >= 0 && position < list.Count - 1)
            {
                this.SetCurrentCell(rowIndex, list[position + 1]);
            }
            else
            {
                this.FocusNextRowFirstColumn();
                return;
            }
            this.BeginEdit();
        }

        /// <summary>
        /// 移到下一行的第一个可编辑列；最后一行时移到末尾的新增空行。
        /// </summary>
        protected void FocusNextRowFirstColumn()
        {
            this.EndEdit();
            int next = this.selectedRowIndex + 1;
            // On the last slot nothing moves.
            if (next >= this.SlotCount)
            {
                return;
            }
            Column first = null;
            foreach (Column column in this.columnsInternal.GetVisibleColumns())
            {
                if (!column.ActualIsReadOnly && !(column is ICommandColumn))
                {
                    first = column;
                    break;
                }
            }
            // Without any editable column this falls back to the first non-command visible column,
            // so BeginEdit then declines.
            this.SetCurrentCell(next, first ?? this.GetFirstFocusableColumn());
            this.BeginEdit();
        }

        #endregion

        #region 鼠标和键盘

        internal void OnCellMouseLeftButtonDown(DataGridCell cell, MouseButtonEventArgs e)
        {
            if (cell.OwningColumn == null || cell.RowIndex < 0)
            {
                return;
            }
            // A click on a toggle icon is consumed and does nothing else.
            if (this.HandleToggleExpand(cell, e))
            {
                e.Handled = true;
                return;
            }
            // Read before SetCurrentCell changes it, so only a click on the cell that was already
            // current starts editing.
            bool wasCurrent = cell.IsCurrent;
            // Command columns select the row but never become the current column.
            if (!(cell.OwningColumn is ICommandColumn))
            {
                this.SetCurrentCell(cell.RowIndex, cell.OwningColumn);
            }
            else
            {
                this.SelectedRowIndex = cell.RowIndex;
            }
            EventHandler<DataGridCellClickEventArgs> click = this.CellClick;
            if (click != null)
            {
                click(this, new DataGridCellClickEventArgs(cell.OwningRow.DataContext, cell.RowIndex, cell.OwningColumn));
            }
            // A double click raises RowDoubleClick and skips editing and the multi-select toggle.
            if (e.ClickCount == 2)
            {
                this.RaiseRowDoubleClick();
                e.Handled = true;
                return;
            }
            // Editing starts on a click on the already current cell, or on the first click in a
            // checkbox column.
            if (!cell.IsEditing && (wasCurrent || cell.OwningColumn is CheckBoxColumn))
            {
                if (this.BeginEdit(e))
                {
                    // For checkbox columns the event stays unhandled so the checkbox itself also
                    // receives the click.
                    e.Handled = !(cell.OwningColumn is CheckBoxColumn);
                }
            }
            // With a click-to-toggle multi-select column, a click elsewhere in a data row flips
            // that row's check; clicks on that column itself are left to it.
            MultiSelectColumn multiSelect = this.GetToggleByClickRowColumn();
            if (multiSelect != null && cell.OwningColumn != multiSelect && this.GetRowSelectable(cell.OwningRow))
            {
                this.SelectedRowSelected = !this.SelectedRowSelected;
            }
            this.Focus();
        }

        private MultiSelectColumn GetToggleByClickRowColumn()
        {
            foreach (Column column in this.columnsInternal)
            {
                MultiSelectColumn multiSelect = column as MultiSelectColumn;
                if (multiSelect != null && multiSelect.ToggleByClickRow && !multiSelect.ActualIsReadOnly) return multiSelect;
            }
            return null;
        }

        internal void OnRowMouseLeftButtonDown(DataGridRow row, MouseButtonEventArgs e)
        {
            // A negative index is ignored; otherwise the row is selected, a double click raises
            // RowDoubleClick and the grid takes focus.
            if (row.Index < 0)
            {
                return;
            }
            this.SelectedRowIndex = row.Index;
            if (e.ClickCount == 2)
            {
                this.RaiseRowDoubleClick();
            }
            this.Focus();
        }

        internal void OnRowMouseEnter(DataGridRow row)
        {
            var args = new DataGridRowMouseEnterEventArgs(row.DataContext, row.Index);
            this.DoRowMouseEnter(args);
            // A hint is applied only when a handler set a non-empty one.
            if (!string.IsNullOrEmpty(args.Hint))
            {
                UIUtils.SetHint(row, args.Hint);
            }
        }

        /// <summary>
        /// 鼠标移到行上，引发 <see cref="RowMouseEnter"/>。
        /// </summary>
        protected internal virtual void DoRowMouseEnter(DataGridRowMouseEnterEventArgs e)
        {
            EventHandler<DataGridRowMouseEnterEventArgs> handler = this.RowMouseEnter;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<DataGridRowMouseEnterEventArgs> RowMouseEnter;

        private void RaiseRowDoubleClick()
        {
            if (this.selectedRowIndex < 0 || this.selectedRowIndex >= this.RecordCount)
            {
                return;
            }
            EventHandler handler = this.RowDoubleClick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler RowDoubleClick;

        public event EventHandler<DataGridCellClickEventArgs> CellClick;

        public event EventHandler<DataGridRowKeyDownEventArgs> RowKeyDown;

        /// <summary>
        /// 在表格上单击右键；Cancel 后不显示默认菜单。
        /// </summary>
        public new event EventHandler<DataGridContextMenuEventArgs> ContextMenu;

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            EventHandler<DataGridContextMenuEventArgs> handler = this.ContextMenu;
            // Runs only when a handler exists and nothing handled the click earlier; Cancel marks
            // the click handled.
            if (handler != null && !e.Handled)
            {
                var args = new DataGridContextMenuEventArgs(e.GetPosition(this));
                handler(this, args);
                e.Handled = args.Cancel;
            }
        }

        protected override void DoKeyDown(KeyEventArgs e)
        {
            // RowKeyDown handlers run first and can suppress the grid's own key handling.
            this.DoRowKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            int rowIndex = this.selectedRowIndex;
            switch (e.Key)
            {
                case Key.Up:
                    if (rowIndex > 0)
                    {
                        this.SelectedRowIndex = rowIndex - 1;
                        e.Handled = true;
                    }
                    break;
                case Key.Down:
                    // Down can reach the trailing empty row because the limit is SlotCount.
                    if (rowIndex + 1 < this.SlotCount)
                    {
                        this.SelectedRowIndex = rowIndex + 1;
                        e.Handled = true;
                    }
                    break;
                case Key.PageUp:
                    // Steps one screen minus one row, at least 1, clamped to row 0; e.g. 10 rows
                    // shown and row 25 go to 16.
                    this.SelectedRowIndex = Math.Max(0, rowIndex - Math.Max(1, this.displayData.NumDisplayedScrollingElements - 1));
                    e.Handled = true;
                    break;
                case Key.PageDown:
                    // Same step forward, clamped to the last slot, which may be the trailing empty
                    // row.
                    this.SelectedRowIndex = Math.Min(this.SlotCount - 1, rowIndex + Math.Max(1, this.displayData.NumDisplayedScrollingElements - 1));
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (this.editingRow != null)
                    {
                        this.CancelEdit();
                        e.Handled = true;
                    }
                    break;
                case Key.F2:
                    e.Handled = this.BeginEdit();
                    break;
                case Key.Enter:
                    // In read-only or paged grids Enter acts as a double click; otherwise it moves
                    // to the next editable cell, backwards with Shift.
                    if (this.IsReadOnly || this.HasPager)
                    {
                        this.RaiseRowDoubleClick();
                        e.Handled = true;
                    }
                    else
                    {
                        this.FocusNextCell(KeyboardUtils.IsShiftKeyDown);
                        e.Handled = true;
                    }
                    break;
                case Key.Tab:
                    // Tab is taken over only while a cell is being edited in an editable grid;
                    // otherwise it reaches the base handler.
                    if (!this.IsReadOnly && this.editingRow != null)
                    {
                        this.FocusNextCell(KeyboardUtils.IsShiftKeyDown);
                        e.Handled = true;
                    }
                    break;
            }
            // Keys the grid did not handle go to the base class.
            if (!e.Handled)
            {
                base.DoKeyDown(e);
            }
        }

        /// <summary>
        /// 在行上按键，引发 <see cref="RowKeyDown"/>；设置 Handled 后表格不再处理该键。
        /// </summary>
        protected internal virtual void DoRowKeyDown(KeyEventArgs e)
        {
            EventHandler<DataGridRowKeyDownEventArgs> handler = this.RowKeyDown;
            if (handler != null)
            {
                handler(this, new DataGridRowKeyDownEventArgs(this.SelectedRowData, this.selectedRowIndex, e));
            }
        }

        protected override bool GetCanFocus()
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// 行载入数据时的参数。
    /// </summary>
    public class DataGridRowEventArgs : EventArgs
    {
        public DataGridRowEventArgs(DataGridRow row)
        {
            this.Row = row;
        }

        public DataGridRow Row { get; private set; }
    }
}
