using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Report.Toolkit.BarCode.Symbologies;
using System;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    /// <summary>
    /// Code 128 that picks its subsets as it goes, following the rules for the shortest symbol in
    /// ISO/IEC 15417 (annex on minimising symbol length).
    /// </summary>
    internal class Code128Dynmic : Code128Base
    {
        TYPES startType;

        public Code128Dynmic(String Raw_Data)
            : base(Raw_Data, Code128Base.TYPES.DYNAMIC) { }

        protected override void BreakUpDataForEncoding()
        {
            string data = Raw_Data;

            // Start with C for exactly two digits or four or more leading digits, else with A when
            // a control character comes before any lower case character, else with B.
            if ((data.Length == 2 && DigitRun(data, 0) == 2) || DigitRun(data, 0) >= 4)
                startType = TYPES.C;
            else
                startType = AorB(data, 0);

            TYPES current = startType;
            int i = 0;
            while (i < data.Length)
            {
                if (current == TYPES.C)
                {
                    if (DigitRun(data, i) >= 2)
                    {
                        _FormattedData.Add(data.Substring(i, 2));
                        i += 2;
                        continue;
                    }
                    // A non-digit, or the odd digit left at the end of a run, leaves subset C.
                    current = AorB(data, i);
                    _FormattedData.Add(current == TYPES.A ? "CODE_A" : "CODE_B");
                    continue;
                }

                // Four or more digits go to subset C; with an odd count the first digit stays in
                // the current subset.
                int run = DigitRun(data, i);
                if (run >= 4)
                {
                    if (run % 2 == 1)
                    {
                        _FormattedData.Add(data[i].ToString());
                        i++;
                    }
                    _FormattedData.Add("CODE_C");
                    current = TYPES.C;
                    continue;
                }

                char c = data[i];
                if (current == TYPES.B && c < 32)
                {
                    // A control character in B: shift for it alone when lower case comes next,
                    // else change to A.
                    if (NextIsLower(data, i + 1))
                        _FormattedData.Add("SHIFT");
                    else
                    {
                        _FormattedData.Add("CODE_A");
                        current = TYPES.A;
                    }
                }
                else if (current == TYPES.A && c >= 96)
                {
                    // Lower case in A, the other way round.
                    if (!NextIsLower(data, i + 1) && HasControlOrLower(data, i + 1))
                        _FormattedData.Add("SHIFT");
                    else
                    {
                        _FormattedData.Add("CODE_B");
                        current = TYPES.B;
                    }
                }
                _FormattedData.Add(c.ToString());
                i++;
            }
        }

        protected override void InsertStartandCodeCharacters()
        {
            _FormattedData.Insert(0, "START_" + startType);
        }

        protected override Code128Base.CodeItem GetCodeItem(string s)
        {
            // A single character has the same value in A and B where both hold it, so the subset
            // need not be tracked here; two characters are a digit pair of subset C, longer texts
            // are the start and code set names, which subset C also holds.
            if (s.Length == 1)
                return Code128Base.FindCodeItemByA(s) ?? Code128Base.FindCodeItemByB(s);
            if (s.Length == 2 && DigitRun(s, 0) == 2)
                return Code128Base.FindCodeItemByC(s);
            return Code128Base.FindCodeItemByA(s) ?? Code128Base.FindCodeItemByC(s);
        }

        private static int DigitRun(string data, int start)
        {
            int i = start;
            while (i < data.Length && data[i] >= '0' && data[i] <= '9')
                i++;
            return i - start;
        }

        private static TYPES AorB(string data, int start)
        {
            for (int i = start; i < data.Length; i++)
            {
                if (data[i] < 32) return TYPES.A;
                if (data[i] >= 96) return TYPES.B;
            }
            return TYPES.B;
        }

        /// <summary>True when the first control or lower case character from start is lower case.</summary>
        private static bool NextIsLower(string data, int start)
        {
            return AorB(data, start) == TYPES.B && HasControlOrLower(data, start);
        }

        private static bool HasControlOrLower(string data, int start)
        {
            for (int i = start; i < data.Length; i++)
                if (data[i] < 32 || data[i] >= 96) return true;
            return false;
        }
    }
}
