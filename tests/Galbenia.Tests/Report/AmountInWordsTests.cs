/*
 * Theory cases turn numeric strings into Chinese uppercase amount text through AmountConvert and
 * MoneyConvert, reject text that is not a number, and group digits in thousands through
 * AccountantConvert.
 */
using System;
using Galbenia.Report.Common;
using Xunit;

namespace Galbenia.Tests.Report
{
    public class AmountInWordsTests
    {
        [Theory]
        [InlineData("7463", "柒千肆百陆十叁元整")]
        [InlineData("10000.05", "壹万元零伍分")]
        [InlineData("0", "零元整")]
        [InlineData("120000000", "壹亿贰千万元整")]
        public void AmountConvertWritesQuantityInWords(string number, string expected)
        {
            // AmountConvert writes 千 for thousands, while MoneyConvert writes 仟 for the same
            // input. Zero becomes 零元整.
            Assert.Equal(expected, AmountConvert.GetUpper(number));
        }

        [Theory]
        [InlineData("1001", "壹仟零壹元整")]
        [InlineData("12.3", "壹拾贰元叁角整")]
        [InlineData("120000000", "壹亿贰仟万元整")]
        public void MoneyConvertWritesMoneyInWords(string number, string expected)
        {
            Assert.Equal(expected, MoneyConvert.GetUpper(number));
        }

        [Fact]
        public void AmountConvertRejectsText()
        {
            // Assert.Throws needs exactly System.Exception here, so a subclass would fail the
            // test.
            Exception ex = Assert.Throws<Exception>(() => AmountConvert.GetUpper("abc"));
            Assert.Equal("数量格式不正确！", ex.Message);
        }

        [Theory]
        [InlineData("-1234567.5", "-1,234,567.5")]
        [InlineData("1,234", "1,234")]
        public void AccountantConvertGroupsThousands(string number, string expected)
        {
            // The sign and the decimals are kept, and input that is already grouped is returned
            // unchanged.
            Assert.Equal(expected, AccountantConvert.GetAccountant(number));
        }
    }
}
