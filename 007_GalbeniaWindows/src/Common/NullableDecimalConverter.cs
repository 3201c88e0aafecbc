/*
 * Converts a string or a decimal into a nullable decimal. Null and empty strings become null,
 * other strings go through decimal.Parse, which throws on text it cannot read, and any other value
 * goes through Convert.ToDecimal.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Galbenia.Windows.Common {
	/// <summary>可 null 值的十進制類型轉換</summary>
	public sealed class NullableDecimalConverter : TypeConverter {
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return sourceType == typeof(string) || sourceType == typeof(decimal);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value == null)
				return null;

			if (value is string) {
				string s = (string)value;
				return string.IsNullOrEmpty(s) ? null : (decimal?)decimal.Parse(s);
			} else {
				return (decimal?)Convert.ToDecimal(value);
			}
		}
	}
}
