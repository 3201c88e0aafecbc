/*
 * Evaluates a multiplication node by first evaluating both operands and then picking the result
 * type in a fixed order. If either operand is null, the result is null. If either is a string
 * literal, both are converted to decimal and multiplied. Two integers give an integer product, and
 * any other numeric pair gives a decimal product. Anything else gives null.
 */
namespace Galbenia.Report.Common.Expression.AST
{
    /**
     * 乘法类型
     */
    public class MultiExpression : BinocularExprssion
    {
        public MultiExpression(Expression left, Expression right) : base(left, right) {}

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            IExpression left = this.LeftExpression.Calc(variableHolder, sep);
            IExpression right = this.RightExpression.Calc(variableHolder, sep);
            // The null test runs before the string test, so null * "3" yields null rather than a
            // decimal.
            if (ExpressionUtils.HasNullLiteral(left, right))
            {
                // Every result node takes its line and column from the left operand.
                return new NullLIteral(left.Line, left.Col);
            }

            if (ExpressionUtils.HasStringLiteral(left, right))
            {
                decimal r1 = 0;
                // String and non-string operands alike go through
                // ExpressionUtils.TryGetDoubleValue here, and the product is always a
                // DecimalLiteral.
                bool b1 = ExpressionUtils.TryGetDoubleValue(left as Expression, out r1);
                decimal r2 = 0;
                bool b2 = ExpressionUtils.TryGetDoubleValue(right as Expression, out r2);
                return new DecimalLiteral(left.Line, left.Col, r1 * r2);
            }

            // 如果两个都是整数
            if (ExpressionUtils.IsBothIntLiteral(left, right))
            {
                // Two IntLiteral operands keep integer arithmetic, so 3 * 4 yields IntLiteral 12
                // rather than a decimal.
                return new IntLiteral(left.Line, left.Col, (left as IntLiteral).Value * (right as IntLiteral).Value);
            }
            else  // 如果两个都是数字
                if (ExpressionUtils.IsBothNumericLiteral(left, right))
            {
                decimal r1 = GetDoubleValue(left);
                decimal r2 = GetDoubleValue(right);
                return new DecimalLiteral(left.Line, left.Col, r1 * r2);
            }

            return new NullLIteral(left.Line, left.Col);
        }
    }
}
