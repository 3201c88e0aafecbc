/*
 * Data grid selection: many items (Extended) or exactly one (Single).
 */
namespace Galbenia.Windows.Controls
{
    internal enum DataGridSelectionMode
    {
        Extended,        
        Single
    }
}
