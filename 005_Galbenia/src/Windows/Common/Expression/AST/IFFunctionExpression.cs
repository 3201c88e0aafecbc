/*
 * Three-argument If node that returns one of two numeric subexpressions depending on a condition.
 * The constructor checks the parameter list before casting, so afterwards all three fields hold
 * non-null values of the needed interfaces. Evaluate evaluates the condition and then only the
 * chosen branch.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 表达式的IF函数。
    /// </summary>
    public class IFFunctionExpression : FunctionExpression, INumber
    {
        private ICondition condition;
        private INumber firstNumber;
        private INumber secondNumber;

        /// <summary>
        /// 创建IFFunctionExpression。
        /// </summary>
        /// <param name="parameters">IF函数所需的参数。</param>
        public IFFunctionExpression(Token token, IList<Expression> parameters)
            : base(token, parameters)
        {
            // Runs after the base constructor has stored the name; a failed check throws, so no
            // node is created.
            CheckParameters(token, parameters);

            this.condition = parameters[0] as ICondition;
            this.firstNumber = parameters[1] as INumber;
            this.secondNumber = parameters[2] as INumber;
        }

        /// <summary>
        /// 计算IF函数的值。
        /// </summary>
        public double Evaluate(EvaluateContext context)
        {
            // A true condition returns firstNumber's value and secondNumber is never evaluated,
            // and the reverse when it is false.
            if (this.condition.Evaluate(context))
                return this.firstNumber.Evaluate(context);
            else
                return this.secondNumber.Evaluate(context);
        }

        /// <summary>
        /// 检查IF函数要求的参数是否正确。
        /// </summary>
        /// <param name="parameters">函数的参数。</param>
        private static void CheckParameters(Token token, IList<Expression> parameters)
        {
            // Count is checked first so the index reads below stay in range.
            if (parameters.Count != 3)
                throw new ExpressionParserException("IF函数要求的参数为3个，请确认。", token);
            if (!(parameters[0] is ICondition))
                throw new ExpressionParserException("IF函数的第一个参数必须为条件或条件表达式。", token);
            if (!(parameters[1] is INumber))
                throw new ExpressionParserException("IF函数的第二个参数必须为数字或数字表达式。", token);
            if (!(parameters[2] is INumber))
                throw new ExpressionParserException("IF函数的第三个参数必须为数字或数字表达式。", token);
        }
    }
}
