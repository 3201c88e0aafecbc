using System;
using System.Collections.Generic;
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 求小数部分函数表达式。
    /// </summary>
    public class FracFunctionExpression : MonocularNumberFunctionExpression, INumber
    {
        /// <summary>
        /// 初始化 <see cref="FracFunctionExpression"/> 类的新实例。
        /// </summary>
        /// <param name="token"></param>
        /// <param name="parameters"></param>
        public FracFunctionExpression(Token token, IList<Expression> parameters)
            : base(token, parameters)
        {
        }

        /// <summary>
        /// 计算表达式的值。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public double Evaluate(EvaluateContext context)
        {
            // The argument was checked as INumber at parse time, so it can be evaluated here
            // without a type test.
            double nv = this.Number.Evaluate(context);
            // Truncate rounds toward zero, so the sign is kept: 3.75 gives 0.75 and -3.75 gives
            // -0.75. Infinity gives NaN.
            return nv - Math.Truncate(nv);
        }
    }
}
