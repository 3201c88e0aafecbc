/*
 * AST node for a parameter; it records only the token's line and column, not its text.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 参数
    /// </summary>
    public class Parameter : Expression
    {
        public Parameter(Token token)
            : base(token.Line, token.Col)
        {
        }
    }
}
