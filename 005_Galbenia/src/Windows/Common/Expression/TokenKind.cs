/*
 * Enumerates token categories: end of input, numeric and name kinds, arithmetic, comparison and
 * logical operators, punctuation, and string parts.
 */
namespace Galbenia.Windows.Common.Expression
{
    public enum TokenKind
    {
        /// <summary>
        /// EOF is value zero, so default(TokenKind) is EOF.
        /// </summary>
        EOF,
        Numberic,
        Double,
        Integer,
        Variable,
        Function,
        Identity,
        Plus,
        Sub,
        Multi,
        Division,
        Power,
        Mod,
        LParen,
        RParen,
        Greater,
        Less,
        Comma,
        Not,
        Equal,
        Quotation,
        And,
        Or,
        String,
        StringStart,
        StringEnd,
        StringText
    }
}
