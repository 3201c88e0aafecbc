/*
 * Encodes a digit string as Code 128 set C: the input is checked as numeric, padded to even
 * length, split into two-digit pairs, prefixed with START_C, and each entry is then resolved
 * through FindCodeItemByC.
 */
using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Report.Toolkit.BarCode.Symbologies;
using System;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    internal class Code128C : Code128Base
    {
        public Code128C(String Raw_Data)
            : base(Raw_Data, Code128Base.TYPES.C) { }

        protected override void BreakUpDataForEncoding()
        {
            string newdata = Raw_Data;
            try
            {
                // The parsed value is discarded; this call only throws for input that Int64 cannot
                // parse.
                Convert.ToInt64(Raw_Data);
            }
            catch
            {
                throw new Exception("非数字不能编码为C128-C.");
            }

            // An odd length gets a leading zero, e.g. 12345 becomes 012345, which yields the pairs
            // 01, 23 and 45.
            if ((Raw_Data.Length % 2) > 0)
                newdata = "0" + Raw_Data;


            for (int x = 0; x < newdata.Length; x += 2)
            {
                _FormattedData.Add(newdata.Substring(x, 2));
            }
        }

        protected override void InsertStartandCodeCharacters()
        {
            _FormattedData.Insert(0, "START_C");
        }

        protected override Code128Base.CodeItem GetCodeItem(string s)
        {
            return Code128Base.FindCodeItemByC(s);
        }
    }
}
