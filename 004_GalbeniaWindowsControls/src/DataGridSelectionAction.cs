/*
 * Selection change a data grid applies for the current item and anchor.
 */
namespace Galbenia.Windows.Controls
{
    internal enum DataGridSelectionAction
    {
        AddCurrentToSelection,        
        None,        
        RemoveCurrentFromSelection,        
        SelectCurrent,        
        SelectFromAnchorToCurrent
    }
}
