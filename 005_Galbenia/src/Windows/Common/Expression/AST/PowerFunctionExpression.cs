/*
 * Power node of the expression tree. The constructor accepts exactly two numeric parameters and
 * keeps them as INumber operands. Evaluate raises the first operand to the power of the second.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// C#的Math类没有Power(X，N)求X的N次方的方法
    /// </summary>
    public class PowerFunctionExpression : FunctionExpression, INumber
    {
        private INumber leftNumber;
        private INumber rightNumber;

        public PowerFunctionExpression(Token token,IList<Expression> parameters)
            : base(token, parameters)
        {
            // A wrong parameter count or a non-numeric argument fails at parse time with the
            // token's position, so Evaluate can rely on both operands being set.
            if (parameters.Count!=2) throw new ExpressionParserException("函数Power要求的参数个数为两个。", token);

            if (!(parameters[0] is INumber)) throw new ExpressionParserException("函数Power的第一个参数必须数字。", token);

            if (!(parameters[1] is INumber)) throw new ExpressionParserException("函数Power的第二个参数必须数字。", token);


            this.leftNumber = parameters[0] as INumber;
            this.rightNumber = parameters[1] as INumber;
        }

        public double Evaluate(EvaluateContext context)
        {
            double left = this.leftNumber.Evaluate(context);

            double right = this.rightNumber.Evaluate(context);

            // Math.Pow(2, 3) gives 8. A negative base with a fractional exponent, such as
            // Math.Pow(-8, 1.0/3), gives NaN without setting any context flag.
            return Math.Pow(left, right);
        }
    }
}
