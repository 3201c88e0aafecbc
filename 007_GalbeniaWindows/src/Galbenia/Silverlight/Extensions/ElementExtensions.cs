/*
 * Extension helpers: width queries on a FrameworkElement, brush creation from color text handed to
 * ColorUtils, and a tolerance-based comparison of doubles.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Galbenia.Windows.Common;

namespace Galbenia.Silverlight.Extensions
{
    /// <summary>
    /// 界面元素、颜色文字和浮点数的扩展方法。
    /// </summary>
    public static class ElementExtensions
    {
        /// <summary>
        /// 设定的宽度；未设定时为不限大小时测量出的宽度。
        /// </summary>
        public static double GetWidth(this FrameworkElement element)
        {
            return double.IsNaN(element.Width) ? element.MeasureWidth() : element.Width;
        }

        /// <summary>
        /// 不限大小时测量出的宽度。
        /// </summary>
        public static double MeasureWidth(this FrameworkElement element)
        {
            // Measuring with unlimited room sets the element's DesiredSize as a side effect of the
            // layout measure pass.
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return element.DesiredSize.Width;
        }

        /// <summary>
        /// 由颜色文字（如 "#73A9D8" 或颜色名）创建画刷。
        /// </summary>
        public static Brush CreateSolidColorBrush(this string color)
        {
            return ColorUtils.CreateSolidColorBrush(color);
        }

        /// <summary>
        /// 两个数相差在计算误差以内。
        /// </summary>
        public static bool AreClose(this double value1, double value2)
        {
            // Exact equality returns early. This covers two infinities of the same sign, whose
            // difference would be NaN and fail both tests below.
            if (value1 == value2) return true;
            // The tolerance grows with the magnitudes: the factor is double's machine epsilon, and
            // the +10 keeps it above zero near 0. AreClose(0, 1e-16) is true, since eps is about
            // 2.2e-15.
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131e-016;
            double delta = value1 - value2;
            return (-eps < delta) && (eps > delta);
        }
    }
}
