/*
 * Each run owns one borderless TextBox on the editor canvas, and that box holds both the text and
 * the format; width and height are measured from it whenever they are read. The row layout calls
 * UpdateLayout to place the box and SelfOptimize to cut off what overflows the canvas width.
 * Formatting a selection (ApplyPropertyValue) or inserting a table (InsertControl) splits the run
 * with Clone(false), which copies only the format, and inserts the new runs into the owner row's
 * Controls. The caret gets the run's font through SetCaret, and Focus forwards to it. Layout and
 * splitting need an owner row whose RichTextBox has a Canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// A run of text in one format inside a rich-text row, shown by a borderless TextBox on the
    /// editor canvas; the caret mirrors its text while it has the caret.
    /// </summary>
    internal class TextInnerControl : InnerControlBase
    {
        /// <summary>
        /// The format stored on this box is what Clone, InnerControlEquals and the font getters
        /// read, so it is the run's only record of its format.
        /// </summary>
        private TextBox textBox;
        /// <summary>
        /// Set by SetCaret and cleared by LoseCaret; while it is null, Focus does nothing.
        /// </summary>
        private XWRichTextCaret caret;

        private TextInnerControl()
        {
            this.textBox = new TextBox();
            this.textBox.BorderThickness = new Thickness(0);
            this.textBox.Padding = new Thickness(0);
            this.textBox.Background = new SolidColorBrush(Colors.Transparent);
            // Clicks go through to the editor canvas, which places the caret.
            this.textBox.IsHitTestVisible = false;
        }

        /// <summary>
        /// Without a row or RichTextBox the box keeps its default font, but Canvas, and with it
        /// layout and splitting, still needs both.
        /// </summary>
        public TextInnerControl(XWRichTextRow row)
            : this()
        {
            ownerRow = row;
            if (row != null && row.RichTextBox != null)
            {
                this.textBox.FontSize = row.RichTextBox.FontSize;
                this.textBox.FontFamily = row.RichTextBox.FontFamily;
            }
        }

        private string Text
        {
            // A null Text counts as empty, so Length and Substring calls never see null.
            get { return this.textBox.Text ?? ""; }
        }

        private Canvas Canvas
        {
            get { return ownerRow.RichTextBox.Canvas; }
        }

        public override double SingleContentSpace
        {
            // This is the average character width: 30 wide over 3 characters gives 10. An empty
            // run gives 0 instead of dividing by zero.
            get { return this.Length == 0 ? 0 : this.Width / this.Length; }
        }

        internal override object Content
        {
            get { return this.textBox; }
        }

        internal override int Length
        {
            get { return this.Text.Length; }
        }

        /// <summary>
        /// The measured width of the text in its font.
        /// </summary>
        public override double Width
        {
            // The width is measured on every read, so a format change shows in the next layout
            // without storing anything.
            get { return XWRichTextCaret.CalculateTextLength(this.textBox, this.Text); }
            set { base.Width = value; }
        }

        /// <summary>
        /// The line height of the font; an empty run is as high as one space.
        /// </summary>
        public override double Height
        {
            get
            {
                TextBlock tempTextBlock = new TextBlock()
                {
                    FontSize = this.textBox.FontSize,
                    FontFamily = this.textBox.FontFamily,
                    FontWeight = this.textBox.FontWeight,
                    FontStyle = this.textBox.FontStyle,
                    Text = this.Length == 0 ? " " : this.Text
                };
                return tempTextBlock.ActualHeight;
            }
            set { base.Height = value; }
        }

        internal override bool IsEmpty()
        {
            return this.Length == 0;
        }

        /// <summary>
        /// Takes the text the caret holds after an edit.
        /// </summary>
        internal override void SetValue(object value, bool isRemove)
        {
            // Any value that is not a TextBox leaves the run unchanged.
            TextBox source = value as TextBox;
            if (source != null)
            {
                this.textBox.Text = source.Text;
            }
        }

        internal override void RemoveAt(int index)
        {
            // An index outside the text is ignored rather than thrown on.
            if (index < 0 || index >= this.Length) return;
            this.textBox.Text = this.Text.Remove(index, 1);
        }

        internal override void Focus()
        {
            if (this.caret != null)
            {
                this.caret.Focus();
            }
        }

        internal override double GetCaretX(double x)
        {
            // x is first snapped to the nearest character boundary. With "abc" 10 wide per
            // character, x = 14 gives position 1, so the caret sits 10 in.
            return XWRichTextCaret.CalculateTextLength(this.textBox, this.Text.Substring(0, this.CalculatePosition(x)));
        }

        /// <summary>
        /// The character boundary nearest to relativeSpace: with "abc" 10 wide per character, 14
        /// gives 1 and 16 gives 2.
        /// </summary>
        internal override int CalculatePosition(double relativeSpace)
        {
            // Any point at or left of the run's start gives position 0.
            if (relativeSpace <= 0) return 0;
            double before = 0;
            for (int i = 1; i <= this.Length; i++)
            {
                // Each prefix is measured whole rather than summing single characters, so the
                // result matches how the box draws the text.
                double after = XWRichTextCaret.CalculateTextLength(this.textBox, this.Text.Substring(0, i));
                if (after >= relativeSpace)
                {
                    // A point exactly midway goes to the later boundary: 15 between 10 and 20
                    // gives 2.
                    return relativeSpace - before < after - relativeSpace ? i - 1 : i;
                }
                before = after;
            }
            // A point past the last character gives Length.
            return this.Length;
        }

        /// <summary>
        /// Places the text at the bottom of the row, so runs of different sizes share a base line.
        /// </summary>
        internal override Point UpdateLayout(Point startPoint)
        {
            // The box is added to the canvas once; later layouts only move it.
            if (!this.Canvas.Children.Contains(this.textBox))
            {
                this.Canvas.Children.Add(this.textBox);
            }
            this.textBox.SetValue(Canvas.LeftProperty, startPoint.X);
            // With a row 20 high and a run 14 high, the top is the row top plus 6.
            this.textBox.SetValue(Canvas.TopProperty, startPoint.Y + ownerRow.Height - this.Height);
            this.StartPoint = startPoint;
            // Point is a struct, so moving the parameter gives the next start and leaves the
            // StartPoint just stored unchanged.
            startPoint.X += this.Width;
            return startPoint;
        }

        internal override bool InnerControlEquals(InnerControlBase innerControl)
        {
            TextInnerControl other = innerControl as TextInnerControl;
            if (other == null) return false;
            TextBox box = other.textBox;
            // Clone shares the font family, decoration and brush objects, so runs split from one
            // another still compare equal and can be merged again.
            return box.FontSize == this.textBox.FontSize
                && Equals(box.FontFamily, this.textBox.FontFamily)
                && box.FontWeight == this.textBox.FontWeight
                && box.FontStyle == this.textBox.FontStyle
                && Equals(box.TextDecorations, this.textBox.TextDecorations)
                && Equals(box.Foreground, this.textBox.Foreground);
        }

        /// <summary>
        /// Appends the text of a run of the same format when the joined run still fits the row.
        /// </summary>
        internal override bool Appand(InnerControlBase innerControl)
        {
            TextInnerControl other = innerControl as TextInnerControl;
            if (other == null) return false;
            // Only the width is checked here. Start 100, widths 50 and 60 on a 200-wide canvas
            // gives 210 > 200, so false; the format is compared by InnerControlEquals.
            if (this.StartPoint.X + this.Width + other.Width > this.Canvas.Width) return false;
            this.textBox.Text = this.Text + other.Text;
            return true;
        }

        /// <summary>
        /// Cuts off the characters that do not fit between startX and the canvas's right edge; at
        /// the start of a row at least one character stays.
        /// </summary>
        internal override InnerControlBase SelfOptimize(double startX)
        {
            double maxWidth = this.Canvas.Width;
            // A run that fits, or an empty run, needs no split.
            if (startX + this.Width <= maxWidth || this.Length == 0) return null;
            int count = 0;
            // count ends as the number of leading characters that fit. Starting at 180 on a
            // 200-wide canvas with 10-wide characters, count is 2.
            while (count < this.Length
                && startX + XWRichTextCaret.CalculateTextLength(this.textBox, this.Text.Substring(0, count + 1)) <= maxWidth)
            {
                count++;
            }
            // A character wider than the canvas at the start of a row still stays, so wrapping
            // moves forward. Elsewhere, count 0 leaves this run empty and moves all its text to
            // the tail.
            if (count == 0 && startX == 0) count = 1;
            if (count >= this.Length) return null;
            // The tail gets this run's format but only the cut-off text. Its box goes on the
            // canvas now and is placed when the next row is laid out.
            TextInnerControl tail = (TextInnerControl)this.Clone(false);
            tail.textBox.Text = this.Text.Substring(count);
            this.textBox.Text = this.Text.Substring(0, count);
            this.Canvas.Children.Add(tail.textBox);
            return tail;
        }

        internal override InnerControlBase Clone(bool isIncludeContent)
        {
            // The StartPoint is copied too; it is replaced when the clone is laid out.
            TextInnerControl clone = new TextInnerControl(ownerRow);
            TextBox box = clone.textBox;
            box.FontSize = this.textBox.FontSize;
            box.FontFamily = this.textBox.FontFamily;
            box.FontWeight = this.textBox.FontWeight;
            box.FontStyle = this.textBox.FontStyle;
            box.TextDecorations = this.textBox.TextDecorations;
            box.Foreground = this.textBox.Foreground;
            if (isIncludeContent)
            {
                box.Text = this.Text;
            }
            clone.StartPoint = this.StartPoint;
            return clone;
        }

        /// <summary>
        /// A table is inserted at the caret, splitting the text around it; a format (hash) or a
        /// colour (brush) applies to the whole run. Other values are ignored.
        /// </summary>
        internal override void InsertControl(XWRichTextCaret caret, object value)
        {
            if (value is XWTable)
            {
                int index = caret.SelectionStart;
                // The tail is inserted before the table at the same index, so the table pushes it
                // along. The order ends as text, table, tail.
                int position = ownerRow.Controls.IndexOf(this) + 1;
                TableInnerControl table = new TableInnerControl(ownerRow);
                table.SetValue(value, false);
                // SelectionStart is taken as an index into this run. At or past its end nothing is
                // split, and the table simply follows the run.
                if (index < this.Length)
                {
                    TextInnerControl tail = (TextInnerControl)this.Clone(false);
                    tail.textBox.Text = this.Text.Substring(index);
                    this.textBox.Text = this.Text.Substring(0, index);
                    ownerRow.Controls.Insert(position, tail);
                }
                ownerRow.Controls.Insert(position, table);
                this.Canvas.Children.Add((FrameworkElement)table.Content);
            }
            else if (value is IHashObject)
            {
                this.ApplyProperties((IHashObject)value);
                // After a format change the caret is given the run's new font again.
                this.SetCaret(caret);
            }
            else if (value is Brush)
            {
                this.textBox.Foreground = (Brush)value;
            }
        }

        /// <summary>
        /// Splits off the characters outside start.X..end.X into runs of their own and formats the
        /// rest.
        /// </summary>
        internal override bool ApplyPropertyValue(Point start, Point end, IHashObject hash)
        {
            double left = this.StartPoint.X;
            double right = left + this.Width;
            // Example: a run at 100 holds "abcd", 10 wide per character, with start.X 112 and
            // end.X 128. This gives first 1 and last 3, so "d" becomes the tail, "a" the head and
            // "bc" is formatted.
            if (right <= start.X) return false;
            if (left >= end.X) return true;
            int first = this.CalculatePosition(start.X - left);
            int last = this.CalculatePosition(end.X - left);
            int position = ownerRow.Controls.IndexOf(this);
            // The tail is cut first, because both first and last count from the original text
            // start; cutting the head first would shift last.
            if (last < this.Length)
            {
                TextInnerControl tail = (TextInnerControl)this.Clone(false);
                tail.textBox.Text = this.Text.Substring(last);
                this.textBox.Text = this.Text.Substring(0, last);
                // The tail goes in after this run while position still points at this run; the
                // head is then inserted at position, in front of it.
                ownerRow.Controls.Insert(position + 1, tail);
                this.Canvas.Children.Add(tail.textBox);
            }
            if (first > 0)
            {
                TextInnerControl head = (TextInnerControl)this.Clone(false);
                head.textBox.Text = this.Text.Substring(0, first);
                this.textBox.Text = this.Text.Substring(first);
                ownerRow.Controls.Insert(position, head);
                this.Canvas.Children.Add(head.textBox);
            }
            this.ApplyProperties(hash);
            return left > start.X;
        }

        private void ApplyProperties(IHashObject hash)
        {
            if (hash.ContainsKey("bold")) this.textBox.FontWeight = (FontWeight)hash["bold"];
            if (hash.ContainsKey("italic")) this.textBox.FontStyle = (System.Windows.FontStyle)hash["italic"];
            if (hash.ContainsKey("underline")) this.textBox.TextDecorations = (TextDecorationCollection)hash["underline"];
            if (hash.ContainsKey("fontsize")) this.textBox.FontSize = Convert.ToDouble(hash["fontsize"]);
            if (hash.ContainsKey("fontfamily")) this.textBox.FontFamily = (FontFamily)hash["fontfamily"];
            if (hash.ContainsKey("fontcolor")) this.textBox.Foreground = (Brush)hash["fontcolor"];
        }

        /// <summary>
        /// The caret takes the run's font, so that it measures the text as the run shows it.
        /// </summary>
        internal override void SetCaret(XWRichTextCaret caret)
        {
            this.caret = caret;
            // The caret is kept so that Focus can forward to it.
            caret.FontSize = this.textBox.FontSize;
            caret.FontFamily = this.textBox.FontFamily;
            caret.FontWeight = this.textBox.FontWeight;
            caret.FontStyle = this.textBox.FontStyle;
        }

        internal override void LoseCaret()
        {
            this.caret = null;
        }

        internal override FontWeight GetFontBold()
        {
            return this.textBox.FontWeight;
        }

        internal override System.Windows.FontStyle GetFontItalic()
        {
            return this.textBox.FontStyle;
        }

        internal override TextDecorationCollection GetFontUnderline()
        {
            // An empty decoration collection is reported as null, the same as none, matching the
            // base default.
            return this.textBox.TextDecorations == null || this.textBox.TextDecorations.Count == 0 ? null : this.textBox.TextDecorations;
        }

        internal override double GetFontSize()
        {
            return this.textBox.FontSize;
        }

        internal override FontFamily GetFontFamily()
        {
            return this.textBox.FontFamily;
        }
    }
}
