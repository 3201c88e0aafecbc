/*
 * Represents one row of a report table: an ordered list of cells laid out left to right, plus
 * flags and indexes set by layout and rendering. Layout methods derive the row's Width and Height
 * from each cell's OrigWidth and OrigHeight. Designer helpers move a column boundary by matching
 * cell edges within 0.1 units. They also apply border colour, kind, width or visibility to
 * selected cells, and through TableElement carry that change to cells under a row span, to the row
 * below and to the right-hand neighbour. Rendering passes each visible cell through the shared
 * Engine instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Report.Devices;
using Galbenia.Report.Kernel;
using Galbenia.Data;
using Galbenia.Report.Common;
using System.Windows.Browser;
using Comparison=System.Comparison<Galbenia.Report.Elements.Cell>;

namespace Galbenia.Report.Elements
{
    /// <summary>Represents the class that identifies the boundaries of a row</summary>
    public class Row : BandElement,IPrepareRenderData3
    {
        #region Fileds

        bool fixedHeight = false;
        /// <summary>
        /// The row owns this collection. Both constructors create it with this row as owner, so
        /// InsertCell points every added cell back here.
        /// </summary>
        CellCollection cells;
        private bool isDashRow = false;
        private bool isTotalRow;
        double iniHeightValue;
        string expandSizeGroup;
        bool isExpandDynamicRow;
        bool needAccountTotal = false;
        RowType rowType = RowType.Detail;
        int masterIndex;
        int templatePageIndex;
        bool isLastContentRow;
        bool isLastDesignRow;
        private bool isLastRow;
        private int index;
        private double expandedHeight;
        private TableElement tableElement;
         private int dataRowIndex;
        #endregion

        #region Ctors

        /// <summary>Initializes a new instance of the Row class</summary>
        public Row()
        {
            cells = new CellCollection(this);
            // A new row starts 5 units tall until RefreshLayout recomputes Height from its cells.
            Height = 5;
        }

        /// <summary>Clone of some attribute values of the specified Row</summary>
        /// <param name="row">The specified Row object.</param>
        internal Row(Row row) :
            base(row)
        {
            cells = new CellCollection(this);
   
            // Sorts the source row's own Cells list by X in place, so the source's order changes
            // too. The copies then keep the same left-to-right order, and index i matches list
            // position.
            row.Cells.Sort(CellSort);
            for (int i = 0; i < row.cells.Count; i++)
            {
                Cell cell = new Cell(row.cells[i]);
                cell.ColumnIndex = row.cells[i].ColumnIndex;
                cells.InsertCell(i,cell);
            }

            // Beyond what the base copy and the copied cells carry, only these four values are
            // taken over. Other Row fields, such as Index, TableElement, IsDashRow and
            // ExpandSizeGroup, keep their defaults in the new row.
            this.fixedHeight = row.fixedHeight;
            this.IsLastDesignRow = row.IsLastDesignRow;
            this.RowType = row.RowType;
            this.IsTotalRow = row.IsTotalRow;
        }

        #endregion

        #region Proprerties

        /// <summary>Gets or sets the value of whether the current Row is a dash row</summary>
        public bool IsDashRow
        {
            get
            {
                return isDashRow;
            }
            set
            {
                isDashRow = value;
            }
        }

        /// <summary>Gets or sets the value of whether the current Row is total</summary>
        public bool IsTotalRow
        {
            get { return isTotalRow; }
            set { isTotalRow = value;}
        }

        /// <summary>Gets or sets the initial height value of the current Row</summary>
        internal double IniHeightValue
        {
            get { return iniHeightValue; }
            set { iniHeightValue = value; }
        }

        /// <summary>Gets or sets whether the current row should be fix height
        /// <para>The default value is False</para>
        /// </summary>
        public bool FixedHeight
        {
            get
            {
                return fixedHeight;
            }
            set
            {
                fixedHeight = value;
            }
        }

        /// <summary>Gets the collection of the cells in the current row</summary>
        public CellCollection Cells
        {
            get
            {
                return cells;
            }
        }

        /// <summary>Gets or sets the expand size group of the current row</summary>
        public string ExpandSizeGroup
        {
            get { return expandSizeGroup; }
            set { expandSizeGroup = value; }
        }

        /// <summary>Gets or sets whether the current row is an expanding dynamic row</summary>
        public bool IsExpandDynamicRow
        {
            get { return isExpandDynamicRow; }
            set { isExpandDynamicRow = value; }
        }

        /// <summary>Returns a value of whether the row needs to do total</summary>
        public bool NeedAccountTotal
        {
            get { return needAccountTotal; }
            set { needAccountTotal = value; }
        }

        /// <summary>Gets or sets the RowType of this row
        /// <para>The default value is RowType.Detail</para>
        /// </summary>
        internal RowType RowType
        {
            get { return rowType; }
            set { rowType = value; }
        }

        /// <summary>Gets or sets current Row masterIndex</summary>
        internal int MasterIndex
        {
            get { return masterIndex; }
            set { masterIndex = value; }
        }

        
        internal int TemplatePageIndex
        {
            get { return templatePageIndex; }
            set { templatePageIndex = value; }
        }

        /// <summary>Gets or sets current Row IsLastContentRow</summary>
        internal bool IsLastContentRow
        {
            get { return isLastContentRow; }
            set { isLastContentRow = value; }
        }

        internal bool IsLastDesignRow
        {
            get { return isLastDesignRow; }
            set { isLastDesignRow = value; }
        }

        internal bool IsLastRow   //最后一行和结课最后一行不一样，因为列表末尾行后面会有一个总结行
        {
            get { return isLastRow; }
            set { isLastRow = value; }
        }
        internal int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>Gets or sets current row data row index</summary>
        internal int DataRowIndex
        {
            get { return dataRowIndex; }
            set { dataRowIndex = value; }
        }

        internal double ExpandedHeight
        {
            get { return expandedHeight; }
            set { expandedHeight = value; }
        }


        internal TableElement TableElement
        {
            get { return tableElement; }
            set { tableElement = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Orders cells by X ascending. Cells with equal X compare as equal, and List.Sort is not
        /// stable, so their relative order may change.
        /// </summary>
        private int CellSort(Cell oneCell, Cell twoCell)
        {
            return oneCell.X.CompareTo(twoCell.X);
        }

        /// <summary>
        /// Forwards the page to each cell in list order. The row adds nothing of its own.
        /// </summary>
        void IPrepareRenderData3.PrepareData3(VirtualPage page)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                ((IPrepareRenderData3)cells[i]).PrepareData3(page);
            }
        }

        /// <summary>Returns the real height of the row</summary>
        internal double ActualHeight()
        {
            // Returns the tallest cell's OrigHeight, or 0 for a row with no cells. It does not
            // read the Height property.
            double rowHeight = 0;
            for (int i = 0; i < cells.Count; i++)
            {
                rowHeight = Math.Max(rowHeight, cells[i].OrigHeight);
            }
            return rowHeight;
        }

        /// <summary>Returns a new Row object that is the clone of the current one</summary>
        internal override ReportElement Clone()
        {
            return new Row(this);
        }

        /// <summary>Gets the offset of the cellWidth when cell colspan is greater than 1.</summary>
        /// <param name="cell">the cell.</param>
        /// <param name="cellInRowIndex">the index of the cell in the row.</param>
        private double GetOffsetX(Cell cell,int cellInRowIndex)
        {
            // For a spanning cell, subtracts the widths of the ColSpan-1 cells that follow it.
            // Example: ColSpan 3 at index 0, width 30, with the next cells 10 and 8 wide, gives
            // 30-18 = 12. At least ColSpan-1 cells must follow cellInRowIndex.
            if (cell.ColSpan == 1)
                return cell.Width;
            else
            {
                double cellWidth = 0;
                for (int i = cellInRowIndex+1; i < cell.ColSpan+cellInRowIndex; i++)
                {
                    cellWidth += cells[i].Width;
                }

                return cell.Width-cellWidth;
            }
        }

        internal override void Render(Device device)
        {
            for (int i = 0; i < (Cells.Count ); i++)
            {
                Cell cell = cells[i];

                // ColumnIndex is reassigned from list position before the visibility check, so
                // hidden cells are renumbered too.
                cell.ColumnIndex = i;
                if (!cell.IsVisible)
                    continue;
                try
                {
                    cell.IsVisible = true;
                    // Cells bound to master fields get the first master row. When the master table
                    // has no rows, their MasterDataRow is left unchanged.
                    if (Engine.Instance.Dataset.MasterTable.Rows.Count > 0 && cell.FieldKind == FieldKind.Master)
                    {
                        cell.MasterDataRow = Engine.Instance.Dataset.MasterTable.Rows[0];
                    }
                    // The shared Engine is told which cell is being drawn before Render runs, so
                    // code reached during rendering can find it.
                    Engine.Instance.RenderingCell = cell;
                    cell.Row = this;
                    cell.Render(device);
                }
                catch (Exception exc)
                {
                    // An error is logged first. In design state it is rethrown as a new Exception
                    // that carries only the message. In other states it is swallowed, so the
                    // remaining cells still render.
                    Windows.Common.DebugUtils.Log(exc);
                    if (device.RenderState == RenderState.Design)
                    {
                        throw new Exception(exc.Message);
                    }
                }
            }
        }

        /// <summary>Judges whether the cell is in the span area of another cell</summary>
        /// <param name="cell">cell.</param>
        /// <returns>Cell where the cell in.</returns>
        internal Cell CalcInSpanAreaCell(Cell cell)
        {
            //被别人迭加的是行中的平级cell,当左边x>=其右边x时，可以认定，没有哪个的cell的span是跟其相符的
            for (int i = 0; i < cells.Count; i++)
            {
                double xx = cells[i].X;
                // A match needs both X and OrigWidth to agree within 1e-5, so a cell of the same
                // start but a different width does not count.
                if (Math.Abs(xx - cell.X) < 0.00001 && System.Math.Abs(cells[i].OrigWidth-cell.OrigWidth)<0.00001)
                {
                    return cells[i];
                }

                // Stops once a cell starts beyond the target's right edge. This relies on cells
                // being sorted by X; an unsorted list can miss a match.
                if (xx.IsGreaterThan(cell.X + cell.OrigWidth))
                    return null;
            }

            return null;
        }
        /// <summary>按照cell的OrigWidth/OrigHeight刷新行的width/height及cells的X/Y/列号/行号</summary>
        internal void RefreshLayout()
        {
            // Lays cells end to end from the row's X, gives each the row's Y, and resets index,
            // owner and visibility. Example: row X 10 with widths 20 and 30 places cells at 10 and
            // 30, with Width 50 and Height the taller OrigHeight.
            double originRowHeight = 0;
            double originRowWidth = 0;
            double nextCellX = X;
            for (int i = 0; i < Cells.Count; i++)
            {
                cells[i].IsVisible = true;
                cells[i].X = nextCellX;
                cells[i].Y = Y;
                cells[i].ColumnIndex = i;
                cells[i].RowIndex = Index;
                cells[i].Row = this;

                originRowWidth += cells[i].OrigWidth;
                nextCellX += cells[i].OrigWidth;
                originRowHeight = Math.Max(originRowHeight, cells[i].OrigHeight);
            }
            Width = originRowWidth;
            Height = originRowHeight;
        }

        internal bool DropLineToRefreshCellsWidth(double lineX, double screenDpiWidth  
            ,TableElement element,double X,ref double currentRowWidth, ref Galbenia.Report.Controls.LeadDrogedCell leadDropedCell)
        {
            bool ShowCursor = false;
            for (int i = 0; i < Cells.Count; i++)
            {
                Cell cell = Cells[i];
                // Converts the dragged line's pixel position to millimetres (25.4 per inch).
                // deltaX is taken from the cell's X before any change. Example: lineX 96 at 96 dpi
                // gives 25.4.
                double deltaX = cell.X - 25.4 * lineX / screenDpiWidth;
                // The cell whose left edge sits on the old boundary X gets its left edge moved to
                // the new position and its width changed by deltaX, so its right edge stays put.
                // Example: X 30, width 15, new line at 33 gives X 33, width 12.
                if (cell.X - 0.1 <= X && cell.X + 0.1 >= X)
                {
                    cell.X = 25.4 * lineX / screenDpiWidth;
                    cell.OrigWidth += deltaX;
                    // When the dragged boundary is the first column's left edge, the whole table's
                    // X moves with it.
                    if (leadDropedCell.ColumnIndex == 0)
                    {
                        element.X = cell.X;
                    }
                    ShowCursor = true;
                }

                if (cell.X + cell.OrigWidth - 0.1 <= X && cell.X + cell.OrigWidth + 0.1 >= X)
                {
                    cell.OrigWidth = -deltaX;
                    ShowCursor = true;
                }
            
                // Adds each cell's updated width to the caller's running total. The caller must
                // reset it before each call or it keeps growing. The return value tells whether
                // any edge matched, which is used to show the cursor.
                currentRowWidth = currentRowWidth + cell.OrigWidth;
            
            }
            return ShowCursor;
        }
        /// <summary>
        /// Finds cells with an edge within 0.1 of X and narrows the limits. A cell starting at X
        /// bounds the room to the right, and a cell ending at X bounds the room to the left.
        /// Because only Math.Min is applied, the caller must seed both limits with large values.
        /// </summary>
        internal bool CalculateXSpace(double X, ref double leftWidth,ref double rightWidth)
        {
            bool IsLine = false;
            for (int i = 0; i < Cells.Count; i++)
            {

                if (X - 0.1 <= Cells[i].X && X + 0.1 >= Cells[i].X)
                {
                    rightWidth = Math.Min(rightWidth, Cells[i].OrigWidth);
                    IsLine = true;
                }
                if (X - 0.1 <= Cells[i].X + Cells[i].OrigWidth && X + 0.1 >= Cells[i].X + Cells[i].OrigWidth)
                {
                    leftWidth = Math.Min(leftWidth, Cells[i].OrigWidth);
                    IsLine = true;
                }
            }
            return IsLine;
        }

        internal void RefreshLayoutByRowWidth(double widthRatio)
        {
            // A row with no cells is left untouched, including its Width.
            if (cells.Count == 0)
            {

            }
            else
            {
                double originRowWidth = 0;
                for (int i = 0; i < cells.Count; i++)
                {
                    cells[i].OrigWidth = cells[i].OrigWidth * widthRatio;
                    // Scales each width by the ratio, but never below 2. Example: widths 10 and 3
                    // at ratio 0.5 become 5 and 2, so Width is 7. Cell X positions are not moved;
                    // RefreshLayout does that.
                    if (cells[i].OrigWidth < 2)
                    {
                        cells[i].OrigWidth = 2;
                    }

                    originRowWidth += cells[i].OrigWidth;
                }
                Width = originRowWidth;
            }
        }

        /// <summary>
        /// Sets all four sides on the selected cells first. The span helper then sorts the list by
        /// X when its guard passes, which makes the last cell used by SetRightBorderColor the
        /// rightmost one.
        /// </summary>
        internal void SetCellBorderColor(List<Cell> selectedCells, string colorStr)
        {
            for (int i = 0; i < selectedCells.Count; i++)
            {
                selectedCells[i].LeftLineColor = colorStr;
                selectedCells[i].TopLineColor = colorStr;
                selectedCells[i].RightLineColor = colorStr;
                selectedCells[i].BottomLineColor = colorStr;
            }
            SetBottomBorderColorAndDisplayCells(selectedCells, colorStr);
            SetRightBorderColor(selectedCells, colorStr);
        }

        internal void SetRenderBottomBorder()
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                Cells[i].CanRenderBottomBorder = true;
            }
        }

        private void SetRightBorderColor(List<Cell> selectedCells, string colorStr)
        {
            if (selectedCells.Count == 0)
                return;
            Cell lastCell =selectedCells[selectedCells.Count - 1];
            // A cell in this row's last column has no right-hand neighbour to update.
            if ( lastCell.ColumnIndex == cells.Count-1 )
                return;
            // The selection's right edge. The neighbour's left line must match it, because
            // adjacent borders are stored on both cells.
            double Width = lastCell.X + lastCell.OrigWidth;
            for (int i = 0; i < lastCell.RowSpan; i++)
            {
                // Walks each row the last cell spans and stops at the end of the table.
                if (TableElement.Rows.Count <= lastCell.RowIndex + i)
                    return ;
                Row row = TableElement.Rows[lastCell.RowIndex + i];
                for (int j = 0; j < row.cells.Count; j++)
                {
                    // Takes the first cell in that row whose left edge is within 0.1 of the right
                    // edge, then stops.
                    if (Width >= row.cells[j].X - 0.1
                        &&
                        Width <= row.cells[j].X + 0.1)
                    {
                        row.cells[j].LeftLineColor = colorStr;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SetCellBorderColor for the line kind: own sides first, then the span helper,
        /// then the right-hand neighbour.
        /// </summary>
        internal void SetCellBorderStyle(List<Cell> selectedCells, LineKind lineKind)
        {
            for (int i = 0; i < selectedCells.Count; i++)
            {
                selectedCells[i].LeftLineKind = lineKind;
                selectedCells[i].TopLineKind = lineKind;
                selectedCells[i].RightLineKind = lineKind;
                selectedCells[i].BottomLineKind = lineKind;
            }
            SetBottomBorderKindAndDisplayCells(selectedCells, lineKind);
            SetRightBorderKind(selectedCells,lineKind);
        }

        /// <summary>
        /// Same neighbour search as SetRightBorderColor, but it writes LeftLineKind.
        /// </summary>
        private void SetRightBorderKind(List<Cell> selectedCells, LineKind lineKind)
        {
            if (selectedCells.Count == 0)
                return;
            Cell lastCell = selectedCells[selectedCells.Count - 1];
            if (lastCell.ColumnIndex == cells.Count - 1)
                return;
            double Width = lastCell.X + lastCell.OrigWidth;
            for (int i = 0; i < lastCell.RowSpan; i++)
            {
                if (TableElement.Rows.Count <= lastCell.RowIndex + i)
                    return;
                Row row = TableElement.Rows[lastCell.RowIndex + i];
                for (int j = 0; j < row.cells.Count; j++)
                {
                    if (Width >= row.cells[j].X - 0.1
                        &&
                        Width <= row.cells[j].X + 0.1)
                    {
                        row.cells[j].LeftLineKind = lineKind;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SetCellBorderColor for line width.
        /// </summary>
        internal void SetCellBorderSize(List<Cell> selectedCells, int  size)
        {
            for (int i = 0; i < selectedCells.Count; i++)
            {
                selectedCells[i].LeftLineWidth = size;
                selectedCells[i].TopLineWidth = size;
                selectedCells[i].RightLineWidth = size;
                selectedCells[i].BottomLineWidth = size;
            }
            SetBottomBorderWidthAndDisplayCells(selectedCells, size);
            SetRightBorderWidth(selectedCells, size);
        }

        /// <summary>
        /// Same neighbour search as SetRightBorderColor, but it writes LeftLineWidth.
        /// </summary>
        private void SetRightBorderWidth(List<Cell> selectedCells, int size)
        {
            if (selectedCells.Count == 0)
                return;
            Cell lastCell = selectedCells[selectedCells.Count - 1];
            if (lastCell.ColumnIndex == cells.Count - 1)
                return;
            double Width = lastCell.X + lastCell.OrigWidth;
            for (int i = 0; i < lastCell.RowSpan; i++)
            {
                if (TableElement.Rows.Count <= lastCell.RowIndex + i)
                    return;
                Row row = TableElement.Rows[lastCell.RowIndex + i];
                for (int j = 0; j < row.cells.Count; j++)
                {
                    if (Width >= row.cells[j].X - 0.1
                        &&
                        Width <= row.cells[j].X + 0.1)
                    {
                        row.cells[j].LeftLineWidth = size;
                        break;
                    }
                }
            }
        }

        internal bool IsAllCellHide()
        {
            // Returns true when no cell is visible, including a row with no cells.
            bool IsHide = true;
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].IsVisible)
                {
                    IsHide = false;
                    break;
                }
            }
            return IsHide;
        }

        internal void SetAllCellOrgHeight(double orgHeight)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                // Adds the value to each cell's OrigHeight rather than replacing it. Example: 8
                // plus 2 gives 10.
                cells[i].OrigHeight += orgHeight;
            }
        }

       
        internal void SetCellBorderVisibler(List<Cell> selectedCells, bool isVisible)
        {
            for (int i = 0; i < selectedCells.Count; i++)
            {
                // Only the bottom line changes here. The span helper then sets the bottom line of
                // cells under the span and the top line of the row below.
                selectedCells[i].BottomLineVisible = isVisible;
            }
            SetBottomBorderVisbleAndDisplayCells(selectedCells, isVisible);      
        }

        //上边线统一显示或者统一不显示
        private void SetBottomBorderColorAndDisplayCells(List<Cell> selectedCells, string colorStr)
        {
            List<string> listCellPropertys = new List<string>();
            // Names are Cell property names, set by reflection. A misspelled name makes
            // GetProperty return null, and the SetValue call then fails.
            listCellPropertys.Add("LeftLineColor");
            listCellPropertys.Add("TopLineColor");
            listCellPropertys.Add("RightLineColor");
            listCellPropertys.Add("BottomLineColor");
           SetBottomBorderAndDisplayCells(selectedCells, colorStr, listCellPropertys, "TopLineColor");
        }

        //上边线统一显示或者统一不显示
        private void SetBottomBorderVisbleAndDisplayCells(List<Cell> selectedCells,bool isVisible)
        {
            List<string> listCellPropertys = new List<string>();
            // Only the bottom line is carried through the span's rows. The row below gets
            // TopLineVisible.
            listCellPropertys.Add("BottomLineVisible");
            SetBottomBorderAndDisplayCells(selectedCells, isVisible, listCellPropertys, "TopLineVisible");
        }

        //上边线统一显示或者统一不显示
        private void SetBottomBorderWidthAndDisplayCells(List<Cell> selectedCells, int size)
        {
            List<string> listCellPropertys = new List<string>();
            listCellPropertys.Add("LeftLineWidth");
            listCellPropertys.Add("TopLineWidth");
            listCellPropertys.Add("RightLineWidth");
            listCellPropertys.Add("BottomLineWidth");
            SetBottomBorderAndDisplayCells(selectedCells, size, listCellPropertys, "TopLineWidth");
        }

        //上边线统一显示或者统一不显示
        private void SetBottomBorderKindAndDisplayCells(List<Cell> selectedCells, LineKind lineKind)
        {
            List<string> listCellPropertys = new List<string>();
            listCellPropertys.Add("LeftLineKind");
            listCellPropertys.Add("RightLineKind");
            listCellPropertys.Add("TopLineKind");
            listCellPropertys.Add("BottomLineKind");
            SetBottomBorderAndDisplayCells(selectedCells, lineKind, listCellPropertys, "TopLineKind");
        }

        //下边跨行
        private void SetBottomBorderAndDisplayCells(List<Cell> selectedCells,object obj, List<string> linePropetrys,string lineTopPropetry)
        {
            // Nothing is done for an empty selection, or when the first cell's span runs past the
            // last table row.
            if (selectedCells.Count == 0 || selectedCells[0].RowSpan + selectedCells[0].RowIndex > TableElement.Rows.Count)
                return;
            // Sorts the caller's own list by X in place, so later steps and the caller see the new
            // order.
            selectedCells.Sort((cell1, cell2) =>
            {
                return cell1.X.CompareTo(cell2.X);
            }
            );          
            // The horizontal range covered by the selection, from the leftmost cell's X to the
            // rightmost cell's right edge.
            double startX = selectedCells[0].X;
            double endX = selectedCells[selectedCells.Count - 1].X + selectedCells[selectedCells.Count - 1].OrigWidth;
            // j comes back as the row just below the span, which receives the top-line value.
            int j = SetDisplayCells(selectedCells, obj, linePropetrys, startX, endX);
            SetBottomBorder(obj, lineTopPropetry, startX, endX, j);
        }

        private void SetBottomBorder(object obj, string lineTopPropetry, double startX, double endX, int j)
        {
            // When the span reaches the last table row, there is no row below to update.
            if (j >= TableElement.Rows.Count)
                return;
            for (int i = 0; i < TableElement.Rows[j].Cells.Count; i++)
            {
                Cell cell = TableElement.Rows[j].Cells[i];
                // Only cells lying fully inside the range, with 1 unit of slack on each side, are
                // changed.
                if (cell.X < startX - 1 || cell.X + cell.OrigWidth > endX + 1)
                {
                    continue;
                }
                // The value is boxed as object. Its runtime type must match the property's type:
                // string for colour, int for width, LineKind or bool.
                cell.GetType().GetProperty(lineTopPropetry).SetValue(cell, obj, null);
            }
        }


        private int SetDisplayCells(List<Cell> selectedCells, object obj, List<string> linePropetrys, double startX, double endX)
        {
            int j = 0;
            // Starts one row below the first selected cell and stops before RowIndex+RowSpan.
            // Example: RowIndex 2 with RowSpan 3 updates rows 3 and 4 and returns 5. RowSpan 1
            // updates nothing and returns RowIndex+1.
            j = selectedCells[0].RowIndex + 1;
            for (; j < (selectedCells[0].RowSpan + selectedCells[0].RowIndex); j++)
            {
                for (int i = 0; i < TableElement.Rows[j].Cells.Count; i++)
                {
                    Cell cell = TableElement.Rows[j].Cells[i];
                    if (cell.X < startX - 1 || cell.X + cell.OrigWidth > endX + 1)
                    {
                        continue;
                    }
                    foreach (string lineProperty in linePropetrys)
                    {
                        cell.GetType().GetProperty(lineProperty).SetValue(cell, obj, null);
                    }
                }
            }
            return j;
        }
        #endregion
    }
}
