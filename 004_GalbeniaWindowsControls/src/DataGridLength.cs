/*
 * Describes a column width as either a pixel count or one of three content-based kinds. It also
 * converts such widths to and from markup strings and numbers. Content-based widths store a value
 * of 1, so equality and hashing depend only on the kind. ToString output for each kind is text
 * that the converter parses back to an equal width.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Galbenia.Windows.Resources;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 列宽：固定像素值，或者按内容（Auto、SizeToCells、SizeToHeader）确定。
    /// </summary>
    [TypeConverter(typeof(DataGridLengthConverter))]
    public struct DataGridLength : IEquatable<DataGridLength>
    {
        /// <summary>
        /// Holds the pixel width for Pixel, and 1 for every other kind.
        /// </summary>
        private readonly double value;
        private readonly DataGridLengthUnitType unitType;

        /// <summary>
        /// These shared instances hold the value 1, so they compare equal to any width later built
        /// for the same kind.
        /// </summary>
        private static readonly DataGridLength auto = new DataGridLength(1, DataGridLengthUnitType.Auto);
        private static readonly DataGridLength sizeToCells = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
        private static readonly DataGridLength sizeToHeader = new DataGridLength(1, DataGridLengthUnitType.SizeToHeader);

        /// <summary>
        /// 以像素为单位的列宽。
        /// </summary>
        public DataGridLength(double pixels)
            : this(pixels, DataGridLengthUnitType.Pixel)
        {
        }

        internal DataGridLength(double value, DataGridLengthUnitType type)
        {
            // NaN and infinity are rejected for every kind, even those whose value is then
            // discarded.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                throw new ArgumentException(DataGridResource.DataGrid_ValueCannotBeSetToNAN, "value");
            }
            // Forcing 1.0 makes new DataGridLength(40, Auto) equal to Auto.
            this.value = type == DataGridLengthUnitType.Pixel ? value : 1.0;
            this.unitType = type;
        }

        public static DataGridLength Auto
        {
            get { return auto; }
        }

        public static DataGridLength SizeToCells
        {
            get { return sizeToCells; }
        }

        public static DataGridLength SizeToHeader
        {
            get { return sizeToHeader; }
        }

        public bool IsAbsolute
        {
            get { return this.unitType == DataGridLengthUnitType.Pixel; }
        }

        public bool IsAuto
        {
            get { return this.unitType == DataGridLengthUnitType.Auto; }
        }

        public bool IsSizeToCells
        {
            get { return this.unitType == DataGridLengthUnitType.SizeToCells; }
        }

        public bool IsSizeToHeader
        {
            get { return this.unitType == DataGridLengthUnitType.SizeToHeader; }
        }

        /// <summary>
        /// 像素宽度；非固定宽度时为 1。
        /// </summary>
        public double Value
        {
            get { return this.value; }
        }

        internal DataGridLengthUnitType UnitType
        {
            get { return this.unitType; }
        }

        public static bool operator ==(DataGridLength gl1, DataGridLength gl2)
        {
            // Two widths are equal only when both the kind and the stored value match.
            return gl1.unitType == gl2.unitType && gl1.value == gl2.value;
        }

        public static bool operator !=(DataGridLength gl1, DataGridLength gl2)
        {
            return !(gl1 == gl2);
        }

        public bool Equals(DataGridLength other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is DataGridLength && this == (DataGridLength)obj;
        }

        public override int GetHashCode()
        {
            // Equal widths have equal value and kind, so they always hash alike.
            return this.value.GetHashCode() ^ (int)this.unitType;
        }

        public override string ToString()
        {
            // Pixels print as an invariant number, such as 120.5 giving "120.5", and other kinds
            // print their enum name, such as "Auto", which ConvertFrom accepts back.
            return this.unitType == DataGridLengthUnitType.Pixel
                ? this.value.ToString(CultureInfo.InvariantCulture)
                : this.unitType.ToString();
        }
    }

    /// <summary>
    /// 把标记中的列宽（"Auto"、"SizeToCells"、"SizeToHeader" 或数字）转换为 <see cref="DataGridLength"/>。
    /// </summary>
    public class DataGridLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(double) || sourceType == typeof(int)
                || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Numbers go to the pixel constructor, so a NaN double throws ArgumentException there.
            if (value is double || value is int)
            {
                return new DataGridLength(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            string s = value as string;
            if (s == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            // Keywords match after trimming and ignoring case, so " auto " gives Auto.
            s = s.Trim();
            foreach (DataGridLengthUnitType type in new[] { DataGridLengthUnitType.Auto, DataGridLengthUnitType.SizeToCells, DataGridLengthUnitType.SizeToHeader })
            {
                if (string.Equals(s, type.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return new DataGridLength(1, type);
                }
            }
            double pixels;
            // An optional "px" suffix is removed regardless of case, so "120px" and "120PX" both
            // give 120.
            if (s.EndsWith("px", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(0, s.Length - 2);
            }
            // Parsing always uses the invariant culture and ignores the culture argument. "1,5"
            // fails with NotSupportedException, and "Infinity" parses but is then rejected by the
            // constructor.
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out pixels))
            {
                throw new NotSupportedException(DataGridResource.DataGridLengthConverter_InvalidDataGridLength);
            }
            return new DataGridLength(pixels);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a DataGridLength going to string is handled here, and other requests fall to
            // the base converter.
            if (destinationType == typeof(string) && value is DataGridLength)
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
