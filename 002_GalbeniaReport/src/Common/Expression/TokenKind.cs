namespace Galbenia.Report.Common.Expression
{
    /// <summary>
    /// 标记类型。EOF 为 0，默认的标记类型即结束标记。
    /// </summary>
    /// <remarks>
    /// 词法分析器给出的数字标记为 Decimal 和 Int，语法分析器判断的是 Double 和 Integer，
    /// 两组是同一种标记
    /// </remarks>
    public enum TokenKind
    {
        EOF,
        Numberic,
        Double,
        Integer,
        Variable,
        Function,
        Identity,
        Plus,
        Sub,
        Multi,
        Division,
        Power,
        Mod,
        LParen,
        RParen,
        Greater,
        Less,
        Comma,
        Not,
        Equal,
        Quotation,
        And,
        Or,
        String,
        StringStart,
        StringEnd,
        StringText,
        /// <summary>
        /// 小数，即 Double
        /// </summary>
        Decimal = Double,
        /// <summary>
        /// 整数，即 Integer
        /// </summary>
        Int = Integer
    }
}
