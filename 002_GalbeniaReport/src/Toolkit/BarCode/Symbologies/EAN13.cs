using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// EAN-13 (ISO/IEC 15420). Takes 12 digits, or 13 whose last is replaced by the computed
    /// check digit; RawData then holds all 13. The tables and the check digit are shared with the
    /// other EAN/UPC symbologies.
    /// </summary>
    internal class EAN13 : BarCodeBase, IBarCode
    {
        /// <summary>Number set A (odd parity) of digits 0-9, 7 modules each.</summary>
        internal static readonly string[] EAN_CodeA = { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
        /// <summary>Number set B (even parity): set C read backwards.</summary>
        internal static readonly string[] EAN_CodeB = { "0100111", "0110011", "0011011", "0100001", "0011101", "0111001", "0000101", "0010001", "0001001", "0010111" };
        /// <summary>Number set C (right half): set A with bars and spaces swapped.</summary>
        internal static readonly string[] EAN_CodeC = { "1110010", "1100110", "1101100", "1000010", "1011100", "1001110", "1010000", "1000100", "1001000", "1110100" };
        /// <summary>Sets A/B of digits 2-7 by the leading digit, which is encoded only this way.</summary>
        internal static readonly string[] EAN_Pattern = { "AAAAAA", "AABABB", "AABBAB", "AABBBA", "ABAABB", "ABBAAB", "ABBBAA", "ABABAB", "ABABBA", "ABBABA" };

        public EAN13(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_EAN13(); }
        }

        private string Encode_EAN13()
        {
            CheckNumeric(Raw_Data, "EAN-13", 12, 13);
            Raw_Data = Raw_Data.Substring(0, 12) + CalculateCheckDigit(Raw_Data.Substring(0, 12));

            string pattern = EAN_Pattern[Raw_Data[0] - '0'];
            StringBuilder result = new StringBuilder("101");
            for (int i = 1; i <= 6; i++)
                result.Append(pattern[i - 1] == 'A' ? EAN_CodeA[Raw_Data[i] - '0'] : EAN_CodeB[Raw_Data[i] - '0']);
            result.Append("01010");
            for (int i = 7; i <= 12; i++)
                result.Append(EAN_CodeC[Raw_Data[i] - '0']);
            result.Append("101");
            return result.ToString();
        }

        /// <summary>
        /// Modulo 10 check digit of GS1: from the right, the digits weigh 3, 1, 3, 1 ...; the check
        /// digit brings the sum up to a multiple of 10.
        /// </summary>
        internal static string CalculateCheckDigit(string data)
        {
            int sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                int weight = (data.Length - i) % 2 == 1 ? 3 : 1;
                sum += (data[i] - '0') * weight;
            }
            return ((10 - sum % 10) % 10).ToString();
        }

        internal static void CheckNumeric(string data, string name, params int[] lengths)
        {
            foreach (char c in data)
            {
                if (c < '0' || c > '9')
                    throw new Exception("非数字不能编码为" + name + ".");
            }
            if (Array.IndexOf(lengths, data.Length) < 0)
                throw new Exception(name + "的位数不对.");
        }
    }
}
