/*
 * Raises the left operand's value to the power of the right's in double arithmetic and yields a
 * DecimalLiteral. It yields a NullLIteral at the left operand's position instead when an operand
 * is null, text or not numeric, or when the result is NaN or infinite.
 */
using System;

namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 乘方表达式
    /// </summary>
    public class PowerExpression : BinocularExprssion
    {
        public PowerExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            IExpression left = this.LeftExpression.Calc(variableHolder, sep);
            IExpression right = this.RightExpression.Calc(variableHolder, sep);

            //null或字符串参与的乘方，结果为null
            if (ExpressionUtils.HasNullLiteral(left, right) || ExpressionUtils.HasStringLiteral(left, right)
                || !ExpressionUtils.IsBothNumericLiteral(left, right))
            {
                return new NullLIteral(left.Line, left.Col);
            }

            double value = Math.Pow((double)GetDoubleValue(left), (double)GetDoubleValue(right));
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return new NullLIteral(left.Line, left.Col);
            }
            // Convert.ToDecimal keeps about 15 significant digits and throws OverflowException for
            // finite results beyond decimal's range, such as 10^30.
            return new DecimalLiteral(left.Line, left.Col, Convert.ToDecimal(value));
        }
    }
}
