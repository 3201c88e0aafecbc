/*
 * Whether an edit in the data grid is cancelled or committed.
 */
namespace Galbenia.Windows.Controls
{
    internal enum DataGridEditAction
    {
        Cancel,
        Commit
    }
}
