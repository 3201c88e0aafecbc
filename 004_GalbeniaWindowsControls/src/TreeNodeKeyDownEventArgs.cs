/*
 * Passes a key press on a tree node to handlers, reading Key and Handled straight from the wrapped
 * KeyEventArgs, which is kept by reference rather than copied into fields.
 */
using System.Windows.Input;

namespace Galbenia.Windows.Controls
{
    public class TreeNodeKeyDownEventArgs : TreeNodeEventArgsBase 
    {
        private KeyEventArgs e;
        internal TreeNodeKeyDownEventArgs(TreeNode node, KeyEventArgs e)
            : base(node)
        {
            this.e = e;
        }

        public Key Key
        {
            get { return e.Key; }
        }

        /// <summary>
        /// Reads and writes go to the wrapped key event.
        /// </summary>
        public bool Handled
        {
            get { return e.Handled; }
            set { e.Handled = value; }
        }
    }
}
