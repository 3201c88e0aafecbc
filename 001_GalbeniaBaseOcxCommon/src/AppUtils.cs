using System;

namespace Galbenia.BaseOcx.Common
{
    internal static class AppUtils
    {
        /// <summary>
        /// Splits the host's separated list, stripping one pair of surrounding double quotes from
        /// each element.
        /// </summary>
        public static String[] SplitString(String s, Char separator)
        {
            String[] list = s.Split(separator);
            for (int i = 0; i < list.Length; i++)
            {
                String tmp = list[i];
                if (tmp.Length >= 2 && tmp[0] == '\"' && tmp[tmp.Length - 1] == '\"')
                {
                    list[i] = tmp.Substring(1, tmp.Length - 2);
                }
            }
            return list;
        }
    }
}
