/*
 * Exposes the row data that a page action has selected.
 */
using System.Windows;
using System.Windows.Ink;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    interface ISelectSinglePageAction
    {
        IHashObject SelectedRowData { get; }
    }
}
