/*
 * Square-root node whose single operand is the base class's Number. A negative input is reported
 * through the evaluation context instead of returning NaN.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Common.Expression.AST
{
    public class SqrtFunctionExpression : MonocularNumberFunctionExpression, INumber
    {
        public SqrtFunctionExpression(Token token, IList<Expression> parameters)
            : base(token, parameters)
        {
        }

        public double Evaluate(EvaluateContext context)
        {
            double number = this.Number.Evaluate(context);

            // A negative operand sets context.IsException and yields 0, so callers must check the
            // flag. For example, sqrt(-4) gives 0 and sqrt(9) gives 3.
            if (number < 0)
            {
                context.IsException = true;
                return 0;
            }

            return Math.Sqrt(number);
        }
    }
}
