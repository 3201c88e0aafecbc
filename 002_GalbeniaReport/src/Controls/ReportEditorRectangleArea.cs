/*
 * One rectangular editor region in canvas pixel coordinates. Selection checks compare it with
 * control positions converted from millimetres to pixels. Render swaps its previous rectangle on
 * the canvas for a new one built from the current X, Y, size and disabled flag, placed behind
 * other children. A disabled area rejects every drag-in and is drawn gray with a green outline. An
 * enabled area's rectangle has no brushes, so it shows nothing. Hit testing uses the stored X, Y,
 * Width and Height, inclusive on all edges.
 */
using System;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace Galbenia.Report.Controls
{
    class ReportEditorRectangleArea : IReportEditorArea
    {
        private double x;

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        private double y;

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        private double width;

        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        private double height;

        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// When true, CheckAllowDragIn returns false for any input, and the next Render fills the
        /// rectangle light gray.
        /// </summary>
        private bool isDisable;

        public bool IsDisable
        {
            get { return isDisable; }
            set { isDisable = value; }
        }
        /// <summary>
        /// 矩形区域
        /// </summary>
        private Rectangle rect;
        /// <summary>
        /// 呈现区域画布
        /// </summary>
        private Canvas canvas;

        public ReportEditorRectangleArea(Canvas canvas)
        {
            this.canvas = canvas;
            this.isDisable = false;
        }
        /// <summary>
        /// Clear runs first so repeated renders leave a single rectangle. A z-index of -10 keeps it
        /// below children at the default z-index of 0.
        /// </summary>
        public void Render()
        {
            this.Clear();
            rect = GetRectangle();

            canvas.Children.Add(rect);
            Canvas.SetLeft(rect, this.x);
            Canvas.SetTop(rect, this.y);
            Canvas.SetZIndex(rect, -10);
        }

        /// <summary>
        /// Removes the rectangle added by the last Render, if it is still among the canvas
        /// children.
        /// </summary>
        public void Clear()
        {
            if (canvas.Children.Contains(this.rect))
            {
                canvas.Children.Remove(rect);
            }
        }
        private Rectangle GetRectangle()
        {
            Rectangle rectangle = new Rectangle();
            // Negative sizes are drawn as zero; for example, a width of -5 gives a 0-wide
            // rectangle. The stored width is unchanged and is still used by the drag-in checks.
            rectangle.Width = width > 0 ? width : 0;
            rectangle.Height = height > 0 ? height : 0;
            // Only disabled areas get brushes. Without Fill or Stroke, an enabled area's rectangle
            // paints nothing visible.
            if (isDisable)
            {
                rectangle.Fill = new SolidColorBrush(Colors.LightGray);
                rectangle.Stroke = new SolidColorBrush(Colors.Green);
            }
            rectangle.StrokeDashOffset = 10;
            rectangle.StrokeThickness = 0.5;
            rectangle.Stretch = Stretch.UniformToFill;
            return rectangle;
        }

        #region IReportEditorArea 成员


        /// <summary>
        /// The size argument is ignored; only the point is tested, edges included. With x = 10 and
        /// width = 100, point X values from 10 through 110 pass, and 110.5 fails.
        /// </summary>
        public bool CheckAllowDragIn(Point point, Size size)
        {
            if (IsDisable)
            {
                return false;
            }
            if (point.X < x)
            {
                return false;
            }
            if (point.Y < y)
            {
                return false;
            }
            if (point.X > x + width)
            {
                return false;
            }
            if (point.Y > y + height)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each control's top-left corner comes from its element's millimetre X/Y, converted to
        /// pixels through its Screen. The size built here does not affect the point-only check. An
        /// empty selection returns true.
        /// </summary>
        public bool CheckAllowDragIn(ReportControlCollection selectedControls)
        {
            Point point;
            Size size;
            foreach (ReportControl control in selectedControls)
            {
                point = new Point();
                point.X = control.Screen.MMToXPixie(control.ReportElement.X);
                point.Y = control.Screen.MMToYPixie(control.ReportElement.Y);
                size = new Size(control.ActualWidth, control.ActualHeight);
                if (!CheckAllowDragIn(point, size))
                    return false;
            }
            return true;
        }

        #endregion
    }
}
