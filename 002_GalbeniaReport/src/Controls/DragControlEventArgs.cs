/*
 * Read-only event data for dragging report controls. The two-argument constructor serves the start
 * of a drag and leaves LastPoint and Point at their default (0,0). The four-argument constructor
 * chains to it, so a move or drop event carries the same controls and start point plus the two
 * mouse positions. No value can change after construction.
 */
using System;
using System.Windows;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 拖动报表控件的事件数据。位置都是编辑器画布上的像素坐标。
    /// </summary>
    public class DragControlEventArgs : EventArgs
    {
        /// <summary>
        /// The collection passed in is kept by reference, so handlers see the same collection
        /// object the raiser holds, not a snapshot of it.
        /// </summary>
        private ReportControlCollection controls;
        private Point startPoint;
        private Point lastPoint;
        private Point point;

        /// <summary>
        /// 开始拖动
        /// </summary>
        public DragControlEventArgs(ReportControlCollection controls, Point startPoint)
        {
            this.controls = controls;
            this.startPoint = startPoint;
        }

        /// <summary>
        /// 拖动中或拖动完成
        /// </summary>
        /// <param name="controls">拖动的控件</param>
        /// <param name="startPoint">开始拖动时控件的位置</param>
        /// <param name="lastPoint">上一次鼠标的位置</param>
        /// <param name="point">当前鼠标的位置</param>
        public DragControlEventArgs(ReportControlCollection controls, Point startPoint, Point lastPoint, Point point)
            : this(controls, startPoint)
        {
            this.lastPoint = lastPoint;
            this.point = point;
        }

        /// <summary>
        /// 拖动的控件
        /// </summary>
        public ReportControlCollection Controls
        {
            get { return controls; }
        }

        /// <summary>
        /// 开始拖动时控件的位置
        /// </summary>
        public Point StartPoint
        {
            get { return startPoint; }
        }

        /// <summary>
        /// 上一次鼠标的位置
        /// </summary>
        public Point LastPoint
        {
            get { return lastPoint; }
        }

        /// <summary>
        /// 当前鼠标的位置
        /// </summary>
        public Point Point
        {
            get { return point; }
        }
    }

    /// <summary>
    /// 拖动报表控件的事件处理程序
    /// </summary>
    public delegate void DragControlEventHandler(object sender, DragControlEventArgs e);
}
