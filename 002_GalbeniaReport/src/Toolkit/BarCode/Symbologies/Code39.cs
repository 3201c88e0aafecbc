using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Code 39 (ISO/IEC 16388) without the optional mod 43 check character, framed by the '*'
    /// start/stop character. Each character is 5 bars and 4 spaces, 3 of them wide; a narrow space
    /// separates characters. The extended form writes every ASCII character as one or two of the 43
    /// characters (full ASCII Code 39).
    /// </summary>
    internal class Code39 : BarCodeBase, IBarCode
    {
        /// <summary>The characters in order of their check value (0-42), then the start/stop '*'.</summary>
        const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*";
        /// <summary>Bar, space, bar ... of each character above; 'w' is wide, 'n' narrow.</summary>
        static readonly string[] C39_Code =
        {
            "nnnwwnwnn", "wnnwnnnnw", "nnwwnnnnw", "wnwwnnnnn", "nnnwwnnnw", "wnnwwnnnn", "nnwwwnnnn", "nnnwnnwnw", "wnnwnnwnn", "nnwwnnwnn",
            "wnnnnwnnw", "nnwnnwnnw", "wnwnnwnnn", "nnnnwwnnw", "wnnnwwnnn", "nnwnwwnnn", "nnnnnwwnw", "wnnnnwwnn", "nnwnnwwnn", "nnnnwwwnn",
            "wnnnnnnww", "nnwnnnnww", "wnwnnnnwn", "nnnnwnnww", "wnnnwnnwn", "nnwnwnnwn", "nnnnnnwww", "wnnnnnwwn", "nnwnnnwwn", "nnnnwnwwn",
            "wwnnnnnnw", "nwwnnnnnw", "wwwnnnnnn", "nwnnwnnnw", "wwnnwnnnn", "nwwnwnnnn", "nwnnnnwnw", "wwnnnnwnn", "nwwnnnwnn",
            "nwnwnwnnn", "nwnwnnnwn", "nwnnnwnwn", "nnnwnwnwn", "nwnnwnwnn"
        };
        /// <summary>Wide elements are 3 modules wide.</summary>
        const int WIDE = 3;

        bool extended;

        public Code39(String input)
        {
            Raw_Data = input;
        }

        public Code39(String input, bool extended)
        {
            Raw_Data = input;
            this.extended = extended;
        }

        public string EncodedValue
        {
            get { return Encode_Code39(); }
        }

        private string Encode_Code39()
        {
            string data = extended ? ToFullASCII(Raw_Data) : Raw_Data;

            StringBuilder result = new StringBuilder();
            AppendCharacter(result, '*');
            foreach (char c in data)
            {
                if (c == '*' || Characters.IndexOf(c) < 0)
                    throw new Exception("无效字符不能编码为Code 39: " + c);
                AppendCharacter(result, c);
            }
            AppendCharacter(result, '*');
            // No gap follows the stop character.
            result.Length--;
            return result.ToString();
        }

        private static void AppendCharacter(StringBuilder result, char c)
        {
            string code = C39_Code[Characters.IndexOf(c)];
            for (int i = 0; i < code.Length; i++)
                result.Append(i % 2 == 0 ? '1' : '0', code[i] == 'w' ? WIDE : 1);
            result.Append('0');
        }

        /// <summary>The full ASCII pairs: $ before control characters, % and / before punctuation,
        /// + before lower case.</summary>
        private static string ToFullASCII(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in s)
            {
                if (c == 0)
                    result.Append("%U");
                else if (c < 27)
                    result.Append('$').Append((char)('A' + c - 1));
                else if (c < 32)
                    result.Append('%').Append((char)('A' + c - 27));
                else if (c == ' ' || c == '-' || c == '.' || (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z'))
                    result.Append(c);
                else if (c < 45 || c == '/')
                    result.Append('/').Append((char)('A' + c - 33));
                else if (c == ':')
                    result.Append("/Z");
                else if (c < 64)
                    result.Append('%').Append((char)('F' + c - 59));
                else if (c == '@')
                    result.Append("%V");
                else if (c < 96)
                    result.Append('%').Append((char)('K' + c - 91));
                else if (c == '`')
                    result.Append("%W");
                else if (c < 123)
                    result.Append('+').Append((char)('A' + c - 97));
                else if (c < 128)
                    result.Append('%').Append((char)('P' + c - 123));
                else
                    throw new Exception("无效字符不能编码为Code 39 Extended: " + c);
            }
            return result.ToString();
        }
    }
}
