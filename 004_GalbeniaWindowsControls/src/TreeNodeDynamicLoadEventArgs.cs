/*
 * Event data that carries only the tree node to load.
 */
namespace Galbenia.Windows.Controls {
    public class TreeNodeDynamicLoadEventArgs : TreeNodeEventArgsBase {
        internal TreeNodeDynamicLoadEventArgs(TreeNode node)
            : base(node) {
        }
    }
}
