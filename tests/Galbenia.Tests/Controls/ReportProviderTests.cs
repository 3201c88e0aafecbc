using Galbenia.Windows.Controls;
using Xunit;

namespace Galbenia.Tests.Controls
{
    // The report host components answer their style names as one comma list, which ReportV11's
    // StyleNames splits with ReportV10.SplitString.
    public class ReportProviderTests
    {
        [Fact]
        public void SplitsAStyleListWithQuotedItems()
        {
            Assert.Equal(new[] { "A4", "b,c", "\"d\"", null, "e" }, ReportV10.SplitString("A4,\"b,c\",\\\"d\\\",,e"));
        }
    }
}
