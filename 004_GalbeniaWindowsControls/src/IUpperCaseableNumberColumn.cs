/*
 * Column contract for a number column's upper-case display kind.
 */
using Galbenia.Common;

namespace Galbenia.Windows.Controls
{
    internal interface IUpperCaseableNumberColumn
    {
        NumberUpperCaseKind UpperCaseKind { set; get; }
    }
}
