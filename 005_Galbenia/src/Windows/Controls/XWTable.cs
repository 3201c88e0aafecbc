/*
 * Grid control that draws a table of lines onto a Canvas found in its template. OnApplyTemplate
 * finds the canvas and builds the grid. Changing TableRow or TableColumn rebuilds it, but only
 * once the canvas exists. CreateTable clears the old row and column lists, then fills them with
 * XWTableRow and XWTableColumn objects that draw their own edges. UpdateLayout then grows spanning
 * cells.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Galbenia.Windows.Controls
{
    public class XWTable : Control
    {
        public event KeyEventHandler KeyDown;

        public XWTable()
        {
            this.DefaultStyleKey = typeof(XWTable);
            rows = new List<XWTableRow>();
            columns = new List<XWTableColumn>();
            // Starts as a 4 by 4 grid, built only once the template supplies the canvas.
            tableRow = 4;
            tableColumn = 4;
        }

        List<XWTableRow> rows;
        internal List<XWTableRow> Rows{get{return rows;}}
        
        List<XWTableColumn> columns;

        internal List<XWTableColumn> Columns { get { return columns; } }

        Canvas canvas;

        public Canvas Canvas { get { return canvas; } }

        int tableRow;

        /// <summary>
        /// A change rebuilds the whole grid. Before OnApplyTemplate, CreateTable returns early, and
        /// the new size is used when the template is applied.
        /// </summary>
        public int TableRow { get { return tableRow; } set { if (tableRow == value) return; tableRow = value; CreateTable(tableRow, tableColumn);  } }

        int tableColumn;

        public int TableColumn { get { return tableColumn; } set { if (tableColumn == value) return; tableColumn = value; CreateTable(tableRow, tableColumn); } }

        
        XWTableCell actionCell;
        internal XWTableCell ActionCell { get { return actionCell; } set { actionCell = value; } }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            canvas = this.GetTemplateChild("canvas") as Canvas;
            // Marking the click handled stops it from bubbling to parent elements.
            canvas.MouseLeftButtonDown += (sender, e) => { e.Handled = true; };
            // Key events from the canvas are raised again through this table's own KeyDown, with
            // the table as sender, and only if no handler has already handled them.
            canvas.KeyDown += (sender, e) => { if (KeyDown != null&&!e.Handled) KeyDown(this, e); }; 
            // Width falls back to 150 when unset, so the canvas is 146 wide by default.
            canvas.Width = this.Width - 4;
            
            CreateTable(tableRow, tableColumn);
        }
        public void Clear()
        {
            foreach (var item in rows)
            {
                item.Clear();
            }
            foreach (var item in columns)
            {
                item.Clear();
            }
            rows.Clear();
            columns.Clear();
        }

        private void CreateTable(int row, int column)
        {
            
            if (canvas == null || row == 0 || column == 0) return;
            Clear();
            // Dividing the canvas height by row count gives height per row. Since ((H + r) / r -
            // 1) * r equals H, the rows exactly fill the canvas. For example, H = 76 and r = 4
            // gives 19.
            double h = (canvas.Height + row) / row - 1;
            double w = (canvas.Width + column) / column - 1;
            int i = 0;
            for (; i < row; i++)
            {
                XWTableRow r = new XWTableRow(this);
                for (int j = 0; j < column; j++)
                {
                    XWTableCell cell = new XWTableCell(r);
                    cell.StartPoint = new Point(j * w, i * h);
                    cell.Width = w;
                    r.Add(cell);
                }
                r.Height = h;
                rows.Add(r);
                // Each row draws only its top edge, so shared edges are drawn once.
                r.DrawTopLine();
            }
            // After the loop, i equals row, so this is the last row, and it closes the grid with
            // the bottom edge.
            rows[i - 1].DrawBottomLine();
            i = 0;
            for (; i < column; i++)
            {
                XWTableColumn r = new XWTableColumn(this);
                r.StartPoint = new Point( i * w, 0);
                r.Width = w;
                columns.Add(r);
                r.DrawLeftLine();
            }
            // Likewise, the last column adds the right edge that left edges alone leave out.
            columns[i - 1].DrawRightLine();
        }
        internal Line CreateLine()
        {
            Line line = new Line();
            line.StrokeThickness = 1;
            line.Stroke = new SolidColorBrush(Colors.Black);
            return line;
        }
        public double Width
        {
            get
            {
                // Reading an unset width stores 150 into base.Width, so the default then sticks.
                if (double.IsNaN(base.Width))
                    base.Width = 150;
                return base.Width;
            }
            set { base.Width = value; }
        }

        public double Height
        {
            get
            {
                if (double.IsNaN(base.Height))
                    base.Height = 80;
                return base.Height;
            }
            set { base.Height = value; }
        }


        /// <summary>
        /// Widens each cell by the widths of the next ColumnSpan - 1 cells in its row. Its height
        /// grows by the next RowSpan - 1 rows. Both stop at the grid's edge.
        /// </summary>
        public void  UpdateLayout()
        {
            for (int i = 0; i < rows.Count; i++)
            {
                var row = rows[i];
                for (int j = 0; j < row.Count; j++)
                {
                    var cell = row[j];
                    for (int k = 1; k < cell.ColumnSpan&&j+k<row.Count; k++)
                    {
                        cell.Width += row[j + k].Width;
                    }
                    for (int m = 1; m < cell.RowSpan&&m+i<rows.Count; m++)
                    {
                        cell.Height += rows[m + i].Height;
                    }


                }
            }
        }
    }
}
