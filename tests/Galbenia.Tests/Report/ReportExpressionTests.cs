/*
 * The StrongExpression constructor parses the text, so a malformed expression throws there.
 * Evaluate(null) with a numeric return type yields a decimal.
 */
using Galbenia.Report.Common.Expression;
using Xunit;

namespace Galbenia.Tests.Report
{
    public class ReportExpressionTests
    {
        [Fact]
        public void TruncatesAndRoundsToTheGivenDecimals()
        {
            Assert.Equal(0.29m, new StrongExpression("Trunc(0.29, 2)", EReturnType.Numberic).Evaluate(null));
            // 0.289 rounded to two places gives 0.29.
            Assert.Equal(0.29m, new StrongExpression("Round(0.289, 2)", EReturnType.Numberic).Evaluate(null));
        }

        [Fact]
        public void RejectsAMissingOperand()
        {
            Assert.Throws<ExpressionParserException>(() => new StrongExpression("1+", EReturnType.Numberic));
        }
    }
}
