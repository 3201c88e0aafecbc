/*
 * Event data for a tree node whose check state changed, carrying the previous state, in which null
 * is a third state beside true and false.
 */
using System;
namespace Galbenia.Windows.Controls {
    public class TreeNodeIsCheckedChangedEventArgs : TreeNodeEventArgsBase {
        private System.Boolean? oldValue;
        internal TreeNodeIsCheckedChangedEventArgs(TreeNode node, System.Boolean? oldValue)
            : base(node) {
            this.oldValue = oldValue;
        }
        public System.Boolean? OldValue {
            get {
                return oldValue;
            }
        }
    }
}
