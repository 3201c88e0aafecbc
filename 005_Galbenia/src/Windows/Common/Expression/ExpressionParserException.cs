/*
 * Parser errors that carry a source line and column, given directly or read from a Token or an AST
 * expression.
 */
namespace Galbenia.Windows.Common.Expression
{
  public class ExpressionParserException : ExpressionBaseException
  {
    public ExpressionParserException(
      string msg,
      int line,
      int col)
      : base(msg, line, col)
    {
    }

    public ExpressionParserException(
      string msg,
      Token token)
      : base(
        string.Format(msg, token.Line, token.Col),
        token)
    {
    }

    /// <summary>
    /// Formats msg like the token overload, but hands the expression's line and column to the base
    /// as plain numbers.
    /// </summary>
    public ExpressionParserException(
      string msg,
      Galbenia.Windows.Common.Expression.AST.Expression expression)
      : base(
        string.Format(msg, expression.Line, expression.Col),
        expression.Line,
        expression.Col)
    {
    }
  }
}
