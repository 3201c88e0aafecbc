using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// EAN-8: 7 digits, or 8 whose last is replaced by the check digit; four digits of set A on the
    /// left, four of set C on the right.
    /// </summary>
    internal class EAN8 : BarCodeBase, IBarCode
    {
        public EAN8(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_EAN8(); }
        }

        private string Encode_EAN8()
        {
            EAN13.CheckNumeric(Raw_Data, "EAN-8", 7, 8);
            Raw_Data = Raw_Data.Substring(0, 7) + EAN13.CalculateCheckDigit(Raw_Data.Substring(0, 7));

            StringBuilder result = new StringBuilder("101");
            for (int i = 0; i < 4; i++)
                result.Append(EAN13.EAN_CodeA[Raw_Data[i] - '0']);
            result.Append("01010");
            for (int i = 4; i < 8; i++)
                result.Append(EAN13.EAN_CodeC[Raw_Data[i] - '0']);
            result.Append("101");
            return result.ToString();
        }
    }
}
