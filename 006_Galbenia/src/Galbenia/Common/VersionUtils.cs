using System;
using System.Globalization;

namespace Galbenia.Common
{
    /// <summary>
    ///     版本号辅助方法。
    /// </summary>
    public static class VersionUtils
    {
        /// <summary>
        ///     比较以 "." 分隔的两个版本号：逐段按数值比较，缺少的段为 0。
        ///     version1 较新时返回正数，相同时返回 0，较旧时返回负数。例如 "1.10" 比 "1.9" 新，"2.0" 与 "2" 相同。
        /// </summary>
        public static int CompareVersion(string version1, string version2)
        {
            int[] parts1 = Parse(version1);
            int[] parts2 = Parse(version2);
            int count = Math.Max(parts1.Length, parts2.Length);
            for (int i = 0; i < count; i++)
            {
                int part1 = i < parts1.Length ? parts1[i] : 0;
                int part2 = i < parts2.Length ? parts2[i] : 0;
                if (part1 != part2)
                {
                    return part1.CompareTo(part2);
                }
            }
            return 0;
        }

        /// <summary>
        ///     null 或空字符串没有段；某段不是整数时抛出 FormatException。
        /// </summary>
        private static int[] Parse(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return new int[0];
            }

            string[] texts = version.Split('.');
            int[] parts = new int[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                parts[i] = int.Parse(texts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            return parts;
        }
    }
}
