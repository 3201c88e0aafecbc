/*
 * Lays children in lines along Orientation and wraps when the next child would run past the
 * available length. MeasureOverride measures every child and adds up the line thicknesses to
 * report the desired size. ArrangeOverride repeats the same line breaking on the DesiredSize
 * values from that pass and hands each finished line to ArrangeLine. Both passes must break lines
 * the same way for the arranged layout to match the measured size.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 自动换行面板：子元素按 Orientation 依次排列，一行放不下时换到下一行（纵向时为下一列）。
    /// 行的高度（纵向时为列的宽度）取该行最大的子元素。
    /// </summary>
    public class WrapPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(WrapPanel),
                new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Invalidating measure makes both layout passes run again, so the lines are rebuilt along
        /// the new axis.
        /// </summary>
        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WrapPanel)d).InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            // Length runs along a line and thickness across lines; for Vertical, width and height
            // swap roles. With an infinite available length no child ever wraps, so everything
            // sits on one line.
            double maxLineLength = horizontal ? availableSize.Width : availableSize.Height;
            double lineLength = 0, lineThickness = 0;
            double totalLength = 0, totalThickness = 0;
            foreach (UIElement child in Children)
            {
                // Each child gets the whole available size, not what is left of the line, so its
                // desired size does not depend on where it lands.
                child.Measure(availableSize);
                double length = horizontal ? child.DesiredSize.Width : child.DesiredSize.Height;
                double thickness = horizontal ? child.DesiredSize.Height : child.DesiredSize.Width;
                // A child that does not fit starts a new line, unless the line is still empty.
                if (lineLength > 0 && lineLength + length > maxLineLength)
                {
                    // Closing a line: the longest line sets the total length and the thicknesses
                    // add up. Example: horizontal, width 100, children 60x20, 50x30, 30x10. 60
                    // fits; 60+50 > 100 wraps, so line one is 60 by 20. Line two holds 50+30 = 80
                    // and is 30 thick, so the result is 80 by 50.
                    totalLength = Math.Max(totalLength, lineLength);
                    totalThickness += lineThickness;
                    lineLength = 0;
                    lineThickness = 0;
                }
                // A child longer than maxLineLength still goes on a line of its own, and the
                // reported length then exceeds the available size.
                lineLength += length;
                lineThickness = Math.Max(lineThickness, thickness);
            }
            // The last line is closed after the loop; with no children both totals stay 0 and the
            // size is 0 by 0.
            totalLength = Math.Max(totalLength, lineLength);
            totalThickness += lineThickness;
            return horizontal ? new Size(totalLength, totalThickness) : new Size(totalThickness, totalLength);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            double maxLineLength = horizontal ? finalSize.Width : finalSize.Height;
            int lineStart = 0;
            double lineLength = 0, lineThickness = 0, lineOffset = 0;
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                // Uses the DesiredSize left by the measure pass with the same break test, so the
                // lines match those measured when finalSize has the same length.
                double length = horizontal ? child.DesiredSize.Width : child.DesiredSize.Height;
                double thickness = horizontal ? child.DesiredSize.Height : child.DesiredSize.Width;
                if (lineLength > 0 && lineLength + length > maxLineLength)
                {
                    // The end index is exclusive; the child at i opens the next line.
                    ArrangeLine(lineStart, i, lineOffset, lineThickness, horizontal);
                    lineOffset += lineThickness;
                    lineStart = i;
                    lineLength = 0;
                    lineThickness = 0;
                }
                lineLength += length;
                lineThickness = Math.Max(lineThickness, thickness);
            }
            // With no children this range is empty and ArrangeLine places nothing.
            ArrangeLine(lineStart, Children.Count, lineOffset, lineThickness, horizontal);
            // The whole finalSize is returned, not the measured extent.
            return finalSize;
        }

        /// <summary>
        /// 排列 [start, end) 的子元素，它们都取整行的高度（纵向时为整列的宽度）。
        /// </summary>
        private void ArrangeLine(int start, int end, double lineOffset, double lineThickness, bool horizontal)
        {
            // Position restarts at 0 for each line, so lines align to the start and any slack at
            // the line's end stays empty.
            double position = 0;
            for (int i = start; i < end; i++)
            {
                UIElement child = Children[i];
                if (horizontal)
                {
                    child.Arrange(new Rect(position, lineOffset, child.DesiredSize.Width, lineThickness));
                    position += child.DesiredSize.Width;
                }
                else
                {
                    child.Arrange(new Rect(lineOffset, position, lineThickness, child.DesiredSize.Height));
                    position += child.DesiredSize.Height;
                }
            }
        }
    }
}
