using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Report.Toolkit.BarCode.Symbologies;
using System;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    internal class Code128A : Code128Base
    {
        public Code128A(String Raw_Data)
            : base(Raw_Data, Code128Base.TYPES.A) { }

        protected override void BreakUpDataForEncoding()
        {
            // Subset A holds upper case, digits, punctuation and the control characters
            // (ASCII 0-95); any other character is not found by GetCodeItem.
            foreach (char c in Raw_Data)
            {
                _FormattedData.Add(c.ToString());
            }
        }

        protected override void InsertStartandCodeCharacters()
        {
            _FormattedData.Insert(0, "START_A");
        }

        protected override Code128Base.CodeItem GetCodeItem(string s)
        {
            return Code128Base.FindCodeItemByA(s);
        }
    }
}
