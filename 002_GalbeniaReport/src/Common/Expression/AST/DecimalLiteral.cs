namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 十进制数字信息
    /// </summary>
    public class DecimalLiteral : Expression
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="line">行</param>
        /// <param name="col">列</param>
        /// <param name="value">数值</param>
        public DecimalLiteral(int line, int col, decimal value)
            : base(line, col)
        {
            _Value = value;
        }

        private decimal _Value;
        /// <summary>
        /// 十进制数字信息
        /// </summary>
        public decimal Value
        {
            get { return _Value; }
        }

        /// <summary>
        /// 计算表达式
        /// </summary>
        /// <param name="variableHolder"></param>
        /// <param name="sep"></param>
        /// <returns></returns>
        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            // A literal is already its own value, so the variable holder and the parameters are
            // not used.
            return this;
        }

        /// <summary>
        /// 数字转换为字符串输出
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses the current culture, so 1.5 prints as "1,5" under cultures that use a decimal
            // comma.
            return Value.ToString();
        }
    }
}
