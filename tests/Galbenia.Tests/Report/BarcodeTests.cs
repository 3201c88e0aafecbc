using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Report.Toolkit.BarCode.Symbologies;
using Xunit;

namespace Galbenia.Tests.Report
{
    // Published examples of each family; the symbologies use no WPF type, so they run under Mono.
    public class BarcodeTests
    {
        [Fact]
        public void EanAndUpcAddTheirModulo10CheckDigit()
        {
            UPCA upca = new UPCA("03600029145");
            Assert.Equal(95, upca.EncodedValue.Length);
            Assert.Equal("036000291452", upca.RawData);
            EAN13 ean13 = new EAN13("4006381333930");
            Assert.Equal(95, ean13.EncodedValue.Length);
            Assert.Equal("4006381333931", ean13.RawData);
            EAN8 ean8 = new EAN8("9638507");
            Assert.Equal("1010001011010111101111010110111010101001110111001010001001011100101", ean8.EncodedValue);
            Assert.Equal("96385074", ean8.RawData);
            ISBN isbn = new ISBN("0306406152");
            Assert.Equal(95, isbn.EncodedValue.Length);
            Assert.Equal("9780306406157", isbn.RawData);
            // UPC-E takes the check digit of the UPC-A it stands for (042100005264).
            UPCE upce = new UPCE("0425261");
            Assert.Equal(51, upce.EncodedValue.Length);
            Assert.Equal("04252614", upce.RawData);
            // Add-ons: 12 mod 4 = 0 gives sets A A; 52495 has check value 1, sets B A B A A.
            Assert.Equal("1011" + "0011001" + "01" + "0010011", new UPCSupplement2("12").EncodedValue);
            Assert.Equal("1011" + "0111001" + "01" + "0010011" + "01" + "0011101" + "01" + "0001011" + "01" + "0110001", new UPCSupplement5("52495").EncodedValue);
        }

        [Fact]
        public void Code39AndCode93()
        {
            // Full ASCII Code 39 writes a lower case letter as + and the capital.
            Assert.Equal(new Code39("+A").EncodedValue, new Code39("a", true).EncodedValue);
            Assert.Throws<System.Exception>(() => new Code39("a").EncodedValue);
            // Code 93: TEST93 gets the check characters C = '+' and K = '6', then the stop '*' and the termination bar.
            Assert.EndsWith("101110110" + "100100010" + "101011110" + "1", new Code93("TEST93").EncodedValue);
        }

        [Fact]
        public void Code11AndMsiCheckDigits()
        {
            // Code 11: 123-45 has C = 5 (no K below 10 characters); '5' is wide, narrow, wide, narrow, narrow.
            Assert.EndsWith("1101101" + "0" + "1011001", new Code11("123-45").EncodedValue);
            // MSI modulo 10: 1234567 gets 4 (0100), then the stop.
            Assert.EndsWith("100" + "110" + "100" + "100" + "1001", new MSI("1234567", BarCodeKind.MSI_Mod10).EncodedValue);
        }

        [Fact]
        public void TwoOfFiveInterleavesAndPadsOddData()
        {
            // 3 (wwnnn) in the bars, 8 (wnnwn) in the spaces, between start 1010 and stop wide bar, space, bar.
            Assert.Equal("1010" + "111000111010100010" + "11101", new Interleaved2of5("38").EncodedValue);
            Assert.Equal(new Interleaved2of5("012345").EncodedValue, new Interleaved2of5("12345").EncodedValue);
        }

        [Fact]
        public void Code128AddsModulo103CheckAndPicksSubsets()
        {
            // START_C 12 34 56: (105 + 12 + 2*34 + 3*56) mod 103 = 44 (widths 132131), then the stop.
            Assert.EndsWith("10001101110" + "1100011101011", new Code128C("123456").EncodedValue);
            // The dynamic code starts in B and changes to C for four digits:
            // START_B A B CODE_C 12 34, check (104 + 33 + 68 + 297 + 48 + 170) mod 103 = 102.
            string dynamic = new Code128Dynmic("AB1234").EncodedValue;
            Assert.Equal(7 * 11 + 13, dynamic.Length);
            Assert.Equal("11010010000", dynamic.Substring(0, 11));
            Assert.Equal("10111011110", dynamic.Substring(33, 11));
            Assert.Equal("11110101110", dynamic.Substring(66, 11));
        }
    }
}
