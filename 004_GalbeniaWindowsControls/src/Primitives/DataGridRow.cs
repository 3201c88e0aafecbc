/*
 * Draws one grid row. It keeps its own list of cells, one per grid column in column order, plus a
 * lazily created filler cell bound to the grid's filler column. BuildCells creates these cells and
 * places them in the CellsPresenter template part. When a new template is applied, the same cell
 * objects are moved into the new presenter, so the cells outlive template changes. EnsureHeader
 * and EnsureGridLines copy the owning grid's row-number and grid-line settings into the template
 * parts, and do nothing until both OwningGrid and the template are present. Mouse presses and
 * mouse entry are forwarded to the owning grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 表格的一行。
    /// 模板部件：CellsPresenter（DataGridCellsPresenter）、RowHeader（ContentControl，行号）、
    /// BottomGridLine（Rectangle，底部表格线）。
    /// </summary>
    public class DataGridRow : System.Windows.Controls.Control
    {
        private DataGridCellsPresenter cellsPresenter;
        private ContentControl headerCell;
        private Rectangle bottomGridLine;
        /// <summary>
        /// Owned by the row and kept separate from the presenter's children, so a new template can
        /// be filled from it without rebuilding the cells.
        /// </summary>
        private DataGridCellCollection cells = new DataGridCellCollection();
        /// <summary>
        /// Created on first read of FillerCell.
        /// </summary>
        private DataGridCell fillerCell;

        public DataGridRow()
        {
            this.DefaultStyleKey = typeof(DataGridRow);
            this.IsTabStop = false;
            // -1 marks a row that has no data row yet; DataGridRow_MouseEnter ignores rows in this
            // state.
            this.Index = -1;
            this.MouseEnter += this.DataGridRow_MouseEnter;
        }

        /// <summary>
        /// BuildCells reads this without a null check, so it must be set before the cells are
        /// built.
        /// </summary>
        internal DataGrid OwningGrid { get; set; }

        /// <summary>
        /// 行号（当前页内），没有数据行时为 -1。
        /// </summary>
        public int Index { get; internal set; }

        /// <summary>
        /// 行在显示区中的位置，与 <see cref="Index"/> 相同。
        /// </summary>
        internal int Slot
        {
            get { return this.Index; }
        }

        /// <summary>
        /// 行号，同 <see cref="Index"/>。
        /// </summary>
        public int GetIndex()
        {
            return this.Index;
        }

        /// <summary>
        /// 行头显示的内容（默认为行号）。
        /// </summary>
        public object Header
        {
            // Until the template supplies RowHeader, the getter returns null and the setter is
            // ignored; EnsureHeader replaces the content with the row number while ShowRowNo is
            // on.
            get { return this.headerCell != null ? this.headerCell.Content : null; }
            set
            {
                if (this.headerCell != null)
                {
                    this.headerCell.Content = value;
                }
            }
        }

        /// <summary>
        /// 按列序号排列的单元格。
        /// </summary>
        public DataGridCellCollection Cells
        {
            get { return this.cells; }
        }

        /// <summary>
        /// 最后一列右侧剩余空间的单元格。
        /// </summary>
        internal DataGridCell FillerCell
        {
            get
            {
                // The filler starts collapsed and ignores hit testing; if OwningGrid is still null
                // on first read, its column stays unset until BuildCells assigns it.
                if (this.fillerCell == null)
                {
                    this.fillerCell = new DataGridCell();
                    this.fillerCell.OwningRow = this;
                    this.fillerCell.Visibility = Visibility.Collapsed;
                    this.fillerCell.IsHitTestVisible = false;
                    if (this.OwningGrid != null)
                    {
                        this.fillerCell.OwningColumn = this.OwningGrid.ColumnsInternal.FillerColumn;
                    }
                }
                return this.fillerCell;
            }
        }

        /// <summary>
        /// 行头（行号），模板中没有时为 null。
        /// </summary>
        internal ContentControl HeaderCell
        {
            get { return this.headerCell; }
        }

        internal DataGridCellsPresenter CellsPresenter
        {
            get { return this.cellsPresenter; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A WPF element can have only one visual parent, so the cells must be detached from
            // the old presenter before the new one can take them.
            if (this.cellsPresenter != null)
            {
                this.cellsPresenter.Children.Clear();
            }
            this.cellsPresenter = this.GetTemplateChild("CellsPresenter") as DataGridCellsPresenter;
            this.headerCell = this.GetTemplateChild("RowHeader") as ContentControl;
            this.bottomGridLine = this.GetTemplateChild("BottomGridLine") as Rectangle;
            if (this.cellsPresenter != null)
            {
                this.cellsPresenter.OwningRow = this;
                // Existing cells go back in column order and the filler goes last, so it always
                // sits after the real columns.
                foreach (DataGridCell cell in this.cells)
                {
                    this.cellsPresenter.Children.Add(cell);
                }
                this.cellsPresenter.Children.Add(this.FillerCell);
            }
            this.EnsureHeader();
            this.EnsureGridLines();
        }

        /// <summary>
        /// 按表格的列重建单元格（列改变之后）。
        /// </summary>
        internal void BuildCells()
        {
            // Both the presenter and the list are emptied first; a grid with 3 columns ends with 3
            // cells and 4 presenter children, the filler being the fourth.
            if (this.cellsPresenter != null)
            {
                this.cellsPresenter.Children.Clear();
            }
            this.cells.Clear();
            foreach (Column column in this.OwningGrid.ColumnsInternal)
            {
                DataGridCell cell = new DataGridCell();
                cell.OwningRow = this;
                cell.OwningColumn = column;
                if (column.IsBand)
                {
                    // 列组没有单元格内容
                    cell.Visibility = Visibility.Collapsed;
                }
                // Band cells are still added, so position i in Cells always matches column i of
                // ColumnsInternal.
                this.cells.Add(cell);
                if (this.cellsPresenter != null)
                {
                    this.cellsPresenter.Children.Add(cell);
                }
            }
            // Assigned again here in case the filler was created while OwningGrid was still null.
            this.FillerCell.OwningColumn = this.OwningGrid.ColumnsInternal.FillerColumn;
            if (this.cellsPresenter != null)
            {
                this.cellsPresenter.Children.Add(this.FillerCell);
            }
        }

        internal void EnsureFillerVisibility()
        {
            if (this.cellsPresenter != null)
            {
                this.cellsPresenter.EnsureFillerVisibility();
            }
        }

        /// <summary>
        /// 行头显示行号。
        /// </summary>
        internal void EnsureHeader()
        {
            if (this.headerCell == null || this.OwningGrid == null)
            {
                return;
            }
            bool show = this.OwningGrid.ShowRowNo;
            this.headerCell.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            if (show)
            {
                this.headerCell.Content = this.OwningGrid.GetRowNoText(this);
                // A width of 0 or less leaves the header's current Width untouched.
                if (this.OwningGrid.RowHeaderWidth > 0)
                {
                    this.headerCell.Width = this.OwningGrid.RowHeaderWidth;
                }
            }
        }

        internal void EnsureGridLines()
        {
            if (this.bottomGridLine == null || this.OwningGrid == null)
            {
                return;
            }
            // Only All and Horizontal show the bottom line; every other setting hides it.
            bool horizontal = this.OwningGrid.GridLinesVisibility == DataGridGridLinesVisibility.All
                || this.OwningGrid.GridLinesVisibility == DataGridGridLinesVisibility.Horizontal;
            this.bottomGridLine.Visibility = horizontal ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 设置整行的背景和文本颜色（颜色字符串，空为默认）。
        /// </summary>
        internal void ApplyColors(string backColor, string textColor)
        {
            // A null or empty string clears the local value, so the style or inherited brush
            // applies again; any other string is converted by ColorUtils.CreateSolidColorBrush.
            if (string.IsNullOrEmpty(backColor))
            {
                this.ClearValue(BackgroundProperty);
            }
            else
            {
                this.Background = ColorUtils.CreateSolidColorBrush(backColor);
            }
            if (string.IsNullOrEmpty(textColor))
            {
                this.ClearValue(ForegroundProperty);
            }
            else
            {
                this.Foreground = ColorUtils.CreateSolidColorBrush(textColor);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Only presses that the base handling and child elements left unhandled reach the
            // grid.
            if (this.OwningGrid != null && !e.Handled)
            {
                this.OwningGrid.OnRowMouseLeftButtonDown(this, e);
            }
        }

        private void DataGridRow_MouseEnter(object sender, MouseEventArgs e)
        {
            // Rows with an Index below 0 do not report hovering to the grid.
            if (this.OwningGrid != null && this.Index >= 0)
            {
                this.OwningGrid.OnRowMouseEnter(this);
            }
        }
    }
}
