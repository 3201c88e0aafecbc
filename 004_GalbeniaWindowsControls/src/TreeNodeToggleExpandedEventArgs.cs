/*
 * Event data that carries only the tree node whose expansion is toggled.
 */
namespace Galbenia.Windows.Controls
{
    public class TreeNodeToggleExpandedEventArgs : TreeNodeEventArgsBase
    {
        internal TreeNodeToggleExpandedEventArgs(TreeNode node) : base(node)
        {
        }
    }
}
