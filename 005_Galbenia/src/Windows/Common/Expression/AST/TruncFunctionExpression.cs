/*
 * A Trunc function node that evaluates its single numeric argument and drops the fractional part.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 表示Trunc函数运算表达式
    /// </summary>
    public class TruncFunctionExpression : MonocularNumberFunctionExpression, INumber
    {
        public TruncFunctionExpression(Token token, IList<Expression> parameters) : base(token, parameters) { }

        public double Evaluate(EvaluateContext context)
        {
            // Truncation is toward zero, so 2.9 gives 2 and -2.9 gives -2. Convert.ToInt32 throws
            // OverflowException outside int range.
            return Convert.ToInt32(Math.Truncate(Number.Evaluate(context)));
        }

        private static decimal Trunc(decimal dValue, byte decimals)
        {
            int c = Math.Sign(dValue);
            dValue = Math.Abs(dValue);

            // The magnitude is scaled by 10^decimals and floored, so 3.456 with decimals 2 becomes
            // 345, then rebuilt at scale 2 as 3.45.
            decimal d = (decimal)(Math.Floor(Convert.ToDouble(dValue) * Math.Pow(10, decimals)));
            int[] bits = decimal.GetBits(d);

            dValue = new decimal(bits[0], bits[1], bits[2], (c > 0) ? false : true, decimals);
            return dValue;
        }
    }
}
