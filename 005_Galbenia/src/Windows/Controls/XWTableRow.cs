/*
 * Holds one row of table cells that draws its own top and bottom border lines on the owning
 * table's canvas and moves keyboard focus between cells. Lines are created and added on first
 * draw, only repositioned afterwards, and removed by Clear. Arrow handlers look for a visible cell
 * in the target row, scanning from the current column index toward column zero for up and down.
 * Left and right wrap at row ends by delegating to the up and down handlers. At the first or last
 * row the key is marked unhandled so it can pass on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    public class XWTableRow:List<XWTableCell>
    {
        private XWTable table;
        public XWTableRow(XWTable table)
        {
            if (table == null) throw new InvalidOperationException("XWTableRow's OwnnerTable can't set NULL!");
            this.table = table;
        }

        /// <summary>
        /// Null until the first DrawTopLine or DrawBottomLine call, and set back to null by Clear.
        /// </summary>
        private Line topLine;
        private Line bottomLine;
        /// <summary>
        /// Removes this row's two border lines from the shared canvas and clears each cell. The
        /// cells stay in the list and the line references are dropped so the next draw adds them again.
        /// </summary>
        public void Clear()
        {
            if (topLine != null) { OwnnerTable.Canvas.Children.Remove(topLine); topLine = null; }
            if (bottomLine != null) { OwnnerTable.Canvas.Children.Remove(bottomLine); bottomLine = null; }

            foreach (XWTableCell cell in this) cell.Clear();
        }

        public XWTable OwnnerTable
        {
            get { if (table == null) throw new InvalidOperationException("XWTableRow's OwnnerTable is't Init!"); return table; }
        }

        public Point StartPoint
        {
            get
            {
                // An empty row reports the origin (0,0), so its lines are drawn from there.
                if (Count == 0) return new Point();
                else return this[0].StartPoint;
            }
        }

        double height;
        /// <summary>
        /// Set from within the assembly. DrawBottomLine adds it to the start Y, e.g. Y 20 and
        /// Height 25 put the bottom line at Y 45.
        /// </summary>
        public double Height { get { return height; } internal set { height = value; } }

        /// <summary>
        /// The line is created and added to the canvas when none is present, then only moved. It
        /// spans the full canvas width, e.g. start X 10 and width 300 give X2 = 310.
        /// </summary>
        public void DrawTopLine()
        {
            Canvas rgPanel = OwnnerTable.Canvas;
            if (topLine == null)
            {
                topLine = OwnnerTable.CreateLine();
                OwnnerTable.Canvas.Children.Add(topLine);
            }
            topLine.X1 = StartPoint.X;
            topLine.Y1 = StartPoint.Y;
            topLine.X2 = StartPoint.X + OwnnerTable.Canvas.Width;
            topLine.Y2 = topLine.Y1;
        }

        public void DrawBottomLine()
        {
            Canvas rgPanel = OwnnerTable.Canvas;
            if (bottomLine == null)
            {
                bottomLine = OwnnerTable.CreateLine();
                OwnnerTable.Canvas.Children.Add(bottomLine);
            }
            bottomLine.X1 = StartPoint.X;
            bottomLine.Y1 = StartPoint.Y + Height;
            bottomLine.X2 = StartPoint.X + OwnnerTable.Canvas.Width;
            bottomLine.Y2 = bottomLine.Y1;
        }

        internal void InputUp(XWTableRow row,XWTableCell cell, KeyEventArgs e)
        {
            int _index = OwnnerTable.Rows.IndexOf(row);
            if (_index == 0)
            { e.Handled = false; return; }
            XWTableRow _row = OwnnerTable.Rows[_index - 1];
            // Starts at the same column index in the row above and walks toward zero. Column 3
            // checks 3, 2, 1, then 0. If none is visible, e.Handled is left as it was. The index
            // must exist in the row above.
            for (int _i = row.IndexOf(cell); _i >= 0; _i--)
            {
                if (_row[_i].Visiable)
                {
                    // The current cell is released before the target takes focus.
                    cell.LostFocus(); _row[_i].Focus();
                    e.Handled = true;
                    return;
                }
            }
        }

        internal void InputLeft(XWTableRow row, XWTableCell cell, KeyEventArgs e)
        {
            int _astart = row.IndexOf(cell);
            // From the first cell, this moves up using the last column index. Focus lands on the
            // last visible cell of the previous row at or before that index.
            if (_astart == 0) { InputUp(row, row[row.Count - 1], e); return; }
            for (int _i = _astart - 1; _i >= 0; _i--)
            {
                if (row[_i].Visiable)
                {
                    cell.LostFocus(); row[_i].Focus();
                    e.Handled = true;
                    return;
                }
            }
        }

        internal void InputDown(XWTableRow row, XWTableCell cell, KeyEventArgs e)
        {
            int _index = OwnnerTable.Rows.IndexOf(row);
            // No row below, so the key is left unhandled.
            if (_index == OwnnerTable.Rows.Count - 1)
            { e.Handled = false;return; }
            XWTableRow _row = OwnnerTable.Rows[_index + 1];
            // Scans the next row from the current column index toward zero, as InputUp does for
            // the row above.
            for (int _i = row.IndexOf(cell); _i >= 0; _i--)
            {
                if (_row[_i].Visiable)
                {
                    cell.LostFocus(); _row[_i].Focus();
                    e.Handled = true;
                    return;
                }
            }
        }

        internal void InputRight(XWTableRow row, XWTableCell cell, KeyEventArgs e)
        {
            int _astart = row.IndexOf(cell);
            // From the last cell, this moves down using column 0, so only the next row's first
            // cell can receive focus.
            if (_astart == row.Count - 1) { InputDown(row, row[0], e); return; }
            // If no visible cell lies to the right, nothing changes and the event stays unhandled
            // by this method.
            for (int _i = _astart + 1; _i < row.Count; _i++)
            {
                if (row[_i].Visiable)
                {
                    cell.LostFocus(); row[_i].Focus();
                    e.Handled = true;
                    return;
                }
            }
        }
    }
}
