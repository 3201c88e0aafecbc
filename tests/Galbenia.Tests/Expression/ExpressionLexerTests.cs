/*
 * Checks that ExpressionLexer hands out one token per call to Next, and that it reports a number
 * with two decimal points at that number's line and column.
 */
using Galbenia.Windows.Common.Expression;
using Xunit;

namespace Galbenia.Tests.Expression
{
    public class ExpressionLexerTests
    {
        [Fact]
        public void ReportsAMalformedNumberAtItsLineAndColumn()
        {
            ExpressionLexer lexer = new ExpressionLexer("Qty *\n 1.2.3");
            Assert.Equal(TokenKind.Identity, lexer.Next().TokenKind);
            Assert.Equal(TokenKind.Multi, lexer.Next().TokenKind);
            ExpressionParserException ex = Assert.Throws<ExpressionParserException>(() => lexer.Next());
            Assert.Equal("扫描表达式时发生错误，数字中出现两个小数点。", ex.Message);
            Assert.Equal(new[] { 2, 5 }, new[] { ex.Line, ex.Col });
        }
    }
}
