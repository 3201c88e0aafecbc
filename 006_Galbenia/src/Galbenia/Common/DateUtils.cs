using System;
using System.Globalization;

namespace Galbenia.Common
{
    /// <summary>
    ///     日期与字符串的相互转换，格式与区域设置无关。
    /// </summary>
    public static class DateUtils
    {
        private static readonly string[] DateFormats = new string[]
        {
            "yyyy-M-d", "yyyy-M-d H:m", "yyyy-M-d H:m:s", "yyyy-M-d H:m:s.fff", "yyyy-M-dTH:m:s",
            "yyyy/M/d", "yyyy/M/d H:m", "yyyy/M/d H:m:s", "yyyyMMdd"
        };

        /// <summary>
        ///     转换为“yyyy-MM-dd HH:mm:ss”。
        /// </summary>
        public static string DateTimeToStr(object value)
        {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     今天的日期。
        /// </summary>
        public static DateTime Today
        {
            get { return DateTime.Today; }
        }

        /// <summary>
        ///     转换为“yyyy-MM-dd”；null 为空串。
        /// </summary>
        public static string DateToStr(object value)
        {
            if (value == null) return string.Empty;
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     转换为“HH:mm:ss”；null 为空串。
        /// </summary>
        public static string TimeToStr(object value)
        {
            if (value == null) return string.Empty;
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     两个日期相差的天数（date1 减 date2），不计时间部分。
        /// </summary>
        public static int GetDaysBetween(DateTime date1, DateTime date2)
        {
            return (date1.Date - date2.Date).Days;
        }

        /// <summary>
        ///     解析日期或日期时间字符串；不能解析时返回 null。
        /// </summary>
        public static DateTime? StrToDate(string str)
        {
            DateTime result;
            if (!string.IsNullOrEmpty(str) &&
                DateTime.TryParseExact(str.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return null;
        }
    }
}
