/*
 * Granularity of a data grid edit: a single cell or row.
 */
namespace Galbenia.Windows.Controls
{
    internal enum DataGridEditingUnit
    {
        Cell,
        Row
    }
}
