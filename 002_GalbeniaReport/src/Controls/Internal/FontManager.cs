/*
 * Builds, once in the static constructor, a lookup of selectable font names and a fixed list of
 * font sizes for the editor. Installed font names come from the report service. Names found in a
 * built-in map of Chinese display names are registered with their English family name, and all
 * others with themselves. FontNames and FontSizes hand out fresh arrays, and GetFontFamily turns a
 * registered name back into the family name to use.
 */
namespace Galbenia.Report.Controls.Internal
{
    using Galbenia.Report.Kernel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Resources;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    internal static class FontManager
    {
        // Fields
        private static IReportService reportService;
        /// <summary>
        /// Keyed by the display name; FontInfo holds the family name that GetFontFamily returns.
        /// </summary>
        private static IDictionary<string, FontInfo> fonts;
        private static List<int> fontSizeList;

        // Methods
        static FontManager()
        {
            reportService = ReportService.Instance;
            fonts = new Dictionary<string, FontInfo>();
            fontSizeList = new List<int>();
            // Only consulted for names the service reports, so a mapped font that is not installed
            // never appears.
            Galbenia.Collections.Hashtable fontFamilyMap = new Galbenia.Collections.Hashtable();
            fontFamilyMap.Add("仿宋体", "FangSong_GB2312");
            fontFamilyMap.Add("楷体", "KaiTi_GB2312");
            fontFamilyMap.Add("黑体", "SimHei");
            fontFamilyMap.Add("微软雅黑", "Microsoft YaHei");
            fontFamilyMap.Add("微软正黑体", "Microsoft JhengHei");
            fontFamilyMap.Add("细明体", "MingLiU");
            fontFamilyMap.Add("宋体", "SimSun");
            fontFamilyMap.Add("新宋体", "NSimSun");
            fontFamilyMap.Add("宋体-18030", "SimSun-18030");
            fontFamilyMap.Add("新宋体-18030", "NSimSun-18030");
            fontFamilyMap.Add("隶书", "LiSu");
            fontFamilyMap.Add("幼圆", "YouYuan");
            fontFamilyMap.Add("华文彩云", "STCaiyun");
            fontFamilyMap.Add("华文琥珀", "STHupo");
            fontFamilyMap.Add("华文楷体", "STKaiti");
            fontFamilyMap.Add("华文隶书", "STLiti");
            fontFamilyMap.Add("华文宋体", "STSong");
            fontFamilyMap.Add("华文细黑", "STXihei");
            fontFamilyMap.Add("华文新魏", "STXinwei");
            fontFamilyMap.Add("华文行楷", "STXingkai");
            fontFamilyMap.Add("华文中宋", "STZhongs");
            string[] fontNames = reportService.GetFontNames();
            // Walks the names from last to first. Since AddFontFamily ignores a name already
            // registered, a name listed twice keeps the entry seen first here, which is the later
            // one in the array.
            for (int j = fontNames.Length - 1; j >= 0; j--)
            {
                // Null or empty names and names beginning with '@' are skipped.
                if (!string.IsNullOrEmpty(fontNames[j]) && (fontNames[j][0] != '@'))
                {
                    // Mapped names are registered trimmed; unmapped names keep the exact string,
                    // spaces included.
                    if (fontFamilyMap.ContainsKey(fontNames[j].Trim()))
                    {
                        AddFontFamily(fontNames[j].Trim(), fontFamilyMap[fontNames[j].Trim()].ToString());
                    }
                    else
                    {
                        AddFontFamily(fontNames[j]);
                    }
                }
            }
            int i;
            // Sizes 8 to 16 inclusive, then 18, 20, 22, 24, 26, 28, 32, 36, 40, 48, 56, 64 and 72,
            // giving 22 sizes in ascending order.
            for (i = 8; i < 0x11; i++)
            {
                AddFontSize(i);
            }
            AddFontSize(0x12);
            AddFontSize(20);
            AddFontSize(0x16);
            AddFontSize(0x18);
            AddFontSize(0x1a);
            AddFontSize(0x1c);
            AddFontSize(0x20);
            AddFontSize(0x24);
            AddFontSize(40);
            AddFontSize(0x30);
            AddFontSize(0x38);
            AddFontSize(0x40);
            AddFontSize(0x48);
        }

        private static void AddFontSize(int size)
        {
            fontSizeList.Add(size);
        }

        private static void AddFontFamily(string fontFamily)
        {
            AddFontFamily(fontFamily, fontFamily);
        }

        private static void AddFontFamily(string fontName, string fontFamily)
        {
            string str;
            // The check keeps Dictionary.Add from throwing when the same name is added a second
            // time.
            if (!GetFontFamily(fontName, out str))
            {
                fonts.Add(fontName, new FontInfo { FontFamily = fontFamily });
            }
        }

        // Properties
        internal static string[] FontNames
        {
            get
            {
                return Enumerable.ToArray<string>(fonts.Keys);
            }
        }

        internal static int[] FontSizes
        {
            get
            {
                return fontSizeList.ToArray();
            }
        }

        // Methods
        internal static bool GetFontFamily(string fontName, out string fontFamily)
        {
            FontInfo info;
            if (fonts.TryGetValue(fontName, out info) && !string.IsNullOrEmpty(info.FontFamily))
            {
                fontFamily = info.FontFamily;
                return true;
            }
            fontFamily = null;
            return false;
        }

        // Nested Types
        private class FontInfo
        {
            // Fields
            public string FontFamily;
        }
    }
}
