/*
 * Column sort states; None is the default value zero, meaning unsorted.
 */
namespace Galbenia.Windows.Controls
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}
