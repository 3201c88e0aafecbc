/*
 * Hosts an XWTable as one inline element of a rich-text row. UpdateLayout places the table on the
 * canvas at the given point and returns the point advanced by the table width, so the next element
 * starts after it. Left and Right keys pressed in the table move the row's caret to the
 * neighbouring inner control. SetCaret and LoseCaret move focus into or out of the table's cells
 * instead of showing the caret, size properties delegate to the table, and the text-oriented
 * members report zero length and spacing.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    class TableInnerControl : InnerControlBase
    {
        XWTable table;
        /// <summary>
        /// Creates an empty table with its key handler, so the field is set before the public
        /// constructor assigns the owner row and start point.
        /// </summary>
        private TableInnerControl()
        {
            table = new XWTable();
            table.KeyDown += new KeyEventHandler(XWTableKeyDown);
        }

        /// <summary>
        /// Up and Down are left to the table. Left places the caret at the right edge of the
        /// previous inner control and Right at the left edge of the next; with no neighbour the key
        /// is marked handled.
        /// </summary>
        private void XWTableKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    break;
                case Key.Down:
                    break;
                case Key.Left:
                    InnerControlBase preInnerControl = PreInnerControl();
                    if (preInnerControl == null)
                    {
                        e.Handled = true;
                    }
                    else
                        ownerRow.RichTextBox.Caret.SetPosition(new Point(preInnerControl.StartPoint.X + preInnerControl.Width, preInnerControl.StartPoint.Y), preInnerControl);
                    break;
                case Key.Right:
                    InnerControlBase nextInnerControl = NextInnerControl();
                    if (nextInnerControl == null)
                    {
                        e.Handled = true;
                    }
                    else
                        ownerRow.RichTextBox.Caret.SetPosition(new Point(nextInnerControl.StartPoint.X , nextInnerControl.StartPoint.Y), nextInnerControl);
                    break;
            }
        }
        public TableInnerControl(XWRichTextRow row)
            : this()
        {
            ownerRow = row;
            this.StartPoint = ownerRow.StartPoint;
        }

        public override double SingleContentSpace
        {
            get
            {
                return 0;
            }
        }
        public override double ControlSpace
        {
            get
            {
                return 0;
            }
        }
        internal override object Content
        {
            get
            {
                return table;
            }
        }
        /// <summary>
        /// Snaps to one edge: x below three quarters of the width gives 0, otherwise the full
        /// width; with width 200, x 100 gives 0 and x 160 gives 200.
        /// </summary>
        internal override double GetCaretX(double x)
        {
            double width = this.Width;
            if ((width * 0.75) > x)
                return 0;
            return width;
        }
        /// <summary>
        /// Non-table values are ignored; a table value replaces the current table after clearing
        /// it, and the key handler is attached to the new one.
        /// </summary>
        internal override void SetValue(object value, bool isRemove)
        {
            if (!(value is XWTable))
            { }
            else
            {
                table.Clear();
                table = (XWTable)value;
                table.KeyDown += new KeyEventHandler(XWTableKeyDown);
            }
        }

        internal override void Focus()
        {
        }

        internal override int Length
        {
            get
            {
                return 0;
            }
        }

        internal override void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Point is a value type, so advancing X changes only the returned copy: start (10, 5) with
        /// width 120 places the table at left 10, top 5 and returns (130, 5).
        /// </summary>
        internal override Point UpdateLayout(Point startPoint)
        {
            table.SetValue(Canvas.LeftProperty, startPoint.X);
            table.SetValue(Canvas.TopProperty, startPoint.Y);
            this.StartPoint = startPoint;
            startPoint.X += table.Width;
            return startPoint;
        }

        internal override bool Appand(InnerControlBase innerControl)
        {
            throw new NotImplementedException();
        }

        internal override InnerControlBase SelfOptimize(double startX)
        {
            return null;
        }

        internal override InnerControlBase Clone(bool isIncludeContent)
        {
            return null;
        }

        internal override bool IsEmpty()
        {
            return false;
        }

        internal override int CalculatePosition(double relativeSpace)
        {
            return 0;
        }
        public override double Height
        {
            get
            {
                return table.Height;
            }
            set
            {
                table.Height = value;
            }
        }
        public override double Width
        {
            get
            {
                return table.Width;
            }
            set
            {
                table.Width = value;
            }
        }
        /// <summary>
        /// Hides the row caret and focuses a cell instead. If the caret X lies before the table's
        /// right edge, the first cell of the first row gets focus; otherwise the last row is
        /// scanned right to left for a visible cell. At least one row is required, and if no cell
        /// in the last row is visible, nothing is focused.
        /// </summary>
        internal override void SetCaret(XWRichTextCaret caret)
        {
            caret.Visibility = Visibility.Collapsed;
            if (caret.CurrentPoint.X < this.StartPoint.X + Width)//该表格左半部分被选中
            {
                table.Rows[0][0].Focus();
            }
            else //右半部分被选中
            {
                XWTableRow lastRow = table.Rows[table.Rows.Count - 1];
                for (int i = lastRow.Count - 1; i >= 0; i--)
                {
                    if (lastRow[i].Visiable == true)
                    {
                        lastRow[i].Focus();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only a cell currently held as ActionCell is told it lost focus; with none, nothing
        /// happens.
        /// </summary>
        internal override void LoseCaret()
        {
            if (table.ActionCell != null)
            {
                table.ActionCell.LostFocus();
            }
        }
    }
}
