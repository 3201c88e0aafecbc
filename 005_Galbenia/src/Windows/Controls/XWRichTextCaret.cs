/*
 * A TextBox overlay that serves as the editing caret of the rich text box. It mirrors the text of
 * the inner control it sits on and keeps its own Index, owning row and current point. Arrow keys
 * move it within that text or on to other controls and rows. Typed text flows from the TextBox
 * into the inner control through SetValue, then rows are laid out again, the caret is placed again
 * and the scroll bar is adjusted. SetPosition binds the caret to a control, and every move across
 * controls or rows ends by calling it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;

namespace Galbenia.Windows.Controls
{
    internal class XWRichTextCaret : TextBox
    {
        #region Constructor
        public XWRichTextCaret()
        {
            this.DefaultStyleKey = typeof(XWRichTextCaret);
            // The background is transparent so the control text underneath shows through this box.
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.Foreground = new SolidColorBrush(Colors.Red);
        }

        public XWRichTextCaret(XWRichTextBox richTextBox)
            : this()
        {
            this.ownerRichTextBox = richTextBox;
        }
        #endregion

        #region Input
        /// <summary>
        /// At index 0 the caret jumps to the end of the previous control. A control starting at X
        /// 100 with width 50 gives the point (150, y), which CalculateIndex turns into offset 50
        /// inside that control.
        /// </summary>
        internal void InputLeft()
        {
            if (index > 0)
            {
                index--;
                SelectionStart = index;
            }
            else
            {
                InnerControlBase tempControl = innerControl.PreInnerControl();
                if (tempControl == null)
                {
                    return;
                }
                SetPosition(new Point(tempControl.StartPoint.X + tempControl.Width, tempControl.StartPoint.Y), tempControl);
            }
        }

        /// <summary>
        /// Past the last character the caret jumps to the next control's start point, which makes
        /// the offset inside that control 0.
        /// </summary>
        internal void InputRight()
        {
            if (Index < Text.Length)
            {
                Index += 1;
                SelectionStart = Index;
            }
            else
            {
                InnerControlBase tempControl = innerControl.NextInnerControl();
                if (tempControl == null)
                {
                    return;
                }
                SetPosition(tempControl.StartPoint, tempControl);
            }
        }

        internal void InputUp()
        {
            StrideRow(OwnerRichTextBox.RowCollection.PreRow(ownerRow));
        }

        internal void InputDown()
        {
            StrideRow(OwnerRichTextBox.RowCollection.NextRow(ownerRow));
        }

        /// <summary>
        /// Keeps the caret's horizontal position while changing rows. That position is the current
        /// X plus the width of the text before the selection. Controls are scanned from last to
        /// first, and the first one starting at or left of that position is chosen. With controls
        /// at 0, 100 and 200 and a position of 130, the control at 100 gets offset 30. If every
        /// control starts further right, the caret stays where it is.
        /// </summary>
        private void StrideRow(XWRichTextRow row)
        {
            if (row == null)
            {
                return;
            }
            double space = currentPoint.X + CalculateTextLength(this, this.Text.Substring(0, SelectionStart));
            double tempspace;
            for (int i = row.Controls.Count - 1; i >= 0; i--)
            {
                InnerControlBase control = row.Controls[i];
                tempspace = space - control.StartPoint.X;
                if (tempspace < 0)
                {
                    continue;
                }
                int calIndex = control.CalculatePosition(tempspace);
                SetPosition(control.StartPoint, control);
                // Text has already been replaced by the new control's text in SetPosition, so the
                // index is clamped to that length.
                Index = SelectionStart = Text.Length < calIndex ? Text.Length : calIndex;
                return;
            }
        }

        public XWRichTextBox OwnerRichTextBox
        {
            get { return ownerRichTextBox; }
            internal set { ownerRichTextBox = value; }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base TextBox handles the key first, so the caret text is already updated when
            // the Enter and Backspace handlers run.
            base.OnKeyDown(e);
            switch (e.Key)
            {
                case Key.Enter:
                    InputEnter();
                    break;
                case Key.Back:
                    InputBack();
                    break;
                case Key.Up:
                    InputUp();
                    break;
                case Key.Down:
                    InputDown();
                    break;
                case Key.Left:
                    InputLeft();
                    break;
                case Key.Right:
                    InputRight();
                    break;
                case Key.Tab:
                    break;
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            // Backspace and carriage return are left alone here because OnKeyDown handles them.
            // Other input has already been inserted by the base TextBox and is pushed into the
            // inner control.
            if (e.Text == "\u0008" || e.Text == "\r")
            {
               
            }
            else
            {
                ChangeInnerControlValue(false);
                Index = SelectionStart;
            }
        }

        #endregion

        private Point currentPoint;

        public Point CurrentPoint
        {
            get { return new Point(currentPoint.X, currentPoint.Y); }
            private set { currentPoint = value; }
        }

        private int index = 0;

        public int Index
        {
            // A negative stored index reads as 0, while RemoveItem checks the raw field to detect
            // stepping past the start.
            get { return index < 0 ? 0 : index; }
            private set
            {
                index = value;
            }
        }

        private XWRichTextBox ownerRichTextBox;
        private XWRichTextRow ownerRow;
        public XWRichTextRow OwnerRow
        {
            get { return ownerRow; }
            private set { ownerRow = value; }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Queues another Focus call on the dispatcher so it runs after the current focus
            // handling finishes.
            this.Dispatcher.BeginInvoke(() =>
                {
                    this.Focus();
                });
        }

        private InnerControlBase innerControl;
        public System.EventHandler FocusControlChanged;
        public InnerControlBase InnerControl
        {
            get { return innerControl; }
            // The old control is released with LoseCaret before the new one gets SetCaret, so only
            // one control is bound to this caret at a time. Setting the same control again does
            // nothing.
            internal set
            {
                if (value == innerControl)
                {
                    return;
                }
                if (innerControl != null)
                {
                    innerControl.LoseCaret();
                }
                innerControl = value;
                if (innerControl != null)
                {
                    innerControl.SetCaret(this);
                }
            }
        }

        internal void SetPosition(Point mousePoint,InnerControlBase tempControl)
        {
            this.SetValue(UIElement.VisibilityProperty, System.Windows.Visibility.Visible);
            this.OwnerRow = tempControl.OwnerRow;

            // A separator cannot take the caret, so it goes to the next control, or else the
            // previous one. The separator is kept only if it has neither.
            if (tempControl is SeparatelineInnerControl)
            {
                InnerControlBase t = tempControl.NextInnerControl();
                if (t == null)
                {
                    t = tempControl.PreInnerControl();
                }
                tempControl = t == null ? tempControl : t;
                this.OwnerRow = tempControl.OwnerRow;
                this.InnerControl = tempControl;
            }
            else
            {
                this.InnerControl = tempControl;
            }

            this.currentPoint = tempControl.StartPoint;

            FrameworkElement element = (FrameworkElement)innerControl.Content;
            // The control's element is added to the canvas only if it is not already there,
            // positioned at the control's start point.
            if (!this.ownerRichTextBox.Canvas.ContainsChild(element))
            {
                this.ownerRichTextBox.Canvas.Children.Add(element);
                element.SetValue(Canvas.LeftProperty, innerControl.StartPoint.X);
                element.SetValue(Canvas.TopProperty, innerControl.StartPoint.Y);
            }

            // The vertical position comes from the element's Canvas.Top rather than from the start
            // point, so the caret lines up with where the element is drawn.
            this.currentPoint.Y = (double)element.GetValue(Canvas.TopProperty);
            this.SetValue(Canvas.LeftProperty, tempControl.StartPoint.X);
            this.SetValue(Canvas.TopProperty, this.currentPoint.Y);
            this.CalculateIndex(mousePoint);
            this.Dispatcher.BeginInvoke(() =>
                {
                    this.Focus();
                });
            if (FocusControlChanged != null)
            {
                // Raised with null event arguments.
                FocusControlChanged(this, null);
            }
        }

        /// <summary>
        /// Copies the text of a text control back into the caret while keeping the selection. It
        /// then checks whether the caret has passed the canvas width. If it has and a next row
        /// exists, the caret wraps to that row's first control. Unless the position equals the box
        /// width exactly, index 1 is selected there, just after the character that wrapped.
        /// </summary>
        internal void UpdateLayout()
        {
            if (innerControl is TextInnerControl)
            {
                int i = this.SelectionStart;
                TextBox t = (TextBox)innerControl.Content;
                this.Text = t.Text;
                this.SelectionStart = i;
            }
            this.currentPoint.Y = (double)((FrameworkElement)innerControl.Content).GetValue(Canvas.TopProperty);
            this.SetValue(Canvas.TopProperty, this.currentPoint.Y);
            // When Index is at or past the end of the text the width is left out and only the
            // caret's X counts.
            double tempSpace = CurrentPoint.X + (Text.Length - 1 < Index ? 0 : CalculateTextLength(this, Text.Substring(0,Index)));
            XWRichTextRow row = ownerRichTextBox.RowCollection.NextRow(OwnerRow);
            if (tempSpace < this.ownerRichTextBox.Canvas.Width || row == null)
            {
                return;
            }
            if (tempSpace == this.OwnerRichTextBox.Width)
            {
                SetPosition(row.StartPoint, row.Controls[0]);
            }
            else
            {
                SetPosition(row.StartPoint,row.Controls[0]);
                this.Text = ((TextBox)row.Controls[0].Content).Text;
                SelectionStart = 1;
                this.Index = 1;
            }
        }

        internal double ActualWidth
        {
            get { return CalculateTextLength(this, this.Text); }
        }

        /// <summary>
        /// Measures the text with a temporary TextBlock using the box's font size and family.
        /// </summary>
        public static double CalculateTextLength(TextBox textBox, string text)
        {
            TextBlock tempTextBlock = new TextBlock()
            {
                FontSize = textBox.FontSize,
                FontFamily = textBox.FontFamily,
                Text = text
            };
            return tempTextBlock.ActualWidth;
        }

        private void CalculateIndex(Point point)
        {
            if (innerControl == null)
            {
                return;
            }
            // The mouse X is made relative to the control's start before asking the control for a
            // character position.
            this.Index = innerControl.CalculatePosition(point.X - innerControl.StartPoint.X);
            if (innerControl is TextInnerControl)
            {
                this.Text = ((TextBox)((TextInnerControl)innerControl).Content).Text;
                SelectionStart = Index;
            }
        }

        private void ChangeInnerControlValue(bool isRemove)
        {
            // The caret text goes into the control first. Reflow then starts from the previous row
            // only when that row exists, does not end with Enter, and the index is not 0; in all
            // other cases it starts from the caret's own row.
            innerControl.SetValue(this, isRemove);

            XWRichTextRow tempRow = OwnerRichTextBox.RowCollection.PreRow(OwnerRow);
            if(isRemove)
            {
                RemoveItem(tempRow);
            }

            if (tempRow == null || tempRow.IsEndEnter || index == 0)
            {
                OwnerRow.UpdateLayout(OwnerRow.StartPoint, this);
            }
            else
            {
                tempRow.UpdateLayout(tempRow.StartPoint, this);
            }
            UpdateLayout();

            AdjustScrollBar();
        }

        #region Input
        /// <summary>
        /// Splits the row at the caret. The new row takes over the current row's IsEndEnter flag,
        /// and the current row is marked as ending with Enter. Controls from the caret's index
        /// onward move to the new row, which is inserted directly after the current one, and the
        /// caret lands on its first control.
        /// </summary>
        private void InputEnter()
        {
            this.Text = "";
            XWRichTextRow newRow = new XWRichTextRow(this.ownerRichTextBox.RowCollection);
            newRow.IsEndEnter = this.ownerRow.IsEndEnter;
            this.ownerRow.IsEndEnter = true;
            int tempIndex = this.ownerRichTextBox.RowCollection.IndexOf(this.ownerRow) + 1;
            this.ownerRichTextBox.RowCollection.Insert(tempIndex, newRow);
            this.ownerRow.CutControlToNextRow(InnerControl, Index, newRow);
            newRow.UpdateLayout(newRow.StartPoint, this);
            SetPosition(newRow.StartPoint, newRow.Controls[0]);
            AdjustScrollBar();
        }

        private void InputBack()
        {
            // At the start of a row, Backspace removes the last character of the previous row's
            // last control and moves the caret there. Index is set one past the new length because
            // RemoveItem subtracts one: a length of 5 becomes 6 here and 5 again after the
            // decrement.
            if (Index == 0)
            {
                XWRichTextRow tempRow = OwnerRichTextBox.RowCollection.PreRow(OwnerRow);
                if (tempRow != null)
                {
                    InnerControlBase tempControl = tempRow.Controls[tempRow.Controls.Count - 1];
                    tempControl.RemoveAt(tempControl.Length - 1);
                    SetPosition(tempControl.StartPoint, tempControl);
                    this.Index = SelectionStart = tempControl.Length;
                    this.Index += 1;
                }
            }

            ChangeInnerControlValue(true);
        }

        /// <summary>
        /// Steps the index back one. Only when it drops below 0 and a previous row exists is the
        /// current row merged: the caret moves to the end of the previous row's last control, this
        /// row's content is copied into that row, and this row is removed from the collection.
        /// </summary>
        private void RemoveItem(XWRichTextRow tempRow)
        {
            Index -= 1;
            if (index >= 0 || tempRow == null)
            {
                return;
            }

            InnerControl = tempRow.Controls[tempRow.Controls.Count - 1];
            index = innerControl.Length;
            if (innerControl is TextInnerControl)
            {
                this.Text = ((TextBox)((TextInnerControl)innerControl).Content).Text;
                SelectionStart = this.Text.Length;
            }
            OwnerRow.CopyTo(tempRow);

            OwnerRichTextBox.RowCollection.Remove(OwnerRow);
            SetPosition(new Point(tempRow.Controls[0].StartPoint.X + tempRow.Controls[0].Width, tempRow.Controls[0].StartPoint.Y), tempRow.Controls[0]);
        }
        #endregion

        #region Adjust ScrollBar
        /// <summary>
        /// Compares the bottom of the last row with the box height. When the content is taller, the
        /// canvas height grows to match and the vertical bar is shown. Otherwise the bar is hidden
        /// and the view scrolls back to the top.
        /// </summary>
        private void AdjustScrollBar()
        {
            XWRichTextRowCollection rows = OwnerRichTextBox.RowCollection;
            if (rows.Count == 0)
            {
                return;
            }
            XWRichTextRow lastRow = rows[rows.Count - 1];
            double verticalOffset = lastRow.StartPoint.Y + lastRow.Height;
            ScrollBarVisibility tempVisibility = OwnerRichTextBox.Scroll.VerticalScrollBarVisibility;

            //当RichTextBox的高度小于 内容的高度
            if (verticalOffset > innerControl.OwnerRow.RichTextBox.Height)
            {
                // The box width changes by 8 only when the bar's visibility actually switches, so
                // repeated calls don't widen or narrow it again.
                if (tempVisibility == ScrollBarVisibility.Hidden)
                {
                    innerControl.OwnerRow.RichTextBox.Width += 8; 
                }
                innerControl.OwnerRow.RichTextBox.Canvas.Height = verticalOffset;
                OwnerRichTextBox.Scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                if (tempVisibility == ScrollBarVisibility.Visible)
                {
                    innerControl.OwnerRow.RichTextBox.Width -= 8;
                }
                OwnerRichTextBox.Scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                OwnerRichTextBox.Scroll.ScrollToVerticalOffset(0);
            }

            if (OwnerRichTextBox.Scroll.VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                Dispatcher.BeginInvoke(() =>
                    {
                        // Brings the caret row into view with 10 extra below it. A row at Y 300
                        // with height 20 in a box of height 200 needs offset 130. Scrolling
                        // happens only downward, never back up.
                        double curviewY = ownerRow.StartPoint.Y + ownerRow.Height + 10 - innerControl.OwnerRow.RichTextBox.Height;
                        if (OwnerRichTextBox.Scroll.VerticalOffset < curviewY)
                        {
                            OwnerRichTextBox.Scroll.ScrollToVerticalOffset(curviewY);
                        }
                    });
            }
        }
        #endregion
    }
}
