/*
 * Value type holding an optional amount and, for foreign-currency entries, a sign and an exchange
 * rate, with IsForeign saying which case applies. The string constructor parses the text and falls
 * back to a null amount; the one-argument constructors build a non-foreign value, the
 * three-argument one a foreign value. Equality compares only the amount for non-foreign values,
 * and the amount, sign and rate for foreign ones; values that differ in IsForeign are never equal.
 */
using System;

namespace Galbenia.Windows.Controls
{
    public struct FiscalControlValue
    {
        /// <summary>
        /// 金额
        /// </summary>
        public decimal? Value;

        /// <summary>
        /// 外币符号
        /// </summary>
        public string Sign;

        /// <summary>
        /// 外币汇率
        /// </summary>
        public decimal? Rate;

        /// <summary>
        /// 是否为外币
        /// </summary>
        public bool IsForeign;

        public FiscalControlValue(string value)
            : this(GetDecimai(value))
        { 
        }

        /// <summary>
        /// Rate becomes 0 rather than null here; equality ignores it anyway while IsForeign is
        /// false.
        /// </summary>
        public FiscalControlValue(decimal? value)
            : this(value, null, 0m, false)
        { 
        }

        /// <summary>
        /// Always marks the value as foreign, even when foreignSign or rate is null.
        /// </summary>
        public FiscalControlValue(decimal? value, string foreignSign, decimal? rate)
            : this(value, foreignSign, rate, true)
        {
        }

        public FiscalControlValue(decimal? value, string foreignSign, decimal? rate, bool isForeign)
        {
            this.Value = value;
            this.Sign = foreignSign;
            this.Rate = rate;
            this.IsForeign = isForeign;
        }

        /// <summary>
        /// 总人民币，默认为0
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                if (this.Value.HasValue)
                {
                    return this.Value.Value;
                }
                return 0m;
            }
        }

        /// <summary>
        /// 可以为Null的值
        /// </summary>
        public string ValueString
        {
            get
            {
                // An absent amount gives an empty string rather than "0", which keeps a blank
                // amount distinct from zero.
                if (!this.Value.HasValue)
                {
                    return string.Empty;
                }

                return this.Value.ToString();
            }
        }

        /// <summary>
        /// Accepts a decimal as is and converts int or double; a string is parsed. Null,
        /// unparseable strings and every other type give 0.
        /// </summary>
        private decimal GetDecimalValue(object value)
        {
            if (value == null)
            {
                return 0m;
            }
            else if (value is decimal)
            {
                return (decimal)value;
            }
            else if (value is int || value is double)
            {
                return Convert.ToDecimal(value);
            }
            else if (value is string)
            {
                decimal d;
                if (decimal.TryParse((string)value, out d))
                {
                    return d;
                }

                return 0m;
            }
            else
            {
                return 0m;
            }
        }

        public static bool operator ==(FiscalControlValue left, FiscalControlValue right)
        {
            if (left.IsForeign != right.IsForeign)
            {
                return false;
            }

            // For example, two non-foreign values of 5 with different Sign or Rate still compare
            // equal.
            if (!left.IsForeign)
            {
                return left.Value == right.Value;
            }
            else
            {
                return left.Value == right.Value && left.Sign == right.Sign
                    && left.Rate == right.Rate;
            }
        }

        public static bool operator !=(FiscalControlValue left, FiscalControlValue right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FiscalControlValue))
            {
                return false;
            }

            FiscalControlValue fv = (FiscalControlValue)obj;
            return this == fv;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gives null rather than 0 when the text does not parse, for example "abc", so a blank or
        /// invalid input stays distinguishable from zero.
        /// </summary>
        private static decimal? GetDecimai(string value)
        {
            decimal d;
            if (decimal.TryParse(value, out d))
            {
                return d;
            }

            return null;
        }
    }
}
