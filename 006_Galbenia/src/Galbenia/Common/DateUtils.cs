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
