/*
 * Evaluates its single operand, passes it through decimal to NumberUtils.Round with zero decimal
 * places, and returns the result as a double.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    using System.Collections.Generic;

    public class RoundFunctionExpression
        : MonocularNumberFunctionExpression
        , INumber
    {
        public RoundFunctionExpression(Token token, IList<Expression> parameters)
            : base(token, parameters) { }

        public double Evaluate(EvaluateContext context)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinities or values outside the
            // decimal range.
            return System.Convert.ToDouble(
                Galbenia.Common.NumberUtils.Round(
                    System.Convert.ToDecimal(this.Number.Evaluate(context)),
                    0
                    )
                );
        }
    }
}
