using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// The font names and sizes the online editor offers, built once from the fonts the report
    /// service reports (as the report designer's font list).
    /// </summary>
    internal static class FontManager
    {
        private static List<string> fontNames;
        private static Dictionary<string, string> fontFamilies;
        private static int[] fontSizes = new int[] { 8, 9, 10, 11, 12, 13, 14, 15, 16, 18, 20, 22, 24, 26, 28, 32, 36, 40, 48, 56, 64, 72 };

        static FontManager()
        {
            fontNames = new List<string>();
            // Localized names of the fonts the renderer knows by family name.
            fontFamilies = new Dictionary<string, string>();
            fontFamilies.Add("仿宋体", "FangSong_GB2312");
            fontFamilies.Add("楷体", "KaiTi_GB2312");
            fontFamilies.Add("黑体", "SimHei");
            fontFamilies.Add("微软雅黑", "Microsoft YaHei");
            fontFamilies.Add("微软正黑体", "Microsoft JhengHei");
            fontFamilies.Add("细明体", "MingLiU");
            fontFamilies.Add("宋体", "SimSun");
            fontFamilies.Add("新宋体", "NSimSun");
            fontFamilies.Add("宋体-18030", "SimSun-18030");
            fontFamilies.Add("新宋体-18030", "NSimSun-18030");
            fontFamilies.Add("隶书", "LiSu");
            fontFamilies.Add("幼圆", "YouYuan");
            fontFamilies.Add("华文彩云", "STCaiyun");
            fontFamilies.Add("华文琥珀", "STHupo");
            fontFamilies.Add("华文楷体", "STKaiti");
            fontFamilies.Add("华文隶书", "STLiti");
            fontFamilies.Add("华文宋体", "STSong");
            fontFamilies.Add("华文细黑", "STXihei");
            fontFamilies.Add("华文新魏", "STXinwei");
            fontFamilies.Add("华文行楷", "STXingkai");
            fontFamilies.Add("华文中宋", "STZhongs");
            // Vertical fonts (names starting with '@') and repeated names are left out.
            foreach (string name in Galbenia.BaseOcx.Common.ReportService.Instance.GetFontNames())
            {
                if (!string.IsNullOrEmpty(name) && name[0] != '@' && !fontNames.Contains(name.Trim()))
                {
                    fontNames.Add(name.Trim());
                }
            }
        }

        internal static string[] FontNames
        {
            get { return fontNames.ToArray(); }
        }

        internal static int[] FontSizes
        {
            get { return fontSizes; }
        }

        /// <summary>
        /// The family name for a shown font name: "宋体" gives "SimSun"; a name without a mapping is
        /// its own family name.
        /// </summary>
        internal static string GetFontFamilyName(string fontName)
        {
            string family;
            if (fontName != null && fontFamilies.TryGetValue(fontName.Trim(), out family))
            {
                return family;
            }
            return fontName;
        }
    }
}
