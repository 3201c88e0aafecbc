/*
 * Event data for starting a drag on a tree node; Cancel starts as true and stays true unless a
 * handler sets it to false.
 */
namespace Galbenia.Windows.Controls
{
    public class TreeNodeBeginDragEventArgs : TreeNodeEventArgsBase
    {
        private bool cancel = true;
        internal TreeNodeBeginDragEventArgs(TreeNode node)
            : base(node)
        {
        }

        public bool Cancel 
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
