using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Codabar: the data carries its own start and stop characters (A, B, C or D) around the digits
    /// and - $ : / . +. Each character is 4 bars and 3 spaces; a narrow space separates characters.
    /// </summary>
    internal class Codabar : BarCodeBase, IBarCode
    {
        const string Characters = "0123456789-$:/.+ABCD";
        /// <summary>Bar, space, bar ... of each character above; '1' is wide, '0' narrow.</summary>
        static readonly string[] Codabar_Code =
        {
            "0000011", "0000110", "0001001", "1100000", "0010010", "1000010", "0100001", "0100100", "0110000", "1001000",
            "0001100", "0011000", "1000101", "1010001", "1010100", "0010101", "0011010", "0101001", "0001011", "0001110"
        };
        /// <summary>Wide elements are 3 modules wide.</summary>
        const int WIDE = 3;

        public Codabar(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_Codabar(); }
        }

        private string Encode_Codabar()
        {
            string data = Raw_Data.ToUpper();
            if (data.Length < 2 || "ABCD".IndexOf(data[0]) < 0 || "ABCD".IndexOf(data[data.Length - 1]) < 0)
                throw new Exception("Codabar须以A,B,C或D开始和结束.");

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                int index = Characters.IndexOf(data[i]);
                // A-D stand only at the two ends.
                if (index < 0 || (index >= 16 && i > 0 && i < data.Length - 1))
                    throw new Exception("无效字符不能编码为Codabar: " + data[i]);

                if (i > 0) result.Append('0');
                string code = Codabar_Code[index];
                for (int j = 0; j < code.Length; j++)
                    result.Append(j % 2 == 0 ? '1' : '0', code[j] == '1' ? WIDE : 1);
            }
            return result.ToString();
        }
    }
}
