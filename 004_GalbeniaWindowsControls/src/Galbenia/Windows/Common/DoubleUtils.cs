using Galbenia.Silverlight.Extensions;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 布局计算中浮点数的比较：差别在舍入误差以内的两个数看作相等。
    /// </summary>
    internal static class DoubleUtils
    {
        /// <summary>
        /// value1 大于 value2，且两者不接近相等。
        /// </summary>
        public static bool GreaterThan(double value1, double value2)
        {
            return value1 > value2 && !value1.AreClose(value2);
        }

        /// <summary>
        /// value1 小于 value2，或两者接近相等。
        /// </summary>
        public static bool LessThanOrClose(double value1, double value2)
        {
            return value1 < value2 || value1.AreClose(value2);
        }
    }
}
