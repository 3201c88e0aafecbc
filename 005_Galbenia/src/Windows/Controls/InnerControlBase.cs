using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// One inline element of an XWRichTextBox row (text run, table, separator line): the row lays
    /// its controls out left to right and the caret moves from one to the next.
    /// </summary>
    internal abstract class InnerControlBase
    {
        protected XWRichTextRow ownerRow;
        private Point startPoint;
        private double width;
        private double height;
        private MouseState controlMouseState = MouseState.None;

        #region 位置和尺寸
        public XWRichTextRow OwnerRow
        {
            get { return this.ownerRow; }
            set { this.ownerRow = value; }
        }

        /// <summary>
        /// Top-left point of the control on the editor canvas, set by the row layout.
        /// </summary>
        public Point StartPoint
        {
            get { return this.startPoint; }
            set { this.startPoint = value; }
        }

        public virtual double Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public virtual double Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Width of one unit of content (one character for text).
        /// </summary>
        public abstract double SingleContentSpace { get; }

        /// <summary>
        /// Extra room to the right of the control that still counts as a hit on it.
        /// </summary>
        public virtual double ControlSpace
        {
            get { return 0; }
        }

        /// <summary>
        /// Whether the control is being dragged or resized with the mouse; None for controls that
        /// cannot be.
        /// </summary>
        internal MouseState ControlMouseState
        {
            get { return this.controlMouseState; }
            set { this.controlMouseState = value; }
        }
        #endregion

        #region 内容
        /// <summary>
        /// The element shown on the editor canvas.
        /// </summary>
        internal abstract object Content { get; }

        internal abstract int Length { get; }

        internal abstract bool IsEmpty();

        internal abstract void SetValue(object value, bool isRemove);

        internal abstract void RemoveAt(int index);

        internal abstract void Focus();

        /// <summary>
        /// Caret X offset, relative to the control, for a point relativeSpace into it.
        /// </summary>
        internal abstract double GetCaretX(double x);

        /// <summary>
        /// Content index for a point relativeSpace into the control.
        /// </summary>
        internal abstract int CalculatePosition(double relativeSpace);

        /// <summary>
        /// Places the content at startPoint and returns the point where the next control begins.
        /// </summary>
        internal abstract Point UpdateLayout(Point startPoint);

        /// <summary>
        /// Merges innerControl into this control; false when it cannot be merged.
        /// </summary>
        internal abstract bool Appand(InnerControlBase innerControl);

        /// <summary>
        /// Fits the control into its row from startX on; returns the part that does not fit (to be
        /// moved to a new row), or null.
        /// </summary>
        internal abstract InnerControlBase SelfOptimize(double startX);

        internal abstract InnerControlBase Clone(bool isIncludeContent);

        /// <summary>
        /// Whether innerControl is of the same kind and format, so the two may be merged.
        /// </summary>
        internal virtual bool InnerControlEquals(InnerControlBase innerControl)
        {
            return false;
        }

        /// <summary>
        /// Inserts a value chosen in the editor menu at the caret; kinds the control does not take
        /// are ignored.
        /// </summary>
        internal virtual void InsertControl(XWRichTextCaret caret, object value)
        {
        }

        /// <summary>
        /// Applies the format in hash to the part of the control between start.X and end.X; false
        /// when the control lies at or before start.X, so the controls left of it are outside the
        /// selection.
        /// </summary>
        internal virtual bool ApplyPropertyValue(Point start, Point end, IHashObject hash)
        {
            return this.StartPoint.X > start.X;
        }
        #endregion

        #region 光标
        internal virtual void SetCaret(XWRichTextCaret caret)
        {
        }

        internal virtual void LoseCaret()
        {
        }

        /// <summary>
        /// The control before this one: in the same row, else the last control of the previous
        /// row; null at the start of the text.
        /// </summary>
        internal InnerControlBase PreInnerControl()
        {
            int index = this.ownerRow.Controls.IndexOf(this);
            if (index > 0)
            {
                return this.ownerRow.Controls[index - 1];
            }
            XWRichTextRow row = this.ownerRow.RichTextBox.RowCollection.PreRow(this.ownerRow);
            return row == null ? null : row.Controls[row.Controls.Count - 1];
        }

        /// <summary>
        /// The control after this one: in the same row, else the first control of the next row;
        /// null at the end of the text.
        /// </summary>
        internal InnerControlBase NextInnerControl()
        {
            int index = this.ownerRow.Controls.IndexOf(this);
            if (index != -1 && index < this.ownerRow.Controls.Count - 1)
            {
                return this.ownerRow.Controls[index + 1];
            }
            XWRichTextRow row = this.ownerRow.RichTextBox.RowCollection.NextRow(this.ownerRow);
            return row == null ? null : row.Controls[0];
        }
        #endregion

        #region 鼠标
        internal virtual void DoMouseMove(MouseEventArgs e)
        {
        }

        internal virtual void DoMouseUp()
        {
            this.ControlMouseState = MouseState.None;
        }
        #endregion

        #region 字体
        internal virtual FontWeight GetFontBold()
        {
            return this.ownerRow.RichTextBox.FontWeight;
        }

        internal virtual System.Windows.FontStyle GetFontItalic()
        {
            return this.ownerRow.RichTextBox.FontStyle;
        }

        /// <summary>
        /// The decorations of the content; null when it has none.
        /// </summary>
        internal virtual TextDecorationCollection GetFontUnderline()
        {
            return null;
        }

        internal virtual double GetFontSize()
        {
            return this.ownerRow.RichTextBox.FontSize;
        }

        internal virtual FontFamily GetFontFamily()
        {
            return this.ownerRow.RichTextBox.FontFamily;
        }
        #endregion
    }
}
