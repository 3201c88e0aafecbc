/*
 * Turns a border drag into a resize. The constructor stores the dragged border's name and the
 * pointer offset in pixels. GetHV gives the change of width and height, and Positon gives the new
 * top-left corner. Dragging a left or top border moves the control and changes its size the other
 * way, while dragging a right or bottom border only changes the size.
 */
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 拖动报表控件的边框改变大小：按拖动的边框名和鼠标偏移算出宽高的变化和控件的新位置。
    /// 拖动左边或上边时，控件的位置随鼠标移动，宽高反向变化；拖动右边或下边时位置不变。
    /// </summary>
    internal class ReportControlBorder
    {
        internal const string Left = "Left";
        internal const string Top = "Top";
        internal const string Right = "Right";
        internal const string Bottom = "Bottom";
        internal const string LeftTop = "LeftTop";
        internal const string RightTop = "RightTop";
        internal const string LeftBottom = "LeftBottom";
        internal const string RightBottom = "RightBottom";

        /// <summary>
        /// A name that matches none of the constants above, including null, gives no side, so GetHV
        /// is (0, 0) and Positon is the current position.
        /// </summary>
        private string name;
        private double offsetX;
        private double offsetY;
        private ReportControl reportControl;

        /// <param name="name">拖动的边框名，见 ReportControl.SelectedBorderName</param>
        /// <param name="offsetX">鼠标横向偏移（像素）</param>
        /// <param name="offsetY">鼠标纵向偏移（像素）</param>
        /// <param name="reportControl">改变大小的控件</param>
        public ReportControlBorder(string name, double offsetX, double offsetY, ReportControl reportControl)
        {
            this.name = name;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.reportControl = reportControl;
        }

        /// <summary>
        /// Each corner name counts for two sides; for example, LeftTop is both IsLeft and IsTop.
        /// </summary>
        private bool IsLeft
        {
            get { return name == Left || name == LeftTop || name == LeftBottom; }
        }

        private bool IsRight
        {
            get { return name == Right || name == RightTop || name == RightBottom; }
        }

        private bool IsTop
        {
            get { return name == Top || name == LeftTop || name == RightTop; }
        }

        private bool IsBottom
        {
            get { return name == Bottom || name == LeftBottom || name == RightBottom; }
        }

        /// <summary>
        /// 宽度（X）和高度（Y）的变化值。没有拖动边框时为 0。
        /// </summary>
        public Point GetHV()
        {
            Point point = new Point();
            // Dragging the left border 10 px to the right (offsetX 10) gives a width change of
            // -10.
            if (IsLeft) point.X = -offsetX;
            else if (IsRight) point.X = offsetX;
            if (IsTop) point.Y = -offsetY;
            else if (IsBottom) point.Y = offsetY;
            return point;
        }

        /// <summary>
        /// 改变大小后控件左上角在画布上的位置
        /// </summary>
        public Point Positon
        {
            get
            {
                Point point = new Point(Canvas.GetLeft(reportControl), Canvas.GetTop(reportControl));
                // In the same drag, a control at left 100 moves to 110, so its right edge stays
                // where it was.
                if (IsLeft) point.X += offsetX;
                if (IsTop) point.Y += offsetY;
                return point;
            }
        }
    }
}
