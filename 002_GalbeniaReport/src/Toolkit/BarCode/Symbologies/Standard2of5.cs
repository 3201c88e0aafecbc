using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Standard (Industrial) 2 of 5: each digit in five bars, two of them wide, the spaces all
    /// narrow. Start bars wide, wide, narrow; stop bars wide, narrow, wide.
    /// </summary>
    internal class Standard2of5 : BarCodeBase, IBarCode
    {
        public Standard2of5(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_Standard2of5(); }
        }

        private string Encode_Standard2of5()
        {
            EAN13.CheckNumeric(Raw_Data, "Industrial 2 of 5", Raw_Data.Length);

            StringBuilder result = new StringBuilder();
            AppendBars(result, "wwn");
            foreach (char c in Raw_Data)
                AppendBars(result, Interleaved2of5.I25_Code[c - '0']);
            AppendBars(result, "wnw");
            // No space follows the last bar.
            result.Length--;
            return result.ToString();
        }

        private static void AppendBars(StringBuilder result, string bars)
        {
            foreach (char b in bars)
                result.Append('1', b == 'w' ? Interleaved2of5.WIDE : 1).Append('0');
        }
    }
}
