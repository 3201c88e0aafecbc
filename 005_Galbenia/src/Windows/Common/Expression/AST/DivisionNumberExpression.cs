namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 表示两个Number除运算的表达式
    /// </summary>
    public class DivisionNumberExpression : BinocularNumberExpression, INumber
    {
        public DivisionNumberExpression(Expression left, Expression right) : base(left, right) { }

        /// <summary>
        /// 除数为 0 时结果为无穷大或 NaN，由 StrongExpression 报为 null。
        /// </summary>
        public double Evaluate(EvaluateContext context)
        {
            return this.LeftNumber.Evaluate(context) / this.RightNumber.Evaluate(context);
        }
    }
}
