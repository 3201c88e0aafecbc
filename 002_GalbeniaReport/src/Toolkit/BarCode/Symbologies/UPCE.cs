using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// UPC-E (zero-suppressed UPC-A): 6 digits (number system 0), 7 (number system 0 or 1 and the
    /// 6 digits) or 8 (the last replaced by the check digit). Only the 6 digits are drawn; the
    /// number system and the check digit of the expanded UPC-A choose their sets A/B. RawData ends
    /// as the 8 digits.
    /// </summary>
    internal class UPCE : BarCodeBase, IBarCode
    {
        /// <summary>Sets for number system 0 by check digit; number system 1 swaps A and B.</summary>
        static readonly string[] UPCE_Pattern = { "BBBAAA", "BBABAA", "BBAABA", "BBAAAB", "BABBAA", "BAABBA", "BAAABB", "BABABA", "BABAAB", "BAABAB" };

        public UPCE(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_UPCE(); }
        }

        private string Encode_UPCE()
        {
            EAN13.CheckNumeric(Raw_Data, "UPC-E", 6, 7, 8);
            string data = Raw_Data.Length == 6 ? "0" + Raw_Data : Raw_Data.Substring(0, 7);
            if (data[0] != '0' && data[0] != '1')
                throw new Exception("UPC-E的数字系统只能是0或1.");

            // The UPC-A the six digits stand for; the last of them tells where the zeros went.
            string d = data.Substring(1);
            string upca;
            switch (d[5])
            {
                case '0':
                case '1':
                case '2':
                    upca = d.Substring(0, 2) + d[5] + "0000" + d.Substring(2, 3);
                    break;
                case '3':
                    upca = d.Substring(0, 3) + "00000" + d.Substring(3, 2);
                    break;
                case '4':
                    upca = d.Substring(0, 4) + "00000" + d[4];
                    break;
                default:
                    upca = d.Substring(0, 5) + "0000" + d[5];
                    break;
            }
            string check = EAN13.CalculateCheckDigit(data[0] + upca);
            Raw_Data = data + check;

            string pattern = UPCE_Pattern[check[0] - '0'];
            StringBuilder result = new StringBuilder("101");
            for (int i = 0; i < 6; i++)
            {
                bool setA = (pattern[i] == 'A') == (data[0] == '0');
                result.Append(setA ? EAN13.EAN_CodeA[d[i] - '0'] : EAN13.EAN_CodeB[d[i] - '0']);
            }
            result.Append("010101");
            return result.ToString();
        }
    }
}
