/*
 * Where a dropped tree node goes: before the target, or as its child.
 */
namespace Galbenia.Windows.Controls
{
    public enum TreeNodeDropAction
    {
        InsertBefore,
        AppendChild
    }
}
