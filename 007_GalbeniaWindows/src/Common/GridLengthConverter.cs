/*
 * Converts between GridLength values and their text or numeric forms. Strings go through the
 * private parser, which accepts "auto", a trailing "*" for star sizing, or a plain pixel number.
 * Numbers become pixel lengths, and NaN means Auto. Conversion back only produces strings, written
 * so the parser can read them again. FromObject lets internal callers pass either a GridLength or
 * anything ConvertFrom accepts.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Silverlight.Extensions;

namespace Galbenia.Windows.Common {
    public class GridLengthConverter : TypeConverter {
        public override bool CanConvertFrom(ITypeDescriptorContext typeDescriptorContext,
                                            Type sourceType) {
            // Only the type code is checked, so strings and the listed integer and floating types
            // are accepted; Boolean, Char, Byte and SByte are not.
            switch (Type.GetTypeCode(sourceType)) {
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.String:
                    return true;
                default:
                    return false;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext typeDescriptorContext,
                                          Type destinationType) {
            return destinationType == typeof(String);
        }

        public override object ConvertFrom(ITypeDescriptorContext typeDescriptorContext,
                                           System.Globalization.CultureInfo cultureInfo, object source) {
            if (source == null) {
                throw new NotSupportedException("Cannot Convert From (null)");
            }
            String s = source as String;
            if (s != null) {
                return FromString(s, cultureInfo);
            }

            // Numbers are read as pixel counts through the given culture; NaN is the one numeric
            // value that means Auto.
            var value = Convert.ToDouble(source, cultureInfo);

            if (Double.IsNaN(value)) {
                // Auto lengths carry 1.0 as their value, matching what the string parser sets for
                // "auto".
                value = 1.0;
                return new GridLength(value, GridUnitType.Auto);
            }

            return new GridLength(value, GridUnitType.Pixel);
        }

        public override object ConvertTo(ITypeDescriptorContext typeDescriptorContext,
                                         System.Globalization.CultureInfo cultureInfo,
                                         object value, Type destinationType) {
            if (destinationType == null) {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType != typeof(String)) {
                throw new NotSupportedException("Cannot Convert To " + destinationType);
            }
            if (value != null && value is GridLength) {
                var gl = (GridLength)value;
                return ToString(gl, cultureInfo);
            } else {
                throw new NotSupportedException("Invalid Grid Length " + value);
            }
        }

        internal static GridLength FromObject(Object value) {
            if (value is GridLength) {
                return (GridLength)value;
            } else {
                // The single-argument ConvertFrom overload supplies the current culture; null
                // reaches ConvertFrom and throws NotSupportedException.
                return (GridLength)new GridLengthConverter().ConvertFrom(value);
            }
        }

        internal static GridLength FromString(String s, System.Globalization.CultureInfo cultureInfo) {
            Double value;
            GridUnitType unit;
            FromString(s, cultureInfo, out value, out unit);
            return new GridLength(value, unit);
        }

        private static void FromString(String s, System.Globalization.CultureInfo cultureInfo,
                                       out Double value, out GridUnitType unit) {
            // Trimming and lower-casing make " Auto " and "AUTO" equal. neg counts the trailing
            // characters to strip before the number: the whole string for auto, or one for a star.
            var t = s.Trim().ToLowerInvariant();
            value = 0.0;
            unit = GridUnitType.Pixel;

            var slen = t.Length;
            var neg = 0;
            if (t == "auto") {
                neg = slen;
                unit = GridUnitType.Auto;
            } else if (t.EndsWith("*", StringComparison.Ordinal)) {
                neg = 1;
                unit = GridUnitType.Star;
            }

            if (slen == neg && (unit == GridUnitType.Auto || unit == GridUnitType.Star)) {
                value = 1.0;
            } else {
                var vs = t.Substring(0, slen - neg);
                value = Convert.ToDouble(vs, cultureInfo);
            }
        }

        internal static String ToString(GridLength gl, System.Globalization.CultureInfo cultureInfo) {
            switch (gl.GridUnitType) {
                case GridUnitType.Auto:
                    return "Auto";

                case GridUnitType.Star:
                    // A star value close to 1.0 is written as a bare "*", which FromString expands
                    // back to 1.0; Auto drops its value entirely.
                    if (gl.Value.AreClose(1.0)) {
                        return "*";
                    }
                    return Convert.ToString(gl.Value, cultureInfo) + "*";

                default:
                    return Convert.ToString(gl.Value, cultureInfo);
            }
        }
    }
}
