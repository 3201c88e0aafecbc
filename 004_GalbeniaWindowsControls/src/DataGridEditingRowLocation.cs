/*
 * Where the row being edited sits: bottom, inline, or top.
 */
namespace Galbenia.Windows.Controls
{
    internal enum DataGridEditingRowLocation
    {
        Bottom,
        Inline,
        Top
    }
}
