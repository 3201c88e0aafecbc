/*
 * Root of the expression tree: each node records a source line and column, taken from a token,
 * copied from another expression, or given directly, plus a settable flag telling whether the node
 * was written inside parentheses.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 此表达式的基本框架。
    /// </summary>
    public abstract class Expression : Element
    {
        /// <summary>
        /// 创建此表达式的实例。
        /// </summary>
        public Expression(Token token)
            : base(token.Line, token.Col)
        {
        }

        /// <summary>
        /// 创建此表达式的实例。
        /// </summary>
        public Expression(Expression expression)
            : base(expression.Line, expression.Col)
        {
        }

        public Expression(int line,int col):base(line,col)
        {

        }

        /// <summary>
        /// False until a caller sets it.
        /// </summary>
        private bool _HasParentheses;

        /// <summary>
        /// 表达式是否带有括号。
        /// </summary>
        public bool HasParentheses
        {
            get { return _HasParentheses; }
            set { _HasParentheses = value; }
        }
    }
}
