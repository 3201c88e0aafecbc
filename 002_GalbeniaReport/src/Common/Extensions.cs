/*
 * Tolerant comparisons of layout doubles built on AreClose, so values within its tolerance count
 * as equal, plus a font-name setter for text blocks.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Silverlight.Extensions;

namespace Galbenia.Report.Common
{
    /// <summary>
    /// 布局计算中比较毫米值(相差在计算误差以内视为相等)，以及设置文字块的字体
    /// </summary>
    internal static class Extensions
    {
        internal static bool IsZero(this double value)
        {
            return value.AreClose(0);
        }

        internal static bool IsGreaterThan(this double value1, double value2)
        {
            // The value must be strictly greater and not close, so two values that AreClose treats
            // as equal are never greater than each other.
            return value1 > value2 && !value1.AreClose(value2);
        }

        internal static bool IsGreaterThanOrClose(this double value1, double value2)
        {
            // The non-strict form: close values count as greater-or-equal even when value1 is
            // slightly smaller.
            return value1 > value2 || value1.AreClose(value2);
        }

        internal static bool IsLessThanOrClose(this double value1, double value2)
        {
            return value1 < value2 || value1.AreClose(value2);
        }

        /// <summary>
        /// 按字体名称设置文字块的字体
        /// </summary>
        internal static void SetFontName(TextBlock textBlock, string fontName)
        {
            textBlock.FontFamily = new FontFamily(fontName);
        }
    }
}
