/*
 * Converts strings and DateTime values to DateTime?. Null and empty strings become null, other
 * strings are parsed by DateUtils.StrToDate, and any other value goes through Convert.ToDateTime.
 */
namespace Galbenia.Windows.Common
{
	#region
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using Galbenia.Common;
	#endregion

	/// <summary>
	/// 可空DateTime类型的转换器
	/// </summary>
	public sealed class NullableDateTimeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only string and DateTime sources are reported as convertible, though ConvertFrom
			// itself hands any non-string value to Convert.ToDateTime.
			return sourceType == typeof(string) || sourceType == typeof(DateTime);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null)
			{
				return null;
			}
			else if (value is string)
			{
				string str = value as string;
				return string.IsNullOrEmpty(str) ? default(DateTime?) : (DateTime?)DateUtils.StrToDate(str);
			}
			else
			{
				return (DateTime?)Convert.ToDateTime(value);
			}
		}
	}
}
