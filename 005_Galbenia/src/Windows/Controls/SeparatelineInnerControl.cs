/*
 * A separator line placed inside a rich text row. It takes no width, holds no text and ignores
 * editing calls, so caret moves and reflow pass over it. Its only real work is placing its Line on
 * the canvas along the bottom of the owning row.
 */
using System;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Nearly every editing member is a no-op or returns zero, so the separator never holds
    /// characters or a caret index.
    /// </summary>
    internal class SeparatelineInnerControl : InnerControlBase
    {
        private Line line;

        private SeparatelineInnerControl()
        {
            this.line = new Line();
        }

        /// <summary>
        /// The row is required because UpdateLayout reads its height to place the line.
        /// </summary>
        public SeparatelineInnerControl(XWRichTextRow row)
            : this()
        {
            ownerRow = row;
        }

        public override double SingleContentSpace
        {
            get { return 0; }
        }

        public override double ControlSpace
        {
            get { return 0; }
        }

        internal override object Content
        {
            get { return line; }
        }

        internal override double GetCaretX(double x)
        {
            return 0;
        }

        internal override void SetValue(object value, bool isRemove)
        {

        }

        internal override void Focus()
        {

        }

        internal override int Length
        {
            get { return 0; }
        }

        internal override void RemoveAt(int index)
        {

        }

        /// <summary>
        /// Aligns the bottom of this control with the bottom of the row. With a row at Y 40 and
        /// height 20, and a control height of 1, the top is 40 + 20 - 1 = 59. The start point comes
        /// back unchanged because the separator uses no horizontal space.
        /// </summary>
        internal override Point UpdateLayout(Point startPoint)
        {
            line.SetValue(Canvas.LeftProperty, startPoint.X);
            line.SetValue(Canvas.TopProperty, startPoint.Y + ownerRow.Height - Height);
            StartPoint = startPoint;
            return startPoint;
        }

        internal override bool Appand(InnerControlBase innerControl)
        {
            return true;
        }
        
        internal override InnerControlBase SelfOptimize(double startX)
        {
            return null;
        }

        /// <summary>
        /// Copying a separator is not supported, so callers that clone row contents must skip it.
        /// </summary>
        internal override InnerControlBase Clone(bool isIncludeContent)
        {
            throw new NotSupportedException();
        }

        internal override bool IsEmpty()
        {
            return false;
        }

        internal override int CalculatePosition(double relativeSpace)
        {
            return 0;
        }

        /// <summary>
        /// The getter always reports 0, so layout gives the separator no width whatever value was
        /// set.
        /// </summary>
        public override double Width
        {
            get
            {
                return 0;
            }
            set
            {
                base.Width = value;
            }
        }
    }
}
