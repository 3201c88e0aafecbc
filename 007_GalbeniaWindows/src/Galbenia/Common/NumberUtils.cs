/*
 * Number helpers. Format turns any value into a decimal through TryToDecimal, rounds it with
 * Round, then pads or trims the fraction and can group thousands. GetUpperCase writes Chinese
 * upper-case numerals: it splits the value into integer and fraction digits and passes the integer
 * digits to GetUpperInteger, which reads them in four-digit sections. Format and GetUpperCase both
 * round through Round, but GetUpperCase always rounds half away from zero. The class holds only
 * constant tables and keeps no state.
 */
using System;
using System.Globalization;
using System.Text;
using Galbenia.Windows.Controls;

namespace Galbenia.Common
{
    /// <summary>
    ///     数值的格式化、舍入与转换。
    /// </summary>
    public static class NumberUtils
    {
        /// <summary>
        /// Indexed by value: UpperDigits[d] is the numeral for digit d, UpperUnits[u] the unit for
        /// position u inside a four-digit section, and UpperSections[s] the suffix for section s
        /// counted from the right.
        /// </summary>
        private const string UpperDigits = "零壹贰叁肆伍陆柒捌玖";
        private static readonly string[] UpperUnits = { "", "拾", "佰", "仟" };
        private static readonly string[] UpperSections = { "", "万", "亿", "万亿" };

        /// <summary>
        ///     大于等于此值的数，其位数超过了 double 能精确表示的 15 位。
        /// </summary>
        private const decimal LargeDecimal = 1000000000000000m;

        /// <summary>
        ///     按四舍五入格式化，见 <see cref="Format(object, int, int, NumberRoundMode, bool, bool)" />。
        /// </summary>
        public static string Format(object value, int decimalDigits, int decimalScale)
        {
            return Format(value, decimalDigits, decimalScale, NumberRoundMode.Normal, false, false);
        }

        public static string Format(object value, int decimalDigits, int decimalScale, NumberRoundMode roundMode)
        {
            return Format(value, decimalDigits, decimalScale, roundMode, false, false);
        }

        /// <summary>
        /// Rounds half away from zero, like the three-argument overload.
        /// </summary>
        public static string Format(object value, int decimalDigits, int decimalScale, bool displayThousandSeperator, bool displayEmptyForZero)
        {
            return Format(value, decimalDigits, decimalScale, NumberRoundMode.Normal, displayThousandSeperator, displayEmptyForZero);
        }

        /// <summary>
        ///     把数值格式化为文本：小数部分至少 decimalDigits 位（不足补零），至多 decimalScale 位
        ///     （多出的按 roundMode 舍入；小于 0 表示不限）。例如 Format(3.14159, 0, 2) 得 "3.14"，
        ///     Format(5, 2, 2) 得 "5.00"。null 或空串得空串；不是数值的值原样转为文本。
        /// </summary>
        public static string Format(object value, int decimalDigits, int decimalScale, NumberRoundMode roundMode, bool displayThousandSeperator, bool displayEmptyForZero)
        {
            if (value == null) return string.Empty;
            decimal d;
            // Strings parse in the invariant culture with NumberStyles.Number, so "1,234.5" is
            // accepted; a value that is not numeric, such as "abc", comes back as its own text.
            if (!TryToDecimal(value, out d))
            {
                return value.ToString();
            }
            if (decimalScale >= 0)
            {
                // Rounding comes before the zero test, so 0.004 with scale 2 becomes 0 and shows
                // as empty when displayEmptyForZero is set.
                d = Round(d, decimalScale, roundMode);
            }
            if (d == 0 && displayEmptyForZero)
            {
                return string.Empty;
            }

            // The invariant culture keeps "." as the separator under any current culture; a
            // decimal's text keeps the trailing zeros of its scale, which the trim below removes.
            string text = d.ToString(CultureInfo.InvariantCulture);
            int dot = text.IndexOf('.');
            string intPart = dot >= 0 ? text.Substring(0, dot) : text;
            // Trailing zeros are dropped, then padded back up to decimalDigits: 5.10 with one
            // digit gives "5.1", with three gives "5.100". With a negative scale, every
            // significant fraction digit stays.
            string fracPart = dot >= 0 ? text.Substring(dot + 1).TrimEnd('0') : string.Empty;
            if (fracPart.Length < decimalDigits)
            {
                fracPart = fracPart.PadRight(decimalDigits, '0');
            }
            if (displayThousandSeperator)
            {
                intPart = InsertThousandSeperator(intPart);
            }
            return fracPart.Length > 0 ? intPart + "." + fracPart : intPart;
        }

        private static string InsertThousandSeperator(string intPart)
        {
            // The sign is stripped so that only digits are counted: "-1234567" gives "-1,234,567".
            bool negative = intPart.StartsWith("-");
            string digits = negative ? intPart.Substring(1) : intPart;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < digits.Length; i++)
            {
                // (digits.Length - i) counts the digits from i to the end, so a comma goes before
                // every position with a multiple of three digits left; for "1234567" that is
                // positions 1 and 4.
                if (i > 0 && (digits.Length - i) % 3 == 0)
                {
                    sb.Append(',');
                }
                sb.Append(digits[i]);
            }
            return negative ? "-" + sb.ToString() : sb.ToString();
        }

        private static bool TryToDecimal(object value, out decimal d)
        {
            // Strings use TryParse and other values use Convert.ToDecimal. A cast, format or
            // overflow error, such as from double.NaN or a non-convertible object, gives false;
            // any other exception propagates.
            if (value is string)
            {
                return decimal.TryParse((string)value, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
            }
            try
            {
                d = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                d = 0;
                return false;
            }
        }

        /// <summary>
        ///     四舍五入到 decimals 位小数。
        /// </summary>
        public static decimal Round(decimal value, int decimals)
        {
            return Round(value, decimals, NumberRoundMode.Normal);
        }

        /// <summary>
        ///     Normal 是四舍五入（2.5 得 3），RoundToNearest 是四舍六入五成双（2.5 得 2）。
        /// </summary>
        public static decimal Round(decimal value, int decimals, NumberRoundMode roundMode)
        {
            // Any mode other than RoundToNearest rounds half away from zero, for negatives too:
            // -2.5 gives -3. decimals must lie between 0 and 28, or Math.Round throws.
            MidpointRounding mode = roundMode == NumberRoundMode.RoundToNearest ? MidpointRounding.ToEven : MidpointRounding.AwayFromZero;
            return Math.Round(value, decimals, mode);
        }

        /// <summary>
        ///     文本是否是数值（可带负号、小数点和千分号）。
        /// </summary>
        public static bool IsDecimal(string text)
        {
            decimal d;
            // NumberStyles.Number allows surrounding whitespace, a leading or trailing sign,
            // commas and a decimal point, but no exponent, so "1e5" is false.
            return !string.IsNullOrEmpty(text)
                && decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>
        ///     数值的位数是否超过了 double 能精确表示的 15 位整数位。
        /// </summary>
        public static bool IsLargeDecimal(decimal value)
        {
            // The absolute value is compared, so -1e15 counts as large, while 999,999,999,999,999
            // does not.
            return Math.Abs(value) >= LargeDecimal;
        }

        /// <summary>
        ///     把文本转为整数；不是整数（包括空串）时返回 null。
        /// </summary>
        public static int? ParseInt(string text)
        {
            int value;
            // NumberStyles.Integer allows whitespace and a sign but no separators; null, "1.0" and
            // values outside the int range give null.
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        ///     把数值转为中文大写。先四舍五入到 decimalScale 位小数。
        ///     Write：整数部分后接“点”和各位小数，如 123.45 得“壹佰贰拾叁点肆伍”；
        ///     Money：元、角、分（只取两位小数），没有角分时加“整”，如 123.4 得“壹佰贰拾叁元肆角整”。
        ///     负数前加“负”；None 原样返回数值文本。
        /// </summary>
        public static string GetUpperCase(decimal value, int decimalScale, NumberUpperCaseKind kind)
        {
            if (kind == NumberUpperCaseKind.None)
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
            if (kind == NumberUpperCaseKind.Money)
            {
                // Money keeps at most two decimals; a negative scale turns into 0 in the next
                // step, so only the integer is written.
                decimalScale = Math.Min(decimalScale, 2);
            }
            // Example: Money, 123.456 with scale 3: the scale becomes 2 and the value becomes
            // 123.46.
            value = Round(value, Math.Max(decimalScale, 0));
            bool negative = value < 0;
            value = Math.Abs(value);

            decimal intValue = decimal.Truncate(value);
            // The fraction digits are read from the text of the remainder after truncation, with
            // trailing zeros removed: 123.40 gives "4".
            string fraction = (value - intValue).ToString(CultureInfo.InvariantCulture);
            fraction = fraction.IndexOf('.') >= 0 ? fraction.Substring(fraction.IndexOf('.') + 1).TrimEnd('0') : string.Empty;

            StringBuilder sb = new StringBuilder();
            if (negative)
            {
                sb.Append('负');
            }
            string intText = GetUpperInteger(intValue.ToString(CultureInfo.InvariantCulture));
            if (kind == NumberUpperCaseKind.Write)
            {
                sb.Append(intText);
                if (fraction.Length > 0)
                {
                    sb.Append('点');
                    foreach (char ch in fraction)
                    {
                        sb.Append(UpperDigits[ch - '0']);
                    }
                }
                return sb.ToString();
            }

            // jiao and fen are the first and second fraction digits; a missing digit counts as 0.
            int jiao = fraction.Length > 0 ? fraction[0] - '0' : 0;
            int fen = fraction.Length > 1 ? fraction[1] - '0' : 0;
            // The integer and 元 are written when there is an integer part or nothing at all, so
            // 0.5 gives "伍角整" and 0 gives "零元整".
            if (intValue > 0 || (jiao == 0 && fen == 0))
            {
                sb.Append(intText).Append('元');
            }
            if (jiao == 0 && fen == 0)
            {
                sb.Append('整');
                return sb.ToString();
            }
            if (jiao > 0)
            {
                sb.Append(UpperDigits[jiao]).Append('角');
            }
            else if (intValue > 0)
            {
                // A zero jiao between yuan and fen reads as 零: 10.05 gives "壹拾元零伍分".
                sb.Append('零');
            }
            if (fen > 0)
            {
                sb.Append(UpperDigits[fen]).Append('分');
            }
            else
            {
                sb.Append('整');
            }
            return sb.ToString();
        }

        /// <summary>
        ///     整数的中文大写，每四位一节（万、亿），节内与节间的连续零读一个“零”。
        /// </summary>
        private static string GetUpperInteger(string digits)
        {
            // Zero is the only input that gives 零 alone; otherwise a zero is never written first.
            if (digits == "0")
            {
                return UpperDigits[0].ToString();
            }
            StringBuilder sb = new StringBuilder();
            bool pendingZero = false;
            // Number of four-digit sections, rounded up: 9 digits give 3 sections, and the
            // leftmost one may be shorter.
            int sectionCount = (digits.Length + 3) / 4;
            for (int section = sectionCount - 1; section >= 0; section--)
            {
                int end = digits.Length - section * 4;
                int start = Math.Max(0, end - 4);
                string part = digits.Substring(start, end - start);
                bool sectionHasDigit = false;
                for (int i = 0; i < part.Length; i++)
                {
                    int digit = part[i] - '0';
                    int unit = part.Length - i - 1;
                    if (digit == 0)
                    {
                        // A zero becomes pending only once something has been written. A run of
                        // zeros, even across sections, turns into one 零 just before the next
                        // non-zero digit, and trailing zeros are never written. Example: "100500"
                        // gives "壹拾万零伍佰".
                        pendingZero = sb.Length > 0;
                        continue;
                    }
                    if (pendingZero)
                    {
                        sb.Append(UpperDigits[0]);
                        pendingZero = false;
                    }
                    sb.Append(UpperDigits[digit]).Append(UpperUnits[unit]);
                    sectionHasDigit = true;
                }
                if (sectionHasDigit)
                {
                    // Only a section with a non-zero digit gets its suffix, so 100000000 reads
                    // "壹亿" with no 万. Section numbers past the table take its last entry.
                    sb.Append(UpperSections[Math.Min(section, UpperSections.Length - 1)]);
                }
            }
            return sb.ToString();
        }
    }
}
