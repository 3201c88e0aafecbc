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
    }
}
