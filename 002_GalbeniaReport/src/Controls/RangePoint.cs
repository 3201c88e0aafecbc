/*
 * Mutable holder for a bounding box: MinPoint and MaxPoint stay at (0,0) until set, and this class
 * does not check that MinPoint lies above and left of MaxPoint.
 */
using System.Windows;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 一组控件所占的范围：左上角和右下角的像素坐标
    /// </summary>
    internal class RangePoint
    {
        private Point minPoint;
        private Point maxPoint;

        /// <summary>
        /// 左上角
        /// </summary>
        public Point MinPoint
        {
            get { return minPoint; }
            set { minPoint = value; }
        }

        /// <summary>
        /// 右下角
        /// </summary>
        public Point MaxPoint
        {
            get { return maxPoint; }
            set { maxPoint = value; }
        }
    }
}
