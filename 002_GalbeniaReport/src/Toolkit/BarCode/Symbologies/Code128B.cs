using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Report.Toolkit.BarCode.Symbologies;
using System;

namespace Galbenia.Report.Toolkit.BarCode.Symbologies
{
    internal class Code128B : Code128Base
    {
        public Code128B(String Raw_Data)
            : base(Raw_Data, Code128Base.TYPES.B) { }

        protected override void BreakUpDataForEncoding()
        {
            // Subset B holds the printable characters (ASCII 32-127, lower case included);
            // any other character is not found by GetCodeItem.
            foreach (char c in Raw_Data)
            {
                _FormattedData.Add(c.ToString());
            }
        }

        protected override void InsertStartandCodeCharacters()
        {
            _FormattedData.Insert(0, "START_B");
        }

        protected override Code128Base.CodeItem GetCodeItem(string s)
        {
            return Code128Base.FindCodeItemByB(s);
        }
    }
}
