/*
 * Event data for dropping a dragged node onto a target node, which lets handlers choose the drop
 * action and whether to cancel.
 */
using System;
namespace Galbenia.Windows.Controls {
    public class TreeNodeDropEventArgs : TreeNodeEventArgsBase {
        private TreeNode targetNode;
        /// <summary>
        /// Starts as true and stays true unless a handler sets it to false.
        /// </summary>
        private bool cancel = true;
        /// <summary>
        /// InsertBefore unless a handler picks another action.
        /// </summary>
        private TreeNodeDropAction action = TreeNodeDropAction.InsertBefore;
        internal TreeNodeDropEventArgs(TreeNode node, TreeNode targetNode)
            : base(node) {
            this.targetNode = targetNode;
        }
        public TreeNode TargetNode {
            get {
                return targetNode;
            }
        }
        public Boolean Cancel {
            get {
                return cancel;
            }
            set {
                cancel = value;
            }
        }
        public TreeNodeDropAction Action {
            get {
                return action;
            }
            set {
                action = value;
            }
        }
    }
}
