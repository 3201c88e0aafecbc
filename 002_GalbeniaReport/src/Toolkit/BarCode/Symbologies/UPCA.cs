using Galbenia.Report.Toolkit.BarCode;
using System;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// UPC-A: 11 digits, or 12 whose last is replaced by the check digit. A UPC-A symbol is the
    /// EAN-13 symbol of the same digits behind a leading 0, so EAN13 does the encoding.
    /// </summary>
    internal class UPCA : BarCodeBase, IBarCode
    {
        public UPCA(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_UPCA(); }
        }

        private string Encode_UPCA()
        {
            EAN13.CheckNumeric(Raw_Data, "UPC-A", 11, 12);
            EAN13 ean13 = new EAN13("0" + Raw_Data.Substring(0, 11));
            string result = ean13.EncodedValue;
            Raw_Data = ean13.RawData.Substring(1);
            return result;
        }
    }
}
