/*
 * Exception that carries a message and a source position, given either as line and column or as a
 * token, and passes both to ExpressionBaseException.
 */
namespace Galbenia.Report.Common.Expression
{
    public class ExpressionParserException : ExpressionBaseException
    {
        public ExpressionParserException(string msg, int line, int col)
            : base(msg, line, col)
        {
        }
        
        public ExpressionParserException(string msg, Token token)
            : base(msg, token)
        {
        }
    }
}
