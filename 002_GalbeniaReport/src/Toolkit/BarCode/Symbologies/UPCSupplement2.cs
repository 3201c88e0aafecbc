using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// The 2-digit UPC/EAN add-on. It has no check digit; the value modulo 4 picks the sets of the
    /// two digits (0 AA, 1 AB, 2 BA, 3 BB).
    /// </summary>
    internal class UPCSupplement2 : BarCodeBase, IBarCode
    {
        static readonly string[] Supp2_Pattern = { "AA", "AB", "BA", "BB" };

        public UPCSupplement2(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_UPCSupplemental_2(); }
        }

        private string Encode_UPCSupplemental_2()
        {
            EAN13.CheckNumeric(Raw_Data, "UPC 2位附加码", 2);
            string pattern = Supp2_Pattern[Convert.ToInt32(Raw_Data) % 4];

            // Start 1011, then the digits with a 01 delineator between them.
            StringBuilder result = new StringBuilder("1011");
            for (int i = 0; i < 2; i++)
            {
                if (i > 0) result.Append("01");
                result.Append(pattern[i] == 'A' ? EAN13.EAN_CodeA[Raw_Data[i] - '0'] : EAN13.EAN_CodeB[Raw_Data[i] - '0']);
            }
            return result.ToString();
        }
    }
}
