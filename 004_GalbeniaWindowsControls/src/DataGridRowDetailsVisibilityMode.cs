/*
 * When a row's details panel shows: on selection, always, or never.
 */
namespace Galbenia.Windows.Controls
{
    internal enum DataGridRowDetailsVisibilityMode
    {
        VisibleWhenSelected,        
        Visible,        
        Collapsed
    }
}
