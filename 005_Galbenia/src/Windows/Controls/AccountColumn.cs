namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 外币金额列：单元格的值是一个记录，汇率、金额和币种符号分别存放在它的 RateField、
    /// TotalField 和 SymbolField 字段中
    /// </summary>
    public class AccountColumn : Column
    {
        /// <summary>
        /// 汇率的字段名
        /// </summary>
        public string RateField { get; set; }

        /// <summary>
        /// 金额的字段名
        /// </summary>
        public string TotalField { get; set; }

        /// <summary>
        /// 币种符号的字段名
        /// </summary>
        public string SymbolField { get; set; }
    }
}
