/*
 * Evaluates subtraction by calculating both operand trees first, then choosing the result type
 * from the kinds of literals they produce. Every result node takes the line and column of the left
 * operand.
 */
namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 减运算符（即minus） 
    /// </summary>
    public class SubExpression : BinocularExprssion
    {
        public SubExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            // Both sides are fully evaluated before any type test, so nested expressions and
            // variables are already reduced to literals here.
            IExpression left = LeftExpression.Calc(variableHolder, sep);
            IExpression right = RightExpression.Calc(variableHolder, sep);

            //null参与的四则运算，结果为null
            if (ExpressionUtils.HasNullLiteral(left, right))
            {
                return new NullLIteral(left.Line, left.Col);
            }
            //有字符串参与的算术运算，将结果视为decimal类型
            else if (ExpressionUtils.HasStringLiteral(left, right))
            {
                decimal leftValue, rightValue;
                // The success flags are not read; the difference uses whatever values the helper
                // writes into leftValue and rightValue.
                ExpressionUtils.TryGetDoubleValue(left as Expression, out leftValue);
                ExpressionUtils.TryGetDoubleValue(right as Expression, out rightValue);
                return new DecimalLiteral(left.Line, left.Col, leftValue - rightValue);
            }
            //两者都是int，返回int
            else if (ExpressionUtils.IsBothIntLiteral(left, right))
            {
                // Two ints stay int, e.g. 7 - 2 gives IntLiteral 5; any mix with a decimal falls
                // to the next branch, e.g. 7 - 2.5 gives DecimalLiteral 4.5.
                return new IntLiteral(left.Line, left.Col,
                                                  (left as IntLiteral).Value - (right as IntLiteral).Value);
            }
            //两者中有两个分别是int，decimal，返回decimal
            else if (ExpressionUtils.IsBothNumericLiteral(left, right))
            {
                decimal l = GetDoubleValue(left);
                decimal r = GetDoubleValue(right);
                return new DecimalLiteral(left.Line, left.Col, l - r);
            }
            //此外返回null
            else
                return new NullLIteral(left.Line, left.Col);
        }
    }
}
