/*
 * Event data for rendering a tree node that lets handlers set its text color and icon, both null
 * by default.
 */
namespace Galbenia.Windows.Controls
{
    public class TreeNodeRenderingEventArgs : TreeNodeEventArgsBase
    {
        internal TreeNodeRenderingEventArgs(TreeNode node)
            : base(node)
        {
        }

        public string TextColor { get; set; }

        public string Icon { get; set; }
    }
}
