using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Interleaved 2 of 5 (ISO/IEC 16390): digits in pairs, the first of a pair in the bars, the
    /// second in the spaces between them. An odd count gets a leading 0, as Code128C does.
    /// </summary>
    internal class Interleaved2of5 : BarCodeBase, IBarCode
    {
        /// <summary>Widths of the five elements of each digit (weights 1, 2, 4, 7, parity); 'w' is wide.</summary>
        internal static readonly string[] I25_Code = { "nnwwn", "wnnnw", "nwnnw", "wwnnn", "nnwnw", "wnwnn", "nwwnn", "nnnww", "wnnwn", "nwnwn" };
        /// <summary>Wide elements are 3 modules wide.</summary>
        internal const int WIDE = 3;

        public Interleaved2of5(String input)
        {
            Raw_Data = input;
        }

        public string EncodedValue
        {
            get { return Encode_Interleaved2of5(); }
        }

        private string Encode_Interleaved2of5()
        {
            EAN13.CheckNumeric(Raw_Data, "Interleaved 2 of 5", Raw_Data.Length);
            string data = Raw_Data.Length % 2 > 0 ? "0" + Raw_Data : Raw_Data;

            // Start: narrow bar, narrow space, narrow bar, narrow space.
            StringBuilder result = new StringBuilder("1010");
            for (int i = 0; i < data.Length; i += 2)
            {
                string bars = I25_Code[data[i] - '0'];
                string spaces = I25_Code[data[i + 1] - '0'];
                for (int j = 0; j < 5; j++)
                {
                    result.Append('1', bars[j] == 'w' ? WIDE : 1);
                    result.Append('0', spaces[j] == 'w' ? WIDE : 1);
                }
            }
            // Stop: wide bar, narrow space, narrow bar.
            result.Append('1', WIDE).Append("01");
            return result.ToString();
        }
    }
}
