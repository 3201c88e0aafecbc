/*
 * AST node for an identifier: it keeps the token's text and passes the token's line and column to
 * the base Expression.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 一个标识符
    /// </summary>
    public class IdentityExpression : Expression
    {
        private string identity;
        public IdentityExpression(Token token)
            : base(token.Line, token.Col)
        {
            identity = token.Data;
        }

        public string Identity
        {
            get
            {
                return identity;
            }
        }
    }
}
