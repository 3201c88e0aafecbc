/*
 * Grid cell control that links to its row and column and derives its grid, indexes and current
 * state from them. On template application it captures the RightGridLine part and its original
 * fill, then calls EnsureGridLine. The grid can also call EnsureGridLine with the last visible
 * column and the last visible frozen column, to toggle the line and swap in the frozen-line brush.
 * A left mouse press that is not already handled is passed to the grid's
 * OnCellMouseLeftButtonDown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 表格的单元格，内容由所在列 <see cref="Column"/> 生成。
    /// 模板部件：RightGridLine（Rectangle，右侧表格线）。
    /// </summary>
    public class DataGridCell : ContentControl
    {
        private Rectangle rightGridLine;
        /// <summary>
        /// The template's own fill, kept so the line can return to it after the frozen-line brush
        /// was used.
        /// </summary>
        private Brush rightGridLineFill;

        public DataGridCell()
        {
            this.DefaultStyleKey = typeof(DataGridCell);
            // Cells are skipped by Tab navigation.
            this.IsTabStop = false;
            this.MouseLeftButtonDown += this.DataGridCell_MouseLeftButtonDown;
        }

        internal DataGridRow OwningRow { get; set; }

        internal Column OwningColumn { get; set; }

        internal DataGrid OwningGrid
        {
            // Null until the cell is attached to a row that belongs to a grid.
            get { return this.OwningRow != null ? this.OwningRow.OwningGrid : null; }
        }

        /// <summary>
        /// Like ColumnIndex, this is -1 while the cell is not attached.
        /// </summary>
        internal int RowIndex
        {
            get { return this.OwningRow == null ? -1 : this.OwningRow.Index; }
        }

        internal int ColumnIndex
        {
            get { return this.OwningColumn == null ? -1 : this.OwningColumn.Index; }
        }

        /// <summary>
        /// 是否是表格的当前单元格。
        /// </summary>
        internal bool IsCurrent
        {
            get
            {
                DataGrid grid = this.OwningGrid;
                // Example: with CurrentSlot 3 and CurrentColumnIndex 2, only the cell at row index
                // 3 and column index 2 is current; a detached cell (row index -1) never is.
                return grid != null && this.RowIndex != -1 && grid.CurrentSlot == this.RowIndex && grid.CurrentColumnIndex == this.ColumnIndex;
            }
        }

        /// <summary>
        /// 单元格正在编辑（内容是编辑元素）。
        /// </summary>
        internal bool IsEditing { get; set; }

        /// <summary>
        /// 该单元格是本行一组横向合并单元格的第一个。
        /// </summary>
        internal bool HasRowMerge
        {
            get { return this.RowMergeItem != null; }
        }

        /// <summary>
        /// Zero when the cell heads no merge group.
        /// </summary>
        internal double RowMergeWidth
        {
            get { return this.RowMergeItem != null ? this.RowMergeItem.MergeWidth : 0; }
        }

        internal RowCellMergeItem RowMergeItem { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.rightGridLine = this.GetTemplateChild("RightGridLine") as Rectangle;
            if (this.rightGridLine != null)
            {
                this.rightGridLineFill = this.rightGridLine.Fill;
            }
            // A cell whose template applies before it is linked to a grid and column skips this
            // step; its line keeps the template defaults until EnsureGridLine is called.
            if (this.OwningGrid != null && this.OwningColumn != null)
            {
                this.EnsureGridLine(this.OwningGrid.ColumnsInternal.LastVisibleColumn, this.OwningGrid.ColumnsInternal.LastVisibleFrozenColumn);
            }
        }

        /// <summary>
        /// 按表格线设置显示右侧表格线；最后一个冻结列用冻结线颜色。
        /// </summary>
        internal void EnsureGridLine(Column lastVisibleColumn, Column lastVisibleFrozenColumn)
        {
            DataGrid grid = this.OwningGrid;
            // Without the template part or a grid there is nothing to adjust.
            if (this.rightGridLine == null || grid == null)
            {
                return;
            }
            bool vertical = grid.GridLinesVisibility == DataGridGridLinesVisibility.All
                || grid.GridLinesVisibility == DataGridGridLinesVisibility.Vertical;
            // 没有填充列时最后一列不需要右侧表格线
            if (this.OwningColumn == lastVisibleColumn && !grid.ColumnsInternal.FillerColumn.IsActive)
            {
                vertical = false;
            }
            Visibility visibility = vertical ? Visibility.Visible : Visibility.Collapsed;
            // Visibility and Fill are written only when they differ, which avoids needless
            // property sets.
            if (this.rightGridLine.Visibility != visibility)
            {
                this.rightGridLine.Visibility = visibility;
            }
            // Example: with columns A and B frozen and C and D scrolling, only B's line gets
            // FrozenLineBrush. The null check stops a cell without a column from matching when
            // there is no frozen column.
            Brush fill = lastVisibleFrozenColumn != null && lastVisibleFrozenColumn == this.OwningColumn
                ? DataGrid.FrozenLineBrush
                : this.rightGridLineFill;
            if (this.rightGridLine.Fill != fill)
            {
                this.rightGridLine.Fill = fill;
            }
        }

        private void DataGridCell_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGrid grid = this.OwningGrid;
            // Presses already marked handled by the cell's content are not forwarded.
            if (grid != null && !e.Handled)
            {
                grid.OnCellMouseLeftButtonDown(this, e);
            }
        }
    }

    /// <summary>
    /// 一行的单元格，按列的 <see cref="Column.Index"/> 排列。
    /// </summary>
    public class DataGridCellCollection : System.Collections.ObjectModel.Collection<DataGridCell>
    {
    }
}
