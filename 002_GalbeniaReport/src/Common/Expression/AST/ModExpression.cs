/*
 * Evaluates a remainder node. Both operands are computed first, then the result literal type is
 * picked from theirs, and the result keeps the left operand's line and column.
 */
namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>求模余数</summary>
    public class ModExpression : BinocularExprssion
    {
        public ModExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        #region IExpression 成员
        /// <summary>
        /// 计算求模表达式的值
        /// </summary>
        /// <param name="variableHolder">变量值持有者</param>
        /// <param name="sep">表达式文法分析设置参数</param>
        /// <returns>计算的结果</returns>
        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            IExpression theResult;


            // Both operands are always evaluated before any type check, even when the result turns
            // out to be a null literal.
            IExpression left = this.LeftExpression.Calc(variableHolder, sep);
            IExpression right = this.RightExpression.Calc(variableHolder, sep);


            //分析是否是数据类型
            if (ExpressionUtils.HasNullLiteral(left, right ) || ExpressionUtils.HasStringLiteral(left, right))
            {
                //如果有NULL类型或字符串类型的值，返回NULL类型
                theResult = new NullLIteral(left.Line, left.Col);
            }

            //同类型直接求模
            else if (ExpressionUtils.IsBothIntLiteral(left, right))
            {

                // Two integers give an integer remainder with the sign of the left operand, e.g.
                // -7 % 3 is -1; a zero right operand throws DivideByZeroException.
                theResult = new IntLiteral(left.Line, left.Col,
                    (left as IntLiteral).Value % (right as IntLiteral).Value);

            }
            else if (ExpressionUtils.IsBothNumericLiteral(left, right))
            {
                // Mixed int and decimal operands are both widened to decimal, e.g. 7.5 % 2 gives
                // 1.5.
                decimal leftVal = this.GetDoubleValue(left);
                decimal rightVal = this.GetDoubleValue(right);

                theResult = new DecimalLiteral(left.Line, left.Col, leftVal % rightVal);
            }            
            else
                theResult = new NullLIteral(left.Line, left.Col);

            return theResult;
        }
        #endregion 
    }
}
