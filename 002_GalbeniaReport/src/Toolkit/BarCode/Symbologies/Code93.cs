using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Code 93: the 43 characters of Code 39, framed by the start/stop character, with check
    /// characters C (weights 1-20 from the right, modulo 47) and K (weights 1-15 from the right over
    /// the data and C, modulo 47). Each character is 9 modules; a termination bar follows the stop.
    /// </summary>
    internal class Code93 : BarCodeBase, IBarCode
    {
        /// <summary>
        /// Characters by value: 0-42 as in Code 39, 43-46 the shift characters ($) (%) (/) (+),
        /// written here as the letters a-d since no data character is one of them, then '*'.
        /// </summary>
        const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd*";
        static readonly string[] C93_Code =
        {
            "100010100", "101001000", "101000100", "101000010", "100101000", "100100100", "100100010", "101010000", "100010010", "100001010",
            "110101000", "110100100", "110100010", "110010100", "110010010", "110001010", "101101000", "101100100", "101100010", "100110100",
            "100011010", "101011000", "101001100", "101000110", "100101100", "100010110", "110110100", "110110010", "110101100", "110100110",
            "110010110", "110011010", "101101100", "101100110", "100110110", "100111010", "100101110", "111010100", "111010010", "111001010",
            "101101110", "101110110", "110101110", "100100110", "111011010", "111010110", "100110010", "101011110"
        };

        public Code93(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_Code93(); }
        }

        private string Encode_Code93()
        {
            foreach (char c in Raw_Data)
            {
                if (Characters.IndexOf(c) < 0 || Characters.IndexOf(c) > 42)
                    throw new Exception("无效字符不能编码为Code 93: " + c);
            }

            string data = Raw_Data + CheckCharacter(Raw_Data, 20);
            data += CheckCharacter(data, 15);

            StringBuilder result = new StringBuilder();
            foreach (char c in "*" + data + "*")
                result.Append(C93_Code[Characters.IndexOf(c)]);
            // Termination bar.
            result.Append('1');
            return result.ToString();
        }

        /// <summary>Weights run 1, 2 ... maxWeight from the rightmost character, then start again at 1.</summary>
        private static char CheckCharacter(string data, int maxWeight)
        {
            int sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                int weight = (data.Length - 1 - i) % maxWeight + 1;
                sum += Characters.IndexOf(data[i]) * weight;
            }
            return Characters[sum % 47];
        }
    }
}
