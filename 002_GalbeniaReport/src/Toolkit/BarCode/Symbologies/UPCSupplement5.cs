using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// The 5-digit UPC/EAN add-on. Its check value (3 x the 1st, 3rd and 5th digits plus 9 x the
    /// 2nd and 4th, modulo 10) is not drawn as a digit; it picks the sets of the five digits.
    /// </summary>
    internal class UPCSupplement5 : BarCodeBase, IBarCode
    {
        static readonly string[] Supp5_Pattern = { "BBAAA", "BABAA", "BAABA", "BAAAB", "ABBAA", "AABBA", "AAABB", "ABABA", "ABAAB", "AABAB" };

        public UPCSupplement5(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_UPCSupplemental_5(); }
        }

        private string Encode_UPCSupplemental_5()
        {
            EAN13.CheckNumeric(Raw_Data, "UPC 5位附加码", 5);
            int check = 0;
            for (int i = 0; i < 5; i++)
                check += (Raw_Data[i] - '0') * (i % 2 == 0 ? 3 : 9);
            string pattern = Supp5_Pattern[check % 10];

            // Start 1011, then the digits with a 01 delineator between them.
            StringBuilder result = new StringBuilder("1011");
            for (int i = 0; i < 5; i++)
            {
                if (i > 0) result.Append("01");
                result.Append(pattern[i] == 'A' ? EAN13.EAN_CodeA[Raw_Data[i] - '0'] : EAN13.EAN_CodeB[Raw_Data[i] - '0']);
            }
            return result.ToString();
        }
    }
}
