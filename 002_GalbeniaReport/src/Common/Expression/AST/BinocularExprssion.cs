/*
 * Base for two-operand expression nodes: it keeps the left and right operand nodes, takes its
 * source line and column from the left operand, and lets subclasses read a numeric literal's value
 * as a decimal through GetDoubleValue.
 */
using System;
using Galbenia.Report.Common.Expression;

namespace Galbenia.Report.Common.Expression.AST
{
    public abstract class BinocularExprssion : Expression
    {
        private Expression _LeftExpression;
        private Expression _RightExpression;
        /// <summary>
        /// left must not be null, since its Line and Col are read in the base call before the body
        /// runs.
        /// </summary>
        public BinocularExprssion(Expression left, Expression right)
            : base(left.Line, left.Col)
        {
            this._LeftExpression = left;
            this._RightExpression = right;
        }

        public Expression LeftExpression
        {
            get { return _LeftExpression; }
        }

        public Expression RightExpression
        {
            get { return _RightExpression; }
        }

        public decimal GetDoubleValue(IExpression expression)
        {

            if (expression is IntLiteral)
            {
                return (expression as IntLiteral).Value;
            }
            else if (expression is DecimalLiteral)
            {
                return (expression as DecimalLiteral).Value;
            }
            else
                throw new InvalidProgramException("开发错误，不能对非数字类型的表达式取Double值。");
        }
    }
}
