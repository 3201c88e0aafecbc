using System;
using System.Text;

namespace Galbenia.Common
{
    /// <summary>
    ///     字符串辅助方法。
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        ///     按指定的比较方式替换 str 中所有的 oldValue。
        /// </summary>
        public static string Replace(string str, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(oldValue))
            {
                return str;
            }

            var sb = new StringBuilder();
            int start = 0;
            int index = str.IndexOf(oldValue, comparisonType);
            while (index >= 0)
            {
                sb.Append(str, start, index - start);
                sb.Append(newValue);
                start = index + oldValue.Length;
                index = str.IndexOf(oldValue, start, comparisonType);
            }

            sb.Append(str, start, str.Length - start);
            return sb.ToString();
        }
    }
}
