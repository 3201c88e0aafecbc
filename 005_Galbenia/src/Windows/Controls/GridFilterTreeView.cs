/*
 * A tree view for grid filters that renders GridFilterTreeNode items with panels built from the
 * current column collection, and exposes its single top node as RootNode. Other node types fall
 * back to the base rendering. Columns is a plain field-backed property that is handed to each
 * panel when the panel is created, so each panel receives whatever collection is set at that
 * moment.
 */
namespace Galbenia.Windows.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using Galbenia.Windows.Controls;
    using Galbenia.Windows.Controls.Primitives;

    /// <summary>
    /// 过滤树控件。
    /// </summary>
    public class GridFilterTreeView : TreeView
    {
        private DataGridColumnCollection columns;

        /// <summary>
        /// <see cref="Galbenia.Windows.Controls.GridFilterTreeView"/> 类的静态构造函数。
        /// <seealso cref="Galbenia.Windows.Controls.GridFilterTreeView"/>
        /// </summary>
        static GridFilterTreeView()
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        public GridFilterTreeView()
        {
        }

        /// <summary>
        /// 设置或获取列配置列表。
        /// </summary>
        public DataGridColumnCollection Columns
        {
            get { return this.columns; }
            set { this.columns = value; }
        }

        /// <summary>
        /// 创建节点渲染的面板。
        /// </summary>
        /// <param name="node">要渲染的节点。</param>
        /// <param name="e"><see cref="Galbenia.Windows.Controls.TreeNodeRenderingEventArgs"/> 类的对象，其中包含事件数据。</param>
        /// <returns>节点渲染的面板。</returns>
        protected internal override object CreateItemContent(TreeNode node, TreeNodeRenderingEventArgs e)
        {
            // Nodes that are not filter nodes, including a null node, get the base content.
            GridFilterTreeNode gridFilterNode = node as GridFilterTreeNode;
            if (gridFilterNode == null) {
                return base.CreateItemContent(node, e);
            }
            return new GridFilterTreeNodePanel(this, this.columns, gridFilterNode);
        }

        /// <summary>
        /// 获取过滤树的根节点。
        /// </summary>
        public GridFilterTreeNode RootNode
        {
            get
            {
                // Exactly one child is required. Zero children and several children both throw
                // with the no-nodes message, and a single child of another type throws the
                // unexpected-type message.
                if (base.ChildNodes.Count != 1) {
                    throw new Exception(string.Format("过滤树中没有节点。", ""));
                }
                GridFilterTreeNode node = base.ChildNodes[0] as GridFilterTreeNode;
                if (node == null) {
                    throw new Exception(string.Format("过滤树中的节点类型不是预期的。", ""));
                }
                return node;
            }
        }
    }
}
