using System.Windows.Controls;
using System.Windows;

namespace Galbenia.Windows.Controls
{
	/// <summary>
    /// 节点展开切换时触发的事件参数
    /// </summary>
    public class AfterTreeNodeToggleExpandedEventArgs : TreeNodeEventArgsBase
    {
        /// <summary>
        /// 初始化 AfterTreeNodeToggleExpandedEventArgs 类的新实例
        /// </summary>
        /// <param name="node">触发事件的节点</param>
        public AfterTreeNodeToggleExpandedEventArgs(TreeNode node)
            : base(node)
        {

        }
    }
}
