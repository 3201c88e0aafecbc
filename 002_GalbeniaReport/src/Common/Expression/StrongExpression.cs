/*
 * Parses the expression text once at construction. Each Evaluate then walks the stored tree
 * against a variable holder with the fixed return type and maps the resulting literal to a plain
 * value: null, text, int or decimal.
 */
using Galbenia.Report.Common.Expression.AST;

namespace Galbenia.Report.Common.Expression
{
    /// <summary>
    /// 强类型的表达式类：构造时解析表达式(解析错误即抛出 ExpressionParserException)，
    /// 按指定的返回值类型求值。
    /// </summary>
    internal class StrongExpression
    {
        private string expressionText = string.Empty;

        private EReturnType returnType;

        private ExpressionParser parser;

        private AST.Expression expression;

        /// <param name="expression">表达式</param>
        /// <param name="returnType">返回值类型</param>
        public StrongExpression(string expression, EReturnType returnType)
        {
            expressionText = expression;
            this.returnType = returnType;

            // Null text parses as empty, while ExpressionText still returns the null that was
            // passed in.
            parser = new ExpressionParser(expression ?? string.Empty);
            // Parse errors surface from the constructor rather than from Evaluate.
            this.expression = parser.Parse();
        }

        /// <summary>
        /// 表达式
        /// </summary>
        public string ExpressionText
        {
            get { return this.expressionText; }
        }

        /// <summary>
        /// 解析器，记有表达式中引用的字段
        /// </summary>
        public ExpressionParser Parser
        {
            get { return this.parser; }
        }

        /// <summary>
        /// 求值：空值为 null；返回值类型为字符串时给出文本，为数字时给出 int 或 decimal，
        /// 不能转为数字的结果为 null
        /// </summary>
        /// <param name="variableHolder">变量持有者</param>
        public object Evaluate(IVariableHolder variableHolder)
        {
            IExpression result = this.expression.Calc(variableHolder, new SExpressionParameter(returnType));

            if (ExpressionUtils.IsNullLiteral(result))
            {
                return null;
            }
            if (returnType == EReturnType.String)
            {
                // Any non-null result, numbers included, comes back as its ToString text.
                return result.ToString();
            }
            if (ExpressionUtils.IsIntLiteral(result))
            {
                return (result as IntLiteral).Value;
            }
            decimal value;
            // A result that TryGetDoubleValue cannot read as a number gives null instead of an
            // error.
            if (ExpressionUtils.TryGetDoubleValue(result as AST.Expression, out value))
            {
                return value;
            }
            return null;
        }
    }
}
