/*
 * A multiplication node for two numeric operands. Evaluate computes the left operand first, then
 * the right, and returns their product as a double.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 表示两个Number乘运算的表达式
    /// </summary>
    public class MultiNumberExpression : BinocularNumberExpression, INumber
    {
        public MultiNumberExpression(Expression left, Expression right) : base(left, right) { }

        public double Evaluate(EvaluateContext context)
        {
            return this.LeftNumber.Evaluate(context) * this.RightNumber.Evaluate(context);
        }
    }
}
