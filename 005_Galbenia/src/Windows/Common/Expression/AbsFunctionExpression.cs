/*
 * Evaluates an absolute-value function node of the expression tree: Evaluate computes the
 * inherited Number operand against the given context and returns Math.Abs of that double, so -3.5
 * becomes 3.5 and NaN stays NaN.
 */
using System;

namespace Galbenia.Windows.Common.Expression
{
    namespace AST
    {
        public class AbsFunctionExpression : MonocularNumberFunctionExpression, INumber
        {
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="token"></param>
            /// <param name="parameters"></param>
            public AbsFunctionExpression(Token token, System.Collections.Generic.IList<Expression> parameters)
                : base(token, parameters)
            {
            }

            /// <summary>
            /// 求值
            /// </summary>
            /// <param name="context"></param>
            /// <returns></returns>
            public double Evaluate(EvaluateContext context)
            {
                return System.Math.Abs(Number.Evaluate(context));
            }
        }
    }
}
