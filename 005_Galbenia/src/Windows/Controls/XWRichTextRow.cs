/*
 * Lays out one line of a rich text box as a list of inline controls. Its geometry comes from those
 * controls: it starts at the previous row's bottom, its width is the sum of their widths and its
 * height is the tallest one. UpdateLayout sets the row's start and calls OptimizeItems, which
 * drops empty controls, merges matching neighbours and pushes overflow into a new row inserted
 * after this one. OptimizeItems also moves the caret and pulls matching controls up from the next
 * row. UpdateLayout then recurses into the next row. Rows share the owning collection and the rich
 * text box canvas, and content elements must be removed from the canvas whenever their controls
 * leave a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    internal class XWRichTextRow
    {
        /// <summary>
        /// (-1,-1) marks the start as not yet computed, and StartPoint fills it in on first read;
        /// UpdateLayout overwrites it directly.
        /// </summary>
        Point startPoint = new Point(-1, -1);
        bool isEndEnter;
        List<InnerControlBase> controls;
        /// <summary>
        /// This spacing is added below the row's height in EndPoint, so the next row begins that
        /// much lower.
        /// </summary>
        double rowSpacing;
        XWRichTextRowCollection collection;
        
        public XWRichTextRow(XWRichTextRowCollection collection)
        {
            this.rowSpacing = 2;
            this.collection = collection;
        }

        public XWRichTextBox RichTextBox
        {
            get
            {
                return collection.OwnerRichTextBox;
            }
        }

        /// <summary>
        /// Example: start (0,10), controls 30 and 20 wide, 12 and 16 high, spacing 2 gives (50,
        /// 28).
        /// </summary>
        public Point EndPoint
        {
            get
            {
                double width = 0;
                foreach (InnerControlBase control in this.Controls)
                {
                    width += control.Width ;
                }
                width += StartPoint.X;
                return new Point(width, this.startPoint.Y + this.Height + rowSpacing);
            }
        }

        public double Height
        {
            get 
            {
                // Reading Controls never yields an empty list, so the height is never taken over
                // zero controls.
                double height = 0;
                foreach (InnerControlBase control in this.Controls)
                {
                    if (control.Height > height)
                    {
                        height = control.Height;
                    }
                }
                return height;
            }
        }

        /// <summary>
        /// 获取或设置当前行的行间距
        /// </summary>
        public double RowSpacing
        {
            get { return this.rowSpacing; }
            set { this.rowSpacing = value; }
        }

        public Point StartPoint
        {
            get 
            {
                if (this.startPoint.X== -1 &&  this.startPoint.Y == -1)
                {
                    // For the first row, or a row not found in the collection, this returns (0,0)
                    // without caching it, so the lookup repeats on every read.
                    int index = collection.IndexOf(this);
                    if (collection == null || collection.Count == 0 || index == -1 || index == 0)
                    {
                        return new Point();
                    }
                    // Once cached, the value is not refreshed when earlier rows change height;
                    // only UpdateLayout replaces it.
                    this.startPoint = new Point(0, collection[index - 1].EndPoint.Y);
                }
                return this.startPoint; 
            }
        }

        public bool IsEndEnter
        {
            get { return this.isEndEnter; }
            internal set 
            {
                this.isEndEnter = value;
                
            }
        }

        public List<InnerControlBase> Controls
        {
            get
            {
                // The getter mutates state: a null or empty list is replaced by one holding a
                // single TextInnerControl. Internal code reads the field directly to avoid
                // creating that placeholder.
                if ((controls == null || controls.Count == 0))
                {
                    controls = new List<InnerControlBase>();
                    controls.Add(new TextInnerControl(this));
                }
                return this.controls;
            }
        }

        internal void CopyTo(XWRichTextRow row)
        {
            if (row == null) return;
            if (this.controls == null) return;
            int index = 0;
            // The index only advances past empty controls, because removing a moved control shifts
            // the next one into the same slot.
            while (this.controls.Count > index)
            {
                InnerControlBase control = this.controls[index];

                if (control.IsEmpty())
                {
                    index++;
                    continue;
                }

                this.controls.Remove(control);
                control.StartPoint = row.StartPoint;
                control.OwnerRow = row;
                row.Controls.Add(control);
            }
        }

        /// <summary>
        /// Scans from the last control to the first for the one whose span, from StartPoint.X to
        /// its width plus ControlSpace, contains x. If x falls before every control's span,
        /// selected stays the last control and the row's end X is returned.
        /// </summary>
        internal double GetCaretX(double x, out InnerControlBase selected)
        {
            selected = null;
            if (controls == null) return 0;
            selected = controls[controls.Count - 1];
            for (int i = controls.Count - 1; i >= 0; i--)
            {
                InnerControlBase control = controls[i];

                if(control.StartPoint.X <= x &&  control.StartPoint.X + control.Width + control.ControlSpace > x)
                {
                    // Returns the caret X inside the hit control unless x lands at its position 0
                    // after the first control; then the caret belongs to the previous control at
                    // the shared boundary.
                    if (i == 0 || control.CalculatePosition(x - control.StartPoint.X) != 0)
                    {
                        selected = control;
                        return selected.GetCaretX(x-control.StartPoint.X) + selected.StartPoint.X;
                    }
                    selected = controls[i-1];
                    // Separator lines cannot hold the caret, so they are skipped backward; if only
                    // separators precede, the hit control is kept.
                    while (selected  is SeparatelineInnerControl )
                    {
                        i--;
                        if (i == 0)
                        {
                            selected = control;
                            break;
                        }
                        selected = controls[i - 1];
                    }
                    return control.StartPoint.X;
                }
            }
            return this.EndPoint.X;            
        }

        public List<InnerControlBase> GetControls(double length)
        {
            return null;
        }

        internal void UpdateLayout(Point point,XWRichTextCaret caret)
        {
            this.startPoint = point;
            if (controls.Count != 0)
            {
                OptimizeItems(caret);
            }
            // Each item lays itself out at the given point and returns where the next item begins.
            foreach (InnerControlBase item in this.Controls)
            {
                point = item.UpdateLayout(point);
            }
            point.X = 0;
            // Read after OptimizeItems, because rows may have been inserted or controls moved
            // away.
            point.Y = this.EndPoint.Y;
            XWRichTextRow row = this.collection.NextRow(this);
            if (row != null)
            {
                // The recursion lays out every following row, so call depth grows with the number
                // of rows.
                row.UpdateLayout(point,caret);
            }
        }

        /// <summary>
        /// Moves startControl, from character index onward, and every later control to the front of
        /// newRow. Example: "hello" cut at index 2 leaves "he" here and puts "llo" first in newRow.
        /// </summary>
        internal void CutControlToNextRow(InnerControlBase startControl, int index, XWRichTextRow newRow)
        {
            DebugUtils.Assert(newRow != null && startControl != null, "CutControlToNextRow'c parameter is null");
            int controlIndex = controls.IndexOf(startControl);
            if (controlIndex == -1) throw new Exception("startControl is't included in XWRichTextRow");
            int insertIndex = 0; //插入的新控件索引
            if (index != 0)
            {
                controlIndex++; //原来控件移位 
                TextInnerControl orgControl = (TextInnerControl)startControl;
                TextBox orgContent = (TextBox)orgControl.Content;
                TextInnerControl tempControl = (TextInnerControl)orgControl.Clone(false);
                tempControl.OwnerRow = newRow;
                TextBox tempContent = (TextBox)tempControl.Content;
                tempContent.Text = orgContent.Text.Substring(index);
                orgContent.Text = orgContent.Text.Substring(0, index);
                tempContent.SetValue(Canvas.ZIndexProperty, 1);
                newRow.Controls.Insert(insertIndex, tempControl);
                RichTextBox.Canvas.Children.Insert(insertIndex, tempContent);
                insertIndex++;
            }
            for (int i = controlIndex; i < controls.Count; i++)
            {
                // Later controls are copied into newRow with Clone(true), and the originals are
                // then discarded.
                InnerControlBase clone = controls[i].Clone(true);
                clone.OwnerRow = newRow;
                newRow.Controls.Insert(insertIndex, clone);
                insertIndex++;
            }
            // Removal runs backward so the indices still to be removed stay valid.
            for (int i = controls.Count - 1; i >= controlIndex; i--)
            {
                RichTextBox.Canvas.Children.Remove((FrameworkElement)controls[i].Content);
                controls.RemoveAt(i);
            }
        }

        /// <summary>
        /// 刷新控件排列
        /// </summary>
        private void OptimizeItems(XWRichTextCaret caret)
        {
            // Once newRow is set, every remaining control is moved to it. pt holds the widths
            // summed so far, so SelfOptimize knows where each item begins.
            XWRichTextRow newRow = null;
            double pt = 0;
            //记录前个自控件的位置，计算当前自控件的位置
            for (int i = 0; i < controls.Count; i++)
            {
                InnerControlBase item = controls[i];
                // Empty controls are dropped unless one is the only control, which keeps the row
                // non-empty.
                if (item.IsEmpty() && controls.Count!=1)
                {
                    controls.RemoveAt(i);
                    i--;
                    continue;
                }
                if (newRow != null)
                {
                    newRow.Controls.Add(item);
                    item.OwnerRow = newRow;
                    controls.RemoveAt(i);
                    i--;
                    continue;
                }
                // A non-null result is the part that overflowed; it starts a new row.
                InnerControlBase tempControl = item.SelfOptimize(pt);
                pt = pt + item.Width;
                if (tempControl != null)
                {
                    newRow = AppendRow(tempControl);
                    continue;
                }
                if (i + 1 >= controls.Count) break;
                InnerControlBase next = controls[i + 1];
                if (!controls[i].InnerControlEquals(next))continue;
                // next is removed before merging. If Appand succeeds, i steps back so the grown
                // control is compared with its new neighbour. If Appand fails, next starts a new
                // row instead.
                controls.RemoveAt(i + 1);
                bool appendResult = controls[i].Appand(next);
                if (appendResult)
                {
                    RichTextBox.Canvas.Children.Remove((FrameworkElement)next.Content);
                    i--;
                }
                else
                {
                    newRow = AppendRow(next);
                }
            }

            //重新设置光标位置
            if (caret.OwnerRow == this && newRow != null && caret.InnerControl.Length <= caret.SelectionStart)
            {
                // The caret follows the overflow when its selection is at or past the end of its
                // control. Example: control length 10, selection 12 gives selection 2 in the new
                // row.
                Point point = newRow.StartPoint;
                newRow.Controls[0].StartPoint = point;
                if (caret.Index >= this.Controls[this.Controls.Count - 1].Length && newRow.Controls[0].Length > 0)
                {
                    // At the end of the last control, the caret is placed one average character
                    // width into the new row.
                    point.X = newRow.Controls[0].Width / newRow.Controls[0].Length;
                }
                int selectionStart = caret.InnerControl.Length;
                selectionStart = caret.SelectionStart - selectionStart;
                caret.SetPosition(point, newRow.Controls[0]);
                caret.SelectionStart = selectionStart;
            }
            if (caret.OwnerRow == this && controls.IndexOf(caret.InnerControl) == 0 && controls[0] != caret.InnerControl)
            {
                caret.SetPosition(caret.CurrentPoint, controls[0]);
            }


            // Controls are pulled up only when the row does not end with enter and nothing
            // overflowed.
            if (this.IsEndEnter || newRow != null) return;
            BoostNextRowControls();                        
        }

        /// <summary>
        /// 增加一行
        /// </summary>
        /// <param name="tempControl"></param>
        private XWRichTextRow AppendRow( InnerControlBase tempControl)
        {
            // The new row goes directly after this one and takes over the end-with-enter flag,
            // because it now ends the line. It replaces the placeholder control that reading
            // Controls creates.
            XWRichTextRow newRow = new XWRichTextRow(this.collection);
            collection.Insert(collection.IndexOf(this) + 1, newRow);
            newRow.IsEndEnter = this.IsEndEnter;
            this.IsEndEnter = false;
            tempControl.OwnerRow = newRow;
            newRow.Controls[0] = tempControl;
            return newRow;
        }

        /// <summary>
        /// 提取剩余控件到上一行
        /// </summary>
        private void BoostNextRowControls()
        {
            XWRichTextRow nextRow = collection.NextRow(this);
            if (nextRow == null || controls.Count <= 0) return;
            // Leading controls of the next row are merged into this row's last control while they
            // match and Appand succeeds. Merging stops at the first failure, and the next row is
            // removed once it is emptied.
            InnerControlBase lastControl = controls[controls.Count - 1];
            for (int i = 0; i < nextRow.controls.Count; i++)
            {
                InnerControlBase control = nextRow.controls[i];
                if (!control.InnerControlEquals(lastControl) ||
                    !lastControl.Appand(control)) break;
                RichTextBox.Canvas.Children.Remove((FrameworkElement)control.Content);
                nextRow.controls.Remove(control);
                i--;                
            }
            if(nextRow.controls.Count==0) collection.Remove(nextRow);
        }
    }
}
