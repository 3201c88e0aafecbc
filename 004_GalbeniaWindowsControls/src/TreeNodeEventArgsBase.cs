/*
 * Common base for tree node event data that holds the node; the internal constructor keeps
 * creation inside this assembly.
 */
using System;
namespace Galbenia.Windows.Controls {
    public abstract class TreeNodeEventArgsBase : EventArgs {
        private TreeNode node;
        internal TreeNodeEventArgsBase(TreeNode node) {
            this.node = node;
        }
        public TreeNode Node {
            get {
                return node;
            }
        }
    }
}
