using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// MSI (Modified Plessey): each digit as four bits, most significant first, a 0 bit a narrow
    /// bar and wide space, a 1 bit a wide bar and narrow space. The kind chooses the check digits:
    /// modulo 10, modulo 10 twice, modulo 11 (weights 2-7 from the right) or modulo 11 then 10.
    /// </summary>
    internal class MSI : BarCodeBase, IBarCode
    {
        BarCodeKind kind;

        public MSI(String input, BarCodeKind kind)
        {
            Raw_Data = input;
            this.kind = kind;
        }

        public string EncodedValue
        {
            get { return Encode_MSI(); }
        }

        private string Encode_MSI()
        {
            EAN13.CheckNumeric(Raw_Data, "MSI", Raw_Data.Length);

            string data = Raw_Data;
            if (kind == BarCodeKind.MSI_Mod11 || kind == BarCodeKind.MSI_Mod11_Mod10)
                data += Mod11(data);
            else
                data += Mod10(data);
            if (kind == BarCodeKind.MSI_2Mod10 || kind == BarCodeKind.MSI_Mod11_Mod10)
                data += Mod10(data);

            StringBuilder result = new StringBuilder("110");
            foreach (char c in data)
            {
                int digit = c - '0';
                for (int bit = 3; bit >= 0; bit--)
                    result.Append(((digit >> bit) & 1) == 1 ? "110" : "100");
            }
            result.Append("1001");
            return result.ToString();
        }

        /// <summary>
        /// From the right, every other digit (the rightmost first) is doubled and the digits of the
        /// products summed with the rest; the check digit brings the total up to a multiple of 10.
        /// </summary>
        private static string Mod10(string data)
        {
            int sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                int digit = data[i] - '0';
                if ((data.Length - i) % 2 == 1)
                {
                    digit *= 2;
                    if (digit > 9) digit -= 9;
                }
                sum += digit;
            }
            return ((10 - sum % 10) % 10).ToString();
        }

        /// <summary>Weights 2-7 from the right; a remainder leaving 10 is written as "10".</summary>
        private static string Mod11(string data)
        {
            int sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                int weight = (data.Length - 1 - i) % 6 + 2;
                sum += (data[i] - '0') * weight;
            }
            return ((11 - sum % 11) % 11).ToString();
        }
    }
}
