/*
 * Evaluates a division node by calculating both sides to literals. When both are numeric and the
 * divisor is not a zero literal, they are divided as decimals; every other case gives a null
 * literal instead of an error.
 */
using System;
using Galbenia.Report.Common.Expression.AST;

namespace Galbenia.Report.Common.Expression.AST
{

    /// <summary>
    /// 除法表达式，除数不能能为0
    /// </summary>
    public class DivisionExpression : BinocularExprssion
    {
        //分子，分母
        public DivisionExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        #region Implementation of IExpression

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            // Both operands are evaluated before the zero check, with the same variable holder and
            // parameters.
            IExpression leftValue = LeftExpression.Calc(variableHolder, sep);
            IExpression rightValue = RightExpression.Calc(variableHolder, sep);

            //除数不能为0，回传null
            if (rightValue is IntLiteral && (rightValue as IntLiteral).Value == 0
                || rightValue is DecimalLiteral && (rightValue as DecimalLiteral).Value.Equals(new Decimal(0)))
            {
                // A divisor that is an int or decimal literal zero yields a null literal at the
                // left operand's position rather than throwing.
                return new NullLIteral(leftValue.Line, leftValue.Col);
            }
            else if (ExpressionUtils.IsBothNumericLiteral(leftValue, rightValue))
            { 
                //两者为数字文字表达式
                Decimal left = GetDoubleValue(leftValue);
                Decimal right = GetDoubleValue(rightValue);
                // Decimal division, so two int operands still give a DecimalLiteral, e.g. 7 / 2
                // gives 3.5.
                return new DecimalLiteral(leftValue.Line, leftValue.Col, left / right);
            }
            else return new NullLIteral(leftValue.Line, leftValue.Col);
        }

        #endregion
    }
}
