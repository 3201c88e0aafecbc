/*
 * Wraps a parsed expression. The constructor runs ExpressionParser once and keeps the resulting
 * tree and the field names the parser collected. Evaluate then walks that tree against the stored
 * business data and an optional variable holder. Only trees whose root is numeric are evaluated,
 * and a masked or non-finite result is replaced.
 */
using System.Collections.Generic;
using Galbenia.Windows.Common.Expression.AST;

namespace Galbenia.Windows.Common.Expression
{
    /// <summary>
    /// 强类型的表达式类，编译器会检查变量是否存在。
    /// </summary>
    internal class StrongExpression
    {
        // 此表达式的变量列表
        private IList<string> fields;

        private AST.Expression expression;

        private XWBusinessStatData busData;

        /// <summary>
        /// Without business data, an XWBusinessStatData built from null is used.
        /// </summary>
        public StrongExpression(string expression)
            : this(expression, new XWBusinessStatData(null))
        {
        }

        private string expressionText = string.Empty;
        /// <param name="expression">表达式</param>
        /// <param name="busData">商业数据</param>
        public StrongExpression(string expression, XWBusinessStatData busData)
        {
            expressionText = expression;
            this.busData = busData;

            // A null expression is parsed as an empty string, while ExpressionText still returns
            // the null it was given.
            ExpressionParser parser = new ExpressionParser(expression ?? string.Empty);
            this.expression = parser.Parse();
            this.fields = parser.Fields;
        }

        /// <summary>
        /// 表达式
        /// </summary>
        public string ExpressionText
        {
            get
            {
                return this.expressionText;
            }
        }
        public IList<string> Fields
        {
            get
            {
                return this.fields;
            }
        }

        public object Evaluate()
        {
            return this.Evaluate(null);
        }

        /// <param name="variableHolder">变量持有者</param>
        public object Evaluate(IVariableHolder variableHolder)
        {
            // A root that is not an INumber yields null instead of throwing.
            if (!(this.expression is INumber)) return null;

            INumber number = this.expression as INumber;


            EvaluateContext context = new EvaluateContext(this.busData, variableHolder);

            double result = number.Evaluate(context);

            // If evaluation marked any value as secret, the masked text replaces the number, so
            // the result can be a string as well as a double or null.
            if (context.IsSecret) return "****";

            // Infinite and NaN results are turned into null instead of being returned.
            if (double.IsInfinity(result) || double.IsNaN(result)) return null;

            return result;

        }
    }
}
