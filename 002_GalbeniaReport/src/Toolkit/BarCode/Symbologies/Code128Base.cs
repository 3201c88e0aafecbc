/*
 * Turns Raw_Data into a Code 128 pattern string in which '1' is a bar module and '0' a space
 * module. Each read of EncodedValue runs Encode_Code128. That method clears the shared
 * _FormattedData list, has the subclass fill it, then has the subclass put the start symbol in
 * front. It then resolves each text through the subclass's GetCodeItem, which uses the
 * FindCodeItemBy lookups over the one static table, while it sums the weighted check value. The
 * break-up must run before the start is inserted, so that the start symbol lands at index 0 and
 * gets weight 1.
 */
using Galbenia.Report.Toolkit.BarCode;
using System;
using System.Collections.Generic;
using System.Text;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Code 128 (ISO/IEC 15417). A subclass breaks Raw_Data into symbol texts in _FormattedData
    /// (one character for subsets A/B, a digit pair for subset C, or a name such as "START_C" or
    /// "CODE_B"), puts the start symbol in front, and looks each text up in the table; this class
    /// adds the mod 103 check symbol and the stop pattern.
    /// </summary>
    internal abstract class Code128Base : BarCodeBase, IBarCode
    {
        /// <summary>
        /// The chosen type appears only in the exception text of Encode_Code128; the subclass's own
        /// hooks decide which subset is used.
        /// </summary>
        public enum TYPES { DYNAMIC, A, B, C };

        /// <summary>
        /// One symbol of the Code 128 table: its value, its meaning in subsets A, B and C, and its
        /// bar/space widths in modules (bar first).
        /// </summary>
        public class CodeItem
        {
            public readonly int Value;
            public readonly string A;
            public readonly string B;
            public readonly string C;
            /// <summary>
            /// Six digit widths per symbol; for example "212222" adds up to 11 modules.
            /// </summary>
            public readonly string Widths;

            public CodeItem(int value, string a, string b, string c, string widths)
            {
                Value = value;
                A = a;
                B = b;
                C = c;
                Widths = widths;
            }
        }

        /// <summary>
        /// Each entry's array index equals its Value (0 to 105), so Encode_Code128 can pick the
        /// check symbol with CodeItems[checkSum % 103]; reordering entries would change every check
        /// symbol. Values 64-95 mean control characters in A but lower case and punctuation in B,
        /// and 100 and 101 swap meanings between A and B (FNC4, CODE_A, CODE_B).
        /// </summary>
        static readonly CodeItem[] CodeItems = new CodeItem[]
        {
            new CodeItem(0, " ", " ", "00", "212222"),
            new CodeItem(1, "!", "!", "01", "222122"),
            new CodeItem(2, "\"", "\"", "02", "222221"),
            new CodeItem(3, "#", "#", "03", "121223"),
            new CodeItem(4, "$", "$", "04", "121322"),
            new CodeItem(5, "%", "%", "05", "131222"),
            new CodeItem(6, "&", "&", "06", "122213"),
            new CodeItem(7, "'", "'", "07", "122312"),
            new CodeItem(8, "(", "(", "08", "132212"),
            new CodeItem(9, ")", ")", "09", "221213"),
            new CodeItem(10, "*", "*", "10", "221312"),
            new CodeItem(11, "+", "+", "11", "231212"),
            new CodeItem(12, ",", ",", "12", "112232"),
            new CodeItem(13, "-", "-", "13", "122132"),
            new CodeItem(14, ".", ".", "14", "122231"),
            new CodeItem(15, "/", "/", "15", "113222"),
            new CodeItem(16, "0", "0", "16", "123122"),
            new CodeItem(17, "1", "1", "17", "123221"),
            new CodeItem(18, "2", "2", "18", "223211"),
            new CodeItem(19, "3", "3", "19", "221132"),
            new CodeItem(20, "4", "4", "20", "221231"),
            new CodeItem(21, "5", "5", "21", "213212"),
            new CodeItem(22, "6", "6", "22", "223112"),
            new CodeItem(23, "7", "7", "23", "312131"),
            new CodeItem(24, "8", "8", "24", "311222"),
            new CodeItem(25, "9", "9", "25", "321122"),
            new CodeItem(26, ":", ":", "26", "321221"),
            new CodeItem(27, ";", ";", "27", "312212"),
            new CodeItem(28, "<", "<", "28", "322112"),
            new CodeItem(29, "=", "=", "29", "322211"),
            new CodeItem(30, ">", ">", "30", "212123"),
            new CodeItem(31, "?", "?", "31", "212321"),
            new CodeItem(32, "@", "@", "32", "232121"),
            new CodeItem(33, "A", "A", "33", "111323"),
            new CodeItem(34, "B", "B", "34", "131123"),
            new CodeItem(35, "C", "C", "35", "131321"),
            new CodeItem(36, "D", "D", "36", "112313"),
            new CodeItem(37, "E", "E", "37", "132113"),
            new CodeItem(38, "F", "F", "38", "132311"),
            new CodeItem(39, "G", "G", "39", "211313"),
            new CodeItem(40, "H", "H", "40", "231113"),
            new CodeItem(41, "I", "I", "41", "231311"),
            new CodeItem(42, "J", "J", "42", "112133"),
            new CodeItem(43, "K", "K", "43", "112331"),
            new CodeItem(44, "L", "L", "44", "132131"),
            new CodeItem(45, "M", "M", "45", "113123"),
            new CodeItem(46, "N", "N", "46", "113321"),
            new CodeItem(47, "O", "O", "47", "133121"),
            new CodeItem(48, "P", "P", "48", "313121"),
            new CodeItem(49, "Q", "Q", "49", "211331"),
            new CodeItem(50, "R", "R", "50", "231131"),
            new CodeItem(51, "S", "S", "51", "213113"),
            new CodeItem(52, "T", "T", "52", "213311"),
            new CodeItem(53, "U", "U", "53", "213131"),
            new CodeItem(54, "V", "V", "54", "311123"),
            new CodeItem(55, "W", "W", "55", "311321"),
            new CodeItem(56, "X", "X", "56", "331121"),
            new CodeItem(57, "Y", "Y", "57", "312113"),
            new CodeItem(58, "Z", "Z", "58", "312311"),
            new CodeItem(59, "[", "[", "59", "332111"),
            new CodeItem(60, "\\", "\\", "60", "314111"),
            new CodeItem(61, "]", "]", "61", "221411"),
            new CodeItem(62, "^", "^", "62", "431111"),
            new CodeItem(63, "_", "_", "63", "111224"),
            new CodeItem(64, "\x00", "`", "64", "111422"),
            new CodeItem(65, "\x01", "a", "65", "121124"),
            new CodeItem(66, "\x02", "b", "66", "121421"),
            new CodeItem(67, "\x03", "c", "67", "141122"),
            new CodeItem(68, "\x04", "d", "68", "141221"),
            new CodeItem(69, "\x05", "e", "69", "112214"),
            new CodeItem(70, "\x06", "f", "70", "112412"),
            new CodeItem(71, "\x07", "g", "71", "122114"),
            new CodeItem(72, "\x08", "h", "72", "122411"),
            new CodeItem(73, "\x09", "i", "73", "142112"),
            new CodeItem(74, "\x0A", "j", "74", "142211"),
            new CodeItem(75, "\x0B", "k", "75", "241211"),
            new CodeItem(76, "\x0C", "l", "76", "221114"),
            new CodeItem(77, "\x0D", "m", "77", "413111"),
            new CodeItem(78, "\x0E", "n", "78", "241112"),
            new CodeItem(79, "\x0F", "o", "79", "134111"),
            new CodeItem(80, "\x10", "p", "80", "111242"),
            new CodeItem(81, "\x11", "q", "81", "121142"),
            new CodeItem(82, "\x12", "r", "82", "121241"),
            new CodeItem(83, "\x13", "s", "83", "114212"),
            new CodeItem(84, "\x14", "t", "84", "124112"),
            new CodeItem(85, "\x15", "u", "85", "124211"),
            new CodeItem(86, "\x16", "v", "86", "411212"),
            new CodeItem(87, "\x17", "w", "87", "421112"),
            new CodeItem(88, "\x18", "x", "88", "421211"),
            new CodeItem(89, "\x19", "y", "89", "212141"),
            new CodeItem(90, "\x1A", "z", "90", "214121"),
            new CodeItem(91, "\x1B", "{", "91", "412121"),
            new CodeItem(92, "\x1C", "|", "92", "111143"),
            new CodeItem(93, "\x1D", "}", "93", "111341"),
            new CodeItem(94, "\x1E", "~", "94", "131141"),
            new CodeItem(95, "\x1F", "\x7F", "95", "114113"),
            new CodeItem(96, "FNC3", "FNC3", "96", "114311"),
            new CodeItem(97, "FNC2", "FNC2", "97", "411113"),
            new CodeItem(98, "SHIFT", "SHIFT", "98", "411311"),
            new CodeItem(99, "CODE_C", "CODE_C", "99", "113141"),
            new CodeItem(100, "CODE_B", "FNC4", "CODE_B", "114131"),
            new CodeItem(101, "FNC4", "CODE_A", "CODE_A", "311141"),
            new CodeItem(102, "FNC1", "FNC1", "FNC1", "411131"),
            new CodeItem(103, "START_A", "START_A", "START_A", "211412"),
            new CodeItem(104, "START_B", "START_B", "START_B", "211214"),
            new CodeItem(105, "START_C", "START_C", "START_C", "211232"),
        };

        /// <summary>The stop pattern, which ends with a final two-module bar.</summary>
        const string STOP = "2331112";

        /// <summary>
        /// Instance state shared by Encode_Code128 and the subclass hooks: the subclasses add to it
        /// and Encode_Code128 reads it back in order, start symbol first.
        /// </summary>
        protected List<string> _FormattedData = new List<string>();
        protected TYPES type;

        /// <summary>
        /// Raw_Data is stored as given; nothing is checked until EncodedValue is read.
        /// </summary>
        protected Code128Base(String Raw_Data, TYPES type)
        {
            this.Raw_Data = Raw_Data;
            this.type = type;
        }

        /// <summary>Fills _FormattedData with the symbol texts of the data.</summary>
        protected abstract void BreakUpDataForEncoding();

        /// <summary>Puts the start symbol (and any code set change the data needs) in _FormattedData.</summary>
        protected abstract void InsertStartandCodeCharacters();

        /// <summary>The table entry for one text of _FormattedData, null if the subset has none.</summary>
        protected abstract CodeItem GetCodeItem(string s);

        public string EncodedValue
        {
            // Nothing is cached, so each read redoes the break-up and the lookups.
            get { return Encode_Code128(); }
        }

        /// <summary>
        /// Linear scan with ordinal string equality that returns the first match; null tells the
        /// caller this subset has no such text, which Encode_Code128 turns into an exception.
        /// </summary>
        public static CodeItem FindCodeItemByA(string s)
        {
            foreach (CodeItem item in CodeItems)
                if (item.A == s) return item;
            return null;
        }

        /// <summary>
        /// Same scan over the B texts; "FNC4" resolves to value 100 here, but to 101 through
        /// FindCodeItemByA.
        /// </summary>
        public static CodeItem FindCodeItemByB(string s)
        {
            foreach (CodeItem item in CodeItems)
                if (item.B == s) return item;
            return null;
        }

        /// <summary>
        /// Subset C texts are two-digit pairs "00" to "99" for values 0-99 plus names above 99, so
        /// a single digit such as "7" returns null.
        /// </summary>
        public static CodeItem FindCodeItemByC(string s)
        {
            foreach (CodeItem item in CodeItems)
                if (item.C == s) return item;
            return null;
        }

        private string Encode_Code128()
        {
            // Without this clear, a second read of EncodedValue would append the data again after
            // the first run's symbols.
            _FormattedData.Clear();
            BreakUpDataForEncoding();
            // Runs after the break-up so the start symbol sits at index 0 of _FormattedData.
            InsertStartandCodeCharacters();

            StringBuilder result = new StringBuilder();
            int checkSum = 0;
            // The count includes the start symbol, and the index i doubles as the weight of each
            // data symbol.
            for (int i = 0; i < _FormattedData.Count; i++)
            {
                CodeItem item = GetCodeItem(_FormattedData[i]);
                // For example, a lower case letter looked up through subset A gives null and stops
                // the whole encoding.
                if (item == null)
                    throw new Exception("无效字符不能编码为C128-" + type + ": " + _FormattedData[i]);

                // The start symbol weighs 1 and the n-th symbol after it weighs n.
                checkSum += item.Value * (i == 0 ? 1 : i);
                result.Append(WidthsToModules(item.Widths));
            }

            // The check symbol is chosen by table index, and it is not added to the sum.
            result.Append(WidthsToModules(CodeItems[checkSum % 103].Widths));
            // STOP has seven widths, an odd count, so WidthsToModules starts and ends it with a
            // bar: "2331112" becomes "1100011101011", 13 modules.
            result.Append(WidthsToModules(STOP));
            return result.ToString();
        }

        /// <summary>"2112..." becomes "110100...": widths alternate bar ('1') and space ('0').</summary>
        private static string WidthsToModules(string widths)
        {
            StringBuilder modules = new StringBuilder();
            // Subtracting '0' turns each width digit into a repeat count; an even index is a bar
            // and an odd index is a space, whatever the length of the widths string.
            for (int i = 0; i < widths.Length; i++)
                modules.Append(i % 2 == 0 ? '1' : '0', widths[i] - '0');
            return modules.ToString();
        }
    }
}
