using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Code 11 (USD-8): digits and '-', framed by the start/stop character, with check character C
    /// (weights 1-10 from the right, modulo 11) and, for 10 or more data characters, also check
    /// character K (weights 1-9 from the right over the data and C). A narrow space separates
    /// characters.
    /// </summary>
    internal class Code11 : BarCodeBase, IBarCode
    {
        /// <summary>Characters by value (0-10), then the start/stop character '*'.</summary>
        const string Characters = "0123456789-*";
        /// <summary>Bar, space, bar, space, bar of each character above; 'w' is wide.</summary>
        static readonly string[] C11_Code = { "nnnnw", "wnnnw", "nwnnw", "wwnnn", "nnwnw", "wnwnn", "nwwnn", "nnnww", "wnnwn", "wnnnn", "nnwnn", "nnwwn" };
        /// <summary>Wide elements are 2 modules wide.</summary>
        const int WIDE = 2;

        public Code11(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_Code11(); }
        }

        private string Encode_Code11()
        {
            foreach (char c in Raw_Data)
            {
                if (c == '*' || Characters.IndexOf(c) < 0)
                    throw new Exception("无效字符不能编码为Code 11: " + c);
            }

            string data = Raw_Data + CheckCharacter(Raw_Data, 10);
            if (Raw_Data.Length >= 10)
                data += CheckCharacter(data, 9);

            StringBuilder result = new StringBuilder();
            foreach (char c in "*" + data + "*")
            {
                string code = C11_Code[Characters.IndexOf(c)];
                for (int i = 0; i < code.Length; i++)
                    result.Append(i % 2 == 0 ? '1' : '0', code[i] == 'w' ? WIDE : 1);
                result.Append('0');
            }
            // No gap follows the stop character.
            result.Length--;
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
            return Characters[sum % 11];
        }
    }
}
