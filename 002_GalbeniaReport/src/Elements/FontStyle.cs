/*
 * Holds the font settings for a table's head, body and foot: family, size, color, bold, italic and
 * underline for each, plus a flag for using the shared configuration. The family, size and color
 * getters substitute a fallback when the stored value is empty or too small, and write that
 * fallback back to the field, so after the first read the field holds it. The DefaultValue
 * attributes carry the same fallbacks.
 */
using Galbenia.Serialization.Xml;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
using Thickness = System.Windows.Thickness;

namespace Galbenia.Report.Elements
{
	/// <summary>
	///	<para>Summary: 字体样式类，用于设置表格行、表格文本框、表格表头、表格列的字体。</para>
	/// </summary>
	public class FontStyle
	{
		#region 字段
		/// <summary>
		/// Unset strings stay null and unset sizes stay 0 until the matching getter replaces them.
		/// </summary>
		string headFontStyle;
		double headFontSize;
		string headFontColor;
		bool headIsBold = false;
		bool headIsItalic = false;
		bool headIsUnderLine = false;
		string bodyFontStyle;
		double bodyFontSize;
		string bodyFontColor;
		bool bodyIsBold = false;
		bool bodyIsItalic = false;
		bool bodyIsUnderLine = false;
		string footFontStyle;
		double footFontSize;
		string footFontColor;
		bool footIsBold = false;
		bool footIsItalic = false;
		bool footIsUnderLine = false;
		bool isUseConfiguration = false;
		#endregion

		#region 构造方法
		public FontStyle() {
		}
		#endregion

		#region 事件属性
		/// <summary>
		/// 判断是否使用公共配置的表格样式
		/// </summary>
		public bool IsUseConfiguration {
			get { return isUseConfiguration; }
			set { isUseConfiguration = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表头的字体。</para>
		/// </summary>
		[DefaultValue("宋体")]
		public string HeadFontStyle {
			get {
				// Null or empty becomes the fallback font name and is stored, so the setter can
				// clear the value but the next read restores the fallback.
				if (string.IsNullOrEmpty(headFontStyle))
					headFontStyle = "宋体";
				return headFontStyle;
			}
			set { headFontStyle = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表头字体的大小。</para>
		/// </summary>
		[DefaultValue(9d)]
		public double HeadFontSize {
			get {
				// Any size below 8 becomes 9, so 0 from a new instance or 7.5 reads as 9 while 8
				// stays 8; the replacement is stored in the field.
				if (headFontSize < 8)
					headFontSize = 9;
				return headFontSize;
			}
			set { headFontSize = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表头字体的颜色。</para>
		/// </summary>
		[DefaultValue("Black")]
		public string HeadFontColor {
			get {
				// A null or empty color reads as Black and is stored back, like the font name.
				if (string.IsNullOrEmpty(headFontColor))
					headFontColor = "Black";
				return headFontColor;
			}
			set { headFontColor = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表头字体是否是粗体。</para>
		/// </summary>
		public bool HeadIsBold {
			get {
				return headIsBold;
			}
			set {
				headIsBold = value;
			}
		}

		/// <summary>
		///	<para>Summary:获取或设置表头字体是否是斜体。</para>
		/// </summary>
		public bool HeadIsItalic {
			get {
				return headIsItalic;
			}
			set {
				headIsItalic = value;
			}
		}

		/// <summary>
		///	<para>Summary: 获取或设置表头字体是否有下划线。</para>
		/// </summary>
		public bool HeadIsUnderLine {
			get {
				return headIsUnderLine;
			}
			set {
				headIsUnderLine = value;
			}
		}

		/// <summary>
		///	<para>Summary: 设置或获取表格体的字体。</para>
		/// </summary>
		[DefaultValue("宋体")]
		public string BodyFontStyle {
			get {
				// Same fallback as the head font name.
				if (string.IsNullOrEmpty(bodyFontStyle))
					bodyFontStyle = "宋体";
				return bodyFontStyle;
			}
			set { bodyFontStyle = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格体字体的大小。</para>
		/// </summary>
		[DefaultValue(9d)]
		public double BodyFontSize {
			get {
				// Same rule as the head size: anything below 8 reads as 9.
				if (bodyFontSize < 8)
					bodyFontSize = 9;
				return bodyFontSize;
			}
			set { bodyFontSize = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格体字体的颜色。</para>
		/// </summary>
		[DefaultValue("Black")]
		public string BodyFontColor {
			get {
				// A null or empty color reads as Black.
				if (string.IsNullOrEmpty(bodyFontColor))
					bodyFontColor = "Black";
				return bodyFontColor;
			}
			set { bodyFontColor = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格体字体是否是粗体。</para>
		/// </summary>
		public bool BodyIsBold {
			get {
				return bodyIsBold;
			}
			set {
				bodyIsBold = value;
			}
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格体字体是否是斜体。</para>
		/// </summary>
		public bool BodyIsItalic {
			get {
				return bodyIsItalic;
			}
			set {
				bodyIsItalic = value;
			}
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格体字体是否有下划线。</para>
		/// </summary>
		public bool BodyIsUnderLine {
			get {
				return bodyIsUnderLine;
			}
			set {
				bodyIsUnderLine = value;
			}
		}

		/// <summary>
		///	<para>Summary: 设置或获取表格脚的字体。</para>
		/// </summary>
		[DefaultValue("宋体")]
		public string FootFontStyle {
			get {
				// Same fallback as the head and body font names.
				if (string.IsNullOrEmpty(footFontStyle))
					footFontStyle = "宋体";
				return footFontStyle;
			}
			set { footFontStyle = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格脚字体的大小。</para>
		/// </summary>
		[DefaultValue(9d)]
		public double FootFontSize {
			get {
				// Below 8 reads as 9, as for the head and body.
				if (footFontSize < 8)
					footFontSize = 9;
				return footFontSize;
			}
			set { footFontSize = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格脚字体的颜色。</para>
		/// </summary>
		[DefaultValue("Black")]
		public string FootFontColor {
			get {
				// A null or empty color reads as Black.
				if (string.IsNullOrEmpty(footFontColor))
					footFontColor = "Black";
				return footFontColor;
			}
			set { footFontColor = value; }
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格脚字体是否是粗体。</para>
		/// </summary>
		public bool FootIsBold {
			get {
				return footIsBold;
			}
			set {
				footIsBold = value;
			}
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格脚字体是否是斜体。</para>
		/// </summary>
		public bool FootIsItalic {
			get {
				return footIsItalic;
			}
			set {
				footIsItalic = value;
			}
		}

		/// <summary>
		///	<para>Summary: 获取或设置表格脚字体是否有下划线。</para>
		/// </summary>
		public bool FootIsUnderLine {
			get {
				return footIsUnderLine;
			}
			set {
				footIsUnderLine = value;
			}
		}
		#endregion
	}
}
