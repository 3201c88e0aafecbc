/*
 * Extends the grid's number column with a server number type name, a display format, and money and
 * precision settings. ApplyNumberType copies scale, digits, the thousands separator and the format
 * from a settings hash. SaveNumberFormat passes a user-chosen format to the owning XWGrid. Display
 * text switches to NumberUtils' uppercase form when the format is UpperCase and otherwise uses the
 * base column's text.
 */
using System;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.IxveRix.Script.Proxy;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// XWGrid的数字列：按服务器的数字类型(TypeName)配置显示格式，用户可以改变它的显示格式
    /// </summary>
    public class XWNumberColumn : NumberColumn
    {
        public XWNumberColumn()
        {
            // New columns can take part in computed-column formulas and let the user change their
            // display format until these flags are cleared.
            this.AllowExpression = true;
            this.AllowDisplayNumberFormat = true;
        }

        #region TypeName

        private string typeName;
        /// <summary>
        /// 获取或设置数字类型的名字，服务器按它配置数字的格式
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        #endregion

        #region NumberFormat

        private XWNumberFormat numberFormat;
        /// <summary>
        /// 获取或设置数字的显示格式
        /// </summary>
        public XWNumberFormat NumberFormat
        {
            get { return numberFormat; }
            set { numberFormat = value; }
        }

        #endregion

        /// <summary>
        /// 是否可以参与运算列的运算
        /// </summary>
        public bool AllowExpression { get; set; }

        /// <summary>
        /// 是否允许用户改变数字的显示格式
        /// </summary>
        public bool AllowDisplayNumberFormat { get; set; }

        /// <summary>
        /// 合计的计算式，随客户端信息交给服务器
        /// </summary>
        public string SummaryExpression { get; set; }

        /// <summary>
        /// 是否是金额，大写式按金额大写显示
        /// </summary>
        public bool IsMoney { get; set; }

        /// <summary>
        /// 数字的精度
        /// </summary>
        public int DecimalPrecision { get; set; }

        /// <summary>
        /// 数字的类型
        /// </summary>
        public NumberType NumberType { get; set; }

        /// <summary>
        /// 舍入方式
        /// </summary>
        public NumberRoundMode RoundMode { get; set; }

        /// <summary>
        /// 是否允许合计
        /// </summary>
        public bool AllowSummary
        {
            // AllowSummary is a view over SummaryKind. It is true only for Sum, so a column with
            // another summary kind reports false, and setting it to false resets the kind to None.
            get { return this.SummaryKind == ColumnSummaryKind.Sum; }
            set { this.SummaryKind = value ? ColumnSummaryKind.Sum : ColumnSummaryKind.None; }
        }

        /// <summary>
        /// 保存用户设定的数字格式，数据中含有 NumberFormat、Digits 和 DataField
        /// </summary>
        public void SaveNumberFormat(IHashObject numberFormat)
        {
            // 格式存放在所在表格的配置中；不在XWGrid中的列不保存
            XWGrid xwGrid = this.OwningGrid as XWGrid;
            if (xwGrid != null)
            {
                xwGrid.SaveColumnNumberFormat(numberFormat);
            }
        }

        /// <summary>
        /// 应用数字格式：小数位数、固定小数位数、千分位和显示格式
        /// </summary>
        internal void ApplyNumberType(IHashObject info)
        {
            // All four settings are overwritten from info in one call; the NumberFormat read here
            // decides whether DoGetDisplayText uses the uppercase form.
            this.DecimalScale = info.GetValue<int>("DecimalScale");
            this.DecimalDigits = info.GetValue<int>("DecimalDigits");
            this.DisplayThousandSeperator = info.GetValue<bool>("DisplayThousandSeperator");
            this.NumberFormat = info.GetValue<XWNumberFormat>("NumberFormat");
        }

        protected override string DoGetDisplayText(object value)
        {
            // 大写式：金额按金额大写，其他按数字大写
            if (this.NumberFormat == XWNumberFormat.UpperCase && value != null && !(value is string))
            {
                decimal number;
                try
                {
                    // A value that Convert.ToDecimal reports as badly formatted falls back to the
                    // base display text instead of the uppercase form.
                    number = Convert.ToDecimal(value);
                }
                catch (FormatException)
                {
                    return base.DoGetDisplayText(value);
                }
                // DecimalScale sets how many decimals the uppercase form covers; IsMoney selects
                // the Money kind, and otherwise the Write kind is used.
                return NumberUtils.GetUpperCase(number, this.DecimalScale, this.IsMoney ? NumberUpperCaseKind.Money : NumberUpperCaseKind.Write);
            }
            return base.DoGetDisplayText(value);
        }
    }
}
