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
    

        /// <summary>
        ///     按字节计的长度：ASCII 字符 1 个字节，其他字符 2 个字节。
        /// </summary>
        public static int GetByteLength(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }

            int length = 0;
            foreach (char c in str)
            {
                length += c < 0x80 ? 1 : 2;
            }
            return length;
        }

        /// <summary>
        ///     取不超过 byteLength 个字节的开头部分（字节数同 GetByteLength）。
        /// </summary>
        public static string SubstringByByte(string str, int byteLength)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            int length = 0;
            for (int i = 0; i < str.Length; i++)
            {
                length += str[i] < 0x80 ? 1 : 2;
                if (length > byteLength)
                {
                    return str.Substring(0, i);
                }
            }
            return str;
        }

        /// <summary>
        ///     简单加密：text 的 UTF-8 字节依次与 key 的 UTF-8 字节（循环使用）异或，结果写成大写十六进制，
        ///     可直接放在 URL 中。
        /// </summary>
        public static string SimpleEncrypt(string text, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            byte[] keyData = Encoding.UTF8.GetBytes(key);
            var sb = new StringBuilder(data.Length * 2);
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append((data[i] ^ keyData[i % keyData.Length]).ToString("X2"));
            }
            return sb.ToString();
        }

        #region 拼音码

        // GB2312 一级汉字按拼音排序，各声母的第一个字的区位码（A 起，无 I、U、V）。
        private static readonly int[] pinyinAreaCodes = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        private const string pinyinInitials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        ///     拼音码：每个汉字取拼音首字母（GB2312 一级汉字），字母和数字照写（字母大写），其他字符略去。
        /// </summary>
        public static string GetPinyinCode(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            Encoding gb2312 = Encoding.GetEncoding(936);
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c)) sb.Append(char.ToUpperInvariant(c));
                    continue;
                }
                byte[] bytes = gb2312.GetBytes(c.ToString());
                if (bytes.Length != 2) continue;
                int code = bytes[0] * 256 + bytes[1];
                for (int i = pinyinInitials.Length - 1; i >= 0; i--)
                {
                    if (code >= pinyinAreaCodes[i] && code < pinyinAreaCodes[i + 1])
                    {
                        sb.Append(pinyinInitials[i]);
                        break;
                    }
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
