/*
 * Column summary options: no summary, or a Sum of the column.
 */
namespace Galbenia.Windows.Controls
{
    public enum ColumnSummaryKind
    {
        None,
        Sum
    }
}
