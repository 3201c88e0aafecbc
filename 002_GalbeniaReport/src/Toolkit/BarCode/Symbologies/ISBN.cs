using Galbenia.Report.Toolkit.BarCode;
using System;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// ISBN as its EAN-13 (Bookland) symbol: 12 or 13 digits starting 978 or 979, or an ISBN-10
    /// (9 digits, or 10 with its own check character, which may be X) that gets the 978 prefix in
    /// place of its check character. RawData ends as the 13 EAN digits.
    /// </summary>
    internal class ISBN : BarCodeBase, IBarCode
    {
        public ISBN(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_ISBN(); }
        }

        private string Encode_ISBN()
        {
            string data = Raw_Data;
            if (data.Length == 9 || data.Length == 10)
                data = "978" + data.Substring(0, 9);
            else if (!data.StartsWith("978") && !data.StartsWith("979"))
                throw new Exception("ISBN必须以978或979开始.");

            EAN13 ean13 = new EAN13(data);
            string result = ean13.EncodedValue;
            Raw_Data = ean13.RawData;
            return result;
        }
    }
}
