/*
 * Grid column for numeric values: the constructor right-aligns the text, sums the column, filters
 * by range and marks the data as numbers. Cell text goes through FormatNumber, which uses the
 * upper-case wording when UpperCaseKind is set and the regular format otherwise. The editor is a
 * NumberEdit given the same digit settings, and its Enter presses are re-raised as the column's
 * EnterPress event.
 */
using System;
using Galbenia.Common;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 数字列：按小数位数、千分位、零值显示为空和大写方式显示数字，用 <see cref="NumberEdit"/> 编辑。
    /// </summary>
    public class NumberColumn : TextColumnBase, INumberColumn, IUpperCaseableNumberColumn
    {
        /// <summary>
        /// The defaults -1 and 2 are passed as they are to NumberUtils and to each new NumberEdit;
        /// neither setter checks the range.
        /// </summary>
        private int decimalDigits = -1;
        private int decimalScale = 2;

        public NumberColumn()
        {
            this.TextAlign = System.Windows.HorizontalAlignment.Right;
            this.SummaryKind = ColumnSummaryKind.Sum;
            this.FilterType = Primitives.DataFilterType.Range;
            this.DataType = DataType.Number;
            this.ReportCalcSum = true;
        }

        /// <summary>
        /// 固定显示的小数位数；小于 0 时按 <see cref="DecimalScale"/> 去掉末尾的 0。
        /// </summary>
        public int DecimalDigits
        {
            get { return this.decimalDigits; }
            set { this.decimalDigits = value; }
        }

        /// <summary>
        /// 最多的小数位数。
        /// </summary>
        public int DecimalScale
        {
            get { return this.decimalScale; }
            set { this.decimalScale = value; }
        }

        public bool DisplayThousandSeperator { get; set; }

        public bool DisplayEmptyForZero { get; set; }

        public NumberUpperCaseKind UpperCaseKind { get; set; }

        /// <summary>
        /// 数据的类型（过滤时判断是否按数字比较）。
        /// </summary>
        public DataType DataType { get; set; }

        /// <summary>
        /// 报表是否计算该列的合计。
        /// </summary>
        public bool ReportCalcSum { get; set; }

        /// <summary>
        /// 按列的格式显示数字。
        /// </summary>
        public string FormatNumber(decimal value)
        {
            if (this.UpperCaseKind != NumberUpperCaseKind.None)
            {
                // Upper-case output uses only DecimalScale; fixed digits, the thousand separator
                // and empty-for-zero are not applied.
                return NumberUtils.GetUpperCase(value, this.decimalScale, this.UpperCaseKind);
            }
            return NumberUtils.Format(value, this.decimalDigits, this.decimalScale, this.DisplayThousandSeperator, this.DisplayEmptyForZero);
        }

        protected override string DoGetDisplayText(object value)
        {
            // A string is handed to the base text unchanged instead of being parsed, so text such
            // as "12.5" keeps its own form.
            if (value == null || value is string)
            {
                return base.DoGetDisplayText(value);
            }
            decimal number;
            try
            {
                // Convertible values such as int 5 or double 1.5 are formatted; a FormatException
                // falls back to the base text, while other conversion exceptions are not caught
                // here.
                number = Convert.ToDecimal(value);
            }
            catch (FormatException)
            {
                return base.DoGetDisplayText(value);
            }
            return this.FormatNumber(number);
        }

        protected override EditBase CreateEditingControl()
        {
            NumberEdit edit = new NumberEdit
            {
                DecimalDigits = this.decimalDigits,
                DecimalScale = this.decimalScale,
                DisplayThousandSeperator = this.DisplayThousandSeperator,
                DisplayEmptyForZero = this.DisplayEmptyForZero,
            };
            // The calculator is set only when the client setting has a value; otherwise NumberEdit
            // keeps its own default.
            if (ClientSettings.NumberColumnShowCalculator.HasValue)
            {
                edit.ShowCalculator = ClientSettings.NumberColumnShowCalculator.Value;
            }
            edit.EnterPress += this.DoEnterPress;
            return edit;
        }

        public event EventHandler<NumberColumnEnterPressEventArgs> EnterPress;

        private void DoEnterPress(object sender, EnterPressEventArgs e)
        {
            // Copied to a local so the null check and the call use the same delegate list.
            var handler = this.EnterPress;
            if (handler != null)
            {
                var args = new NumberColumnEnterPressEventArgs(sender as NumberEdit);
                handler(this, args);
                // The handlers' Cancel choice is copied back to the editor's event; with no
                // handlers, e.Cancel is left untouched.
                e.Cancel = args.Cancel;
            }
        }
    }

    /// <summary>
    /// 数字列（客户端按数值排序）。
    /// </summary>
    internal interface INumberColumn
    {
    }
}
