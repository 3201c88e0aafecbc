/*
 * Parenthesised group node that records only its token's line and column and adds no behaviour.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 此类并没有什么实质行功能，只是为了美化这种特殊表达式的重构树。
    /// </summary>
    public class ParenthesesExpression : Expression
    {
        public ParenthesesExpression(Token token) : base(token.Line, token.Col) { }
    }
}
