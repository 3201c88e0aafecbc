/*
 * Draws helper lines on the report editor's canvas: dotted grid lines that ShowTableLine rebuilds
 * on each call, area lines placed by SetAreaLine, and one horizontal and one vertical dashed
 * alignment line that are created once and afterwards only shown or collapsed. ShowAlignLine
 * compares a dragged control's edges with the other unselected controls, shows the matching line
 * and stores a snapped top-left in Position without moving anything. SetLinesPosition stretches
 * the alignment lines across the canvas and must run again when the canvas size changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Galbenia.Report.Elements;
using Galbenia.Windows.Common;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 报表编辑器画布上的辅助线：网格线、区域线，以及拖动控件时的对齐虚拟线。
    /// 坐标都是画布上的像素，网格大小为毫米。
    /// </summary>
    internal class AlignLine
    {
        #region 常量
        /// <summary>
        /// 控件边与其它控件边相差不超过此距离（像素）时对齐
        /// </summary>
        private const double AlignDistance = 5;
        private const string AREA_LINE_COLOR = "#898989";
        private const string GRIDDING_LINE_COLOR = "#D3D3D3";
        private const string ALIGN_LINE_COLOR = "blue";
        #endregion

        #region 成员变量
        /// <summary>
        /// Supplies the canvas, the millimetre-to-pixel conversion and the list of controls that
        /// the methods here work on.
        /// </summary>
        private ReportEditor reportEditor;
        /// <summary>
        /// 横向对齐虚拟线
        /// </summary>
        private Line hAlignLine;
        /// <summary>
        /// 纵向对齐虚拟线
        /// </summary>
        private Line vAlignLine;
        private List<Line> griddingLines = new List<Line>();
        private bool isShowGriddingLines;
        private double griddingSize = 8;
        private Point position;
        #endregion

        public AlignLine(ReportEditor reportEditor)
        {
            this.reportEditor = reportEditor;
            hAlignLine = CreateAlignLine();
            vAlignLine = CreateAlignLine();
        }

        #region 属性
        /// <summary>
        /// 是否显示网格线
        /// </summary>
        internal bool IsShowGriddingLines
        {
            get { return isShowGriddingLines; }
            // Setting this or GriddingSize draws nothing by itself; ShowTableLine must run for the
            // change to appear.
            set { isShowGriddingLines = value; }
        }

        /// <summary>
        /// 网格大小。单位为MM
        /// </summary>
        internal double GriddingSize
        {
            get { return griddingSize; }
            set { griddingSize = value; }
        }

        /// <summary>
        /// 最近一次 ShowAlignLine 算出的控件位置：对齐时为对齐后的位置，否则为控件当前的位置
        /// </summary>
        internal Point Position
        {
            get { return position; }
        }
        #endregion

        #region 网格线
        /// <summary>
        /// Removes the gridding lines and, when they are switched on, draws them again every
        /// GriddingSize mm across the whole canvas, beneath everything else on it.
        /// </summary>
        internal void ShowTableLine()
        {
            Canvas canvas = reportEditor.Canvas;
            // The old lines are removed first on every call, so repeated calls don't stack copies
            // and switching the grid off clears it.
            foreach (Line line in griddingLines)
            {
                canvas.Children.Remove(line);
            }
            griddingLines.Clear();
            if (!isShowGriddingLines || griddingSize <= 0) return;
            // Each axis gets its own pixel step from reportEditor.Screen, so the x and y spacing
            // can differ in pixels.
            double xStep = reportEditor.Screen.MMToXPixie(griddingSize);
            double yStep = reportEditor.Screen.MMToYPixie(griddingSize);
            // Lines start one step in and stop before the edge: a 100-pixel width with a 30-pixel
            // step gives vertical lines at 30, 60 and 90, with none at 0 or 100.
            for (double x = xStep; x < canvas.Width; x += xStep)
            {
                AddGriddingLine(canvas, x, 0, x, canvas.Height);
            }
            for (double y = yStep; y < canvas.Height; y += yStep)
            {
                AddGriddingLine(canvas, 0, y, canvas.Width, y);
            }
        }

        private void AddGriddingLine(Canvas canvas, double x1, double y1, double x2, double y2)
        {
            Line line = new Line();
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
            line.Stroke = ColorUtils.CreateSolidColorBrush(GRIDDING_LINE_COLOR);
            line.StrokeThickness = 1;
            line.StrokeDashArray = new DoubleCollection() { 1, 2 };
            // Grid lines ignore the mouse and sit at ZIndex -20, so clicks and drags reach the
            // controls above them.
            line.IsHitTestVisible = false;
            Canvas.SetZIndex(line, -20);
            canvas.Children.Add(line);
            griddingLines.Add(line);
        }
        #endregion

        #region 区域线
        /// <summary>
        /// 设置区域线的位置并放到画布上。没有颜色的线用区域线的颜色。
        /// </summary>
        internal void SetAreaLine(Line line, double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
            // A brush already set by the caller is kept; only a line without one gets the default
            // grey.
            if (line.Stroke == null) line.Stroke = ColorUtils.CreateSolidColorBrush(AREA_LINE_COLOR);
            line.StrokeThickness = 1;
            // The Contains check lets the same line be repositioned on later calls without being
            // added to the canvas a second time.
            if (!reportEditor.Canvas.Children.Contains(line)) reportEditor.Canvas.Children.Add(line);
        }
        #endregion

        #region 对齐虚拟线
        private static Line CreateAlignLine()
        {
            Line line = new Line();
            line.Stroke = ColorUtils.CreateSolidColorBrush(ALIGN_LINE_COLOR);
            line.StrokeThickness = 1;
            line.StrokeDashArray = new DoubleCollection() { 2, 2 };
            line.IsHitTestVisible = false;
            line.Visibility = Visibility.Collapsed;
            // The line is created collapsed and outside the canvas; ShowLine adds it to the canvas
            // the first time it is shown.
            return line;
        }

        /// <summary>
        /// 对齐虚拟线跨过整个画布
        /// </summary>
        internal void SetLinesPosition()
        {
            Canvas canvas = reportEditor.Canvas;
            // Only the span along each line is set here; hAlignLine's Y and vAlignLine's X come
            // from ShowAlignLine.
            hAlignLine.X1 = 0;
            hAlignLine.X2 = canvas.Width;
            vAlignLine.Y1 = 0;
            vAlignLine.Y2 = canvas.Height;
        }

        /// <summary>
        /// Looks for an unselected control whose left or right edge lies within AlignDistance of
        /// the dragged control's left or right edge, and likewise for top and bottom. The first
        /// match on each axis shows its line at the other control's edge and moves Position so
        /// the edges meet; without a match Position is the control's current place.
        /// </summary>
        internal void ShowAlignLine(ReportControl reportControl)
        {
            double left = Canvas.GetLeft(reportControl);
            double top = Canvas.GetTop(reportControl);
            // xs holds the left and right edges and ys the top and bottom. ActualWidth and
            // ActualHeight are 0 before layout, which makes both edges of a pair coincide.
            double[] xs = new double[] { left, left + reportControl.ActualWidth };
            double[] ys = new double[] { top, top + reportControl.ActualHeight };
            position = new Point(left, top);
            bool isXAligned = false;
            bool isYAligned = false;
            foreach (ReportControl control in reportEditor.Controls)
            {
                if (control == reportControl || ReportElement.GetSelected(control)) continue;
                double controlLeft = Canvas.GetLeft(control);
                double controlTop = Canvas.GetTop(control);
                double[] controlXs = new double[] { controlLeft, controlLeft + control.ActualWidth };
                double[] controlYs = new double[] { controlTop, controlTop + control.ActualHeight };
                double offset, edge;
                // Once an axis has matched it is not checked again, so the first control in
                // Controls order that matches decides, not the closest one.
                if (!isXAligned && FindAlign(xs, controlXs, out offset, out edge))
                {
                    isXAligned = true;
                    // Example: left 100 and width 50 give edges 100 and 150, and another control
                    // at left 153 with width 40 gives 153 and 193. Since 150 and 153 differ by 3,
                    // the offset is 3, Position.X becomes 103 and the vertical line sits at 153.
                    position.X = left + offset;
                    vAlignLine.X1 = vAlignLine.X2 = edge;
                }
                if (!isYAligned && FindAlign(ys, controlYs, out offset, out edge))
                {
                    isYAligned = true;
                    position.Y = top + offset;
                    hAlignLine.Y1 = hAlignLine.Y2 = edge;
                }
                if (isXAligned && isYAligned) break;
            }
            ShowLine(vAlignLine, isXAligned);
            ShowLine(hAlignLine, isYAligned);
        }

        /// <summary>
        /// 隐藏对齐虚拟线
        /// </summary>
        internal void HiddenAlignLine()
        {
            ShowLine(vAlignLine, false);
            ShowLine(hAlignLine, false);
        }

        /// <summary>
        /// 找出相差不超过 AlignDistance 的一对边：offset 为移动的距离，alignEdge 为对齐到的边
        /// </summary>
        private static bool FindAlign(double[] edges, double[] otherEdges, out double offset, out double alignEdge)
        {
            // The dragged control's first edge is tried against both other edges before its second
            // edge, and the first pair within range wins. Edges 100 and 150 against 104 and 149
            // align 100 to 104, although 150 and 149 are closer.
            foreach (double edge in edges)
            {
                foreach (double otherEdge in otherEdges)
                {
                    if (Math.Abs(otherEdge - edge) <= AlignDistance)
                    {
                        offset = otherEdge - edge;
                        alignEdge = otherEdge;
                        return true;
                    }
                }
            }
            offset = alignEdge = 0;
            return false;
        }

        private void ShowLine(Line line, bool isVisible)
        {
            Canvas canvas = reportEditor.Canvas;
            // Lines are added to the canvas lazily and, once there, are only collapsed, never
            // removed.
            if (isVisible && !canvas.Children.Contains(line)) canvas.Children.Add(line);
            line.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}
