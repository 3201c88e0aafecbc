// Stand-in for Visifire (SLVisifire.Charts): converts markup text to double? (empty text gives null).
using System;
using System.ComponentModel;
using System.Globalization;

namespace Visifire.Commons.Converters
{
    public class NullableDoubleConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            if (text.Trim().Length == 0)
                return null;
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
