/*
 * Base class for expression-tree functions that take exactly one argument. The constructor rejects
 * any other argument count at parse time and keeps the single argument for subclasses.
 */
using System.Collections.Generic;
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 单元函数
    /// </summary>
    public abstract class MonocularFunctionExpression : FunctionExpression
    {
        private Expression firstExpression;

        /// <summary>
        /// 初始化 <see cref="MonocularFunctionExpression"/> 类的新实例。
        /// </summary>
        /// <param name="token"></param>
        /// <param name="parameters"></param>
        public MonocularFunctionExpression(Token token, IList<Expression> parameters)
            : base(token, parameters)
        {
            // The base constructor has already run with the full list. A call such as f() or f(a,
            // b) fails here with a parse error tied to the token.
            if (parameters.Count != 1)
            {
                throw new ExpressionParserException(string.Format("函数“{0}”的参数要求为1个。", FunctionName), token);
            }

            // Indexing is safe because the check above guarantees exactly one element.
            firstExpression = parameters[0];
        }

        /// <summary>
        /// 获取第一个参数。
        /// </summary>
        public Expression FirstParameters
        {
            get { return firstExpression; }
        }
    }
}
