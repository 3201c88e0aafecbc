/*
 * Converts between colour strings and Color values. StrToColor accepts "#aarrggbb", "#rrggbb" or
 * one of a small set of colour names. CreateSolidColorBrush wraps its result in a brush, and
 * ColorToStr writes the reverse hex form. The static constructor fills the name table once, and
 * after that it is only read.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Galbenia.Collections;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common
{
	/// <summary>
	/// 颜色工具类
	/// </summary>
	public static class ColorUtils
	{
		/// <summary>
		/// Keys are lower-case, and StrToColor lower-cases its input before the lookup, so "Red"
		/// and "RED" both match.
		/// </summary>
		private static Hashtable StaticColors = new Hashtable();

		static ColorUtils()
		{
			StaticColors["black"] = Colors.Black;
			StaticColors["red"] = Colors.Red;
			StaticColors["green"] = Colors.Green;
			StaticColors["blue"] = Colors.Blue;
			StaticColors["white"] = Colors.White;
			StaticColors["yellow"] = Colors.Yellow;
			StaticColors["gray"] = Colors.Gray;
			StaticColors["brown"] = Colors.Brown;
		}

		/// <summary>
		/// 将指定的字符颜色值转换为Color对象
		/// 
		/// 字符串颜色可以是格式："#aarrggbb" or "#rrggbb" 或者与颜色名称对应的字符串，如“Red”，"Blue"等  
		/// </summary>
		/// <param name="rgb">标准rgb字串或与颜色名称对应的字符串</param>
		public static Color StrToColor(string rgb)
		{
			if (string.IsNullOrEmpty(rgb))
			{
				throw new ArgumentNullException("rgb");
			}
			uint iRgb;
			// Stripping leading zeros lets an all-zero value be caught before parsing. The length
			// test still uses the digits with their zeros, so "#00000000" gives transparent black
			// and "#000000" gives opaque black.
			string s = rgb.TrimStart('#', '0');
			if (string.IsNullOrEmpty(s)) return rgb.TrimStart('#').Length == 8 ? Color.FromArgb(0, 0, 0, 0) : Colors.Black;
			if (uint.TryParse(s, NumberStyles.HexNumber, null, out iRgb))
			{
				uint c, r, g, b;
				// Eight digits means alpha is present. For example, "#80FF0000" parses to
				// 0x80FF0000, giving A=0x80, R=0xFF, G=0 and B=0.
				if (rgb.TrimStart('#').Length == 8)
				{
					c = iRgb >> 24;
					r = (iRgb << 8) >> 24;
					g = (iRgb << 16) >> 24;
					b = (iRgb << 24) >> 24;
				}
				else
				{
					c = 255;
					// Any other digit count gets full opacity. The byte casts drop the high bits
					// the shifts leave behind: for 0xFF8000, G is 0xFF800000>>16 = 0xFF80, which
					// casts to 0x80.
					r = iRgb >> 16;
					g = (iRgb << 8) >> 16;
					b = (iRgb << 16) >> 16;
				}
				return Color.FromArgb((byte)c, (byte)r, (byte)g, (byte)b);
			}
			else
			{
				// Strings that do not parse as hex are read as colour names, and an unknown name
				// raises ControlException.
				rgb = rgb.ToLower();
				if (!StaticColors.ContainsKey(rgb))
				{
					throw new ControlException("不正确的颜色字符串：" + rgb);
				}
				return (Color)StaticColors[rgb];
			}
		}

        public static Brush CreateSolidColorBrush(string rgb) {
            // Unlike StrToColor, a null or empty string yields no brush instead of an exception.
            if (string.IsNullOrEmpty(rgb)) {
                return null;
            }
            else return new SolidColorBrush(StrToColor(rgb));
        }

		/// <summary>
		/// 将颜色对象转换为Web颜色编号格式（不透明时为#rrggbb，否则为#aarrggbb）。
		/// </summary>
		/// <param name="color">颜色对象</param>
		public static string ColorToStr(Color color)
		{
			string result = GetColorStr(color.R) + GetColorStr(color.G) + GetColorStr(color.B);
			// Alpha is written only when the colour is not fully opaque. A=0x80 with R=255 gives
			// "#80ff0000", which StrToColor reads back.
			if (color.A != 0xff) result = GetColorStr(color.A) + result;
			return '#' + result;
		}

		private static string GetColorStr(byte b)
		{
			return b.ToString("x2");
		}
	}
}
