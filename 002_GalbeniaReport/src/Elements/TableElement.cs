/*
 * Holds a table's rows and derives the table's size and layout from them. ActualHeight sums row
 * heights, and RefreshLayout lays out the rows first and then every cell of every row. The drag
 * methods take a mouse position from the editor, move the matching cell edges row by row, and then
 * widen or re-lay the table. Rows belong to the table through RowCollection(this), and Clone
 * copies the rows one at a time and points each copy at the new table.
 */
using System;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 表格元素：由行(Row)组成，行由单元格(Cell)组成。
    /// X、Y 为表格左上角，Height 为表格在页明细中占用的高度(不小于各行高度之和)，
    /// 各行自上而下紧接排列。
    /// </summary>
    public class TableElement : BandElement
    {
        /// <summary>
        /// Created with this table as owner in both constructors and never replaced, so Rows always
        /// returns the same collection.
        /// </summary>
        private RowCollection rows;
        private bool printBlankLine;
        /// <summary>
        /// Starts at 0 and is not carried over by the copy constructor.
        /// </summary>
        private double footerRowsHeight;

        public TableElement()
        {
            rows = new RowCollection(this);
        }

        /// <summary>
        /// 复制表格的位置、大小和设置，不复制行
        /// </summary>
        internal TableElement(TableElement tableElement)
            : base(tableElement)
        {
            // The copy starts with an empty row collection that Clone fills; of this class's own
            // settings, only PrintBlankLine is copied.
            rows = new RowCollection(this);
            printBlankLine = tableElement.PrintBlankLine;
        }

        /// <summary>
        /// 表格的行
        /// </summary>
        public RowCollection Rows
        {
            get { return rows; }
        }

        /// <summary>
        /// 明细行打印完后，是否用空行填满表格的剩余高度
        /// </summary>
        [DefaultValue(false)]
        public bool PrintBlankLine
        {
            get { return printBlankLine; }
            set { printBlankLine = value; }
        }

        /// <summary>
        /// 表尾行的总高度，生产表格内容时得出
        /// </summary>
        internal double FooterRowsHeight
        {
            get { return footerRowsHeight; }
            set { footerRowsHeight = value; }
        }

        /// <summary>
        /// 表格占用区域的下边(Y + Height)
        /// </summary>
        internal double Bottom
        {
            get { return Y + Height; }
        }

        /// <summary>
        /// 各行高度之和，不含Dash行
        /// </summary>
        internal double ActualHeight()
        {
            return ActualHeight(false);
        }

        /// <summary>
        /// 各行高度之和
        /// </summary>
        /// <param name="containDashRow">是否包含Dash行(只在设计时显示的行)</param>
        internal double ActualHeight(bool containDashRow)
        {
            double height = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                // Example: rows of 8 and 8 plus a dash row of 5 give 16, or 21 with
                // containDashRow.
                if (rows[i].IsDashRow && !containDashRow)
                    continue;
                height += rows[i].ActualHeight();
            }
            return height;
        }

        /// <summary>
        /// 重新排列各行及各单元格，得出合并单元格的大小和边框
        /// </summary>
        /// <param name="isDefautTable">是否默认表格(见 Cell.RefreshLayout)</param>
        internal void RefreshLayout(bool isDefautTable)
        {
            // Row layout runs before any cell is refreshed, and the cell pass covers every row,
            // dash rows included.
            rows.RefreshLayout();
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    rows[i].Cells[j].RefreshLayout(isDefautTable);
                }
            }
        }

        /// <summary>
        /// 按比例缩放各列，使表格宽度为 tableWidth，再重新排列
        /// </summary>
        internal void RefreshLayoutByTableWidth(double tableWidth, bool isDefautTable)
        {
            // 先得出当前的表格宽度(最宽的行)
            rows.RefreshLayout();
            // A zero width leaves the columns unscaled and avoids a division by zero; the final
            // RefreshLayout still runs.
            if (Width > 0)
            {
                // Example: a table 150 wide asked to become 180 gives a ratio of 1.2, applied to
                // every row.
                double widthRatio = tableWidth / Width;
                for (int i = 0; i < rows.Count; i++)
                {
                    rows[i].RefreshLayoutByRowWidth(widthRatio);
                }
            }
            RefreshLayout(isDefautTable);
        }

        /// <summary>
        /// 表格占满所在区域中自表格顶部以下的部分
        /// </summary>
        /// <param name="bandTop">区域的顶部</param>
        /// <param name="bandHeight">区域的高度</param>
        internal void ChangeTableHeightByBands(double bandTop, double bandHeight)
        {
            // Example: a band starting at 20 with height 100 and a table at Y 35 give Height 85,
            // so Bottom equals the band's bottom at 120.
            Height = bandTop + bandHeight - Y;
        }

        /// <summary>
        /// 拖动竖线改变列宽：与所拖单元格的左边(IsRightAndBottom 时为右边)对齐的各单元格边线移到 lineX
        /// </summary>
        /// <param name="isSingleRow">只改所拖单元格所在的行</param>
        /// <param name="lineX">竖线的位置(像素)</param>
        /// <param name="screenDpiWidth">屏幕横向DPI</param>
        /// <param name="leadDragedCell">所拖的单元格</param>
        internal void DragLineToRefreshCellsWidth(bool isSingleRow, double lineX, double screenDpiWidth, ref LeadDrogedCell leadDragedCell)
        {
            // The edge is read once from the dragged cell before any row changes, so every row
            // compares against the original line.
            double x = GetDragLineX(leadDragedCell);
            double width = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                if (isSingleRow && i != leadDragedCell.RowIndex)
                    continue;
                double rowWidth = 0;
                rows[i].DropLineToRefreshCellsWidth(lineX, screenDpiWidth, this, x, ref rowWidth, ref leadDragedCell);
                // Each row reports its new width, and the table keeps the widest.
                width = Math.Max(width, rowWidth);
            }
            // When only one row changes, the table width stays as it was, even if that row grew.
            if (!isSingleRow)
                Width = width;
        }

        /// <summary>
        /// 竖线可左右拖动的范围：左边为线左侧单元格的最小宽度，右边为线右侧单元格的最小宽度
        /// </summary>
        internal void CalculateDragMoveSpace(ref double leftSpace, ref double rightSpace, ref LeadDrogedCell leadDragedCell)
        {
            double x = GetDragLineX(leadDragedCell);
            // MaxValue means that no row has limited this side yet; if it is still MaxValue after
            // all rows, it becomes 0.
            leftSpace = double.MaxValue;
            rightSpace = double.MaxValue;
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].CalculateXSpace(x, ref leftSpace, ref rightSpace);
            }
            if (leftSpace == double.MaxValue) leftSpace = 0;
            if (rightSpace == double.MaxValue) rightSpace = 0;
        }

        /// <summary>
        /// 拖动横线改变行高：所拖行的下边移到 lineY
        /// </summary>
        /// <param name="lineY">横线的位置(像素)</param>
        /// <param name="screenDpiHeight">屏幕纵向DPI</param>
        /// <param name="leadDragedCell">所拖的单元格(其行为所拖行)</param>
        internal void DragLineToRefreshCellHeight(double lineY, double screenDpiHeight, ref LeadDrogedCell leadDragedCell)
        {
            // An out-of-range row index makes the drag do nothing.
            if (leadDragedCell.RowIndex < 0 || leadDragedCell.RowIndex >= rows.Count)
                return;
            Row row = rows[leadDragedCell.RowIndex];
            // The factor 25.4 converts lineY from pixels to millimetres, and the row's current
            // bottom is then subtracted. Example: lineY 480 at 96 DPI is 127; a row at Y 100 with
            // height 20 gets a deltaY of 7.
            double deltaY = 25.4 * lineY / screenDpiHeight - (row.Y + row.ActualHeight());
            row.SetAllCellOrgHeight(deltaY);
            // Lays out the whole table again with the new cell heights.
            RefreshLayout(false);
        }

        /// <summary>
        /// Gives the dragged cell's left edge, or its right edge X + OrigWidth when
        /// IsRightAndBottom is set; the indexes are used exactly as given.
        /// </summary>
        private double GetDragLineX(LeadDrogedCell leadDragedCell)
        {
            Cell cell = rows[leadDragedCell.RowIndex].Cells[leadDragedCell.ColumnIndex];
            return leadDragedCell.IsRightAndBottom ? cell.X + cell.OrigWidth : cell.X;
        }

        internal override ReportElement Clone()
        {
            TableElement tableElement = new TableElement(this);
            for (int i = 0; i < rows.Count; i++)
            {
                // Each row is copied with Row(Row) and then pointed at the new table, so the clone
                // never refers back to this one.
                Row row = new Row(rows[i]);
                tableElement.Rows.Add(row);
                row.TableElement = tableElement;
            }
            return tableElement;
        }

        internal override ReportControl CreateControl()
        {
            // Each call makes a new TableControl and replaces the stored ReportControl.
            TableControl tableControl = new TableControl(this);
            ReportControl = tableControl;
            return tableControl;
        }

        /// <summary>
        /// 逐行绘制；单元格绘制各自的边框
        /// </summary>
        internal override void Render(Device device)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].Render(device);
            }
        }
    }
}
