/*
 * Extends the WPF TreeView so that each generated container is this library's TreeViewItem, and
 * adds events for a pending selection change, an item click and an item double click. The items
 * call the internal Raise methods from their own mouse handlers. The SelectedItem setter raises
 * the before-change event itself, so listeners see the old and new selection before IsSelected
 * moves. Owner is assigned from outside, and the items read it to reach the enclosing TreeView.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// TreeView 控件模板中的树（模板部件 "InnerControl"）：项目是 TreeViewItem，
    /// 节点的键盘、展开、勾选、拖放和右键操作经 Owner 转为 TreeView 的事件。
    /// </summary>
    public class InnerTreeView : System.Windows.Controls.TreeView
    {
        /// <summary>
        /// 选中项改变之前发生
        /// </summary>
        public event EventHandler<SelectedItemBeforeChangeEventArgs> BeforeSelectedItemChanged;

        /// <summary>
        /// 单击项目时发生
        /// </summary>
        public event EventHandler ItemClick;

        /// <summary>
        /// 双击项目时发生
        /// </summary>
        public event EventHandler ItemDoubleClick;

        public InnerTreeView()
        {
            // Makes WPF look up an implicit style keyed by this type rather than the base TreeView
            // style.
            this.DefaultStyleKey = typeof(InnerTreeView);
        }

        /// <summary>
        /// 所属的 TreeView
        /// </summary>
        internal TreeView Owner { get; set; }

        /// <summary>
        /// 项目是否显示勾选框
        /// </summary>
        public bool ShowCheckBoxes { get; set; }

        /// <summary>
        /// 选中的项目；设置时选中该项目，null 取消选中
        /// </summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set
            {
                object current = base.SelectedItem;
                // Assigning the item that is already selected does nothing, so no before-change
                // event fires.
                if (current == value)
                    return;
                RaiseBeforeSelectedItemChanged(value);
                // Selection moves by setting IsSelected on the container. Any value that is not a
                // TreeViewItem, null included, only clears the current item, so a plain data
                // object cannot be selected this way.
                TreeViewItem item = value as TreeViewItem;
                if (item != null)
                {
                    item.IsSelected = true;
                }
                else
                {
                    TreeViewItem currentItem = current as TreeViewItem;
                    if (currentItem != null)
                    {
                        currentItem.IsSelected = false;
                    }
                }
            }
        }

        internal void RaiseBeforeSelectedItemChanged(object newValue)
        {
            EventHandler<SelectedItemBeforeChangeEventArgs> handler = BeforeSelectedItemChanged;
            if (handler != null)
            {
                // Handlers run before IsSelected changes, so base.SelectedItem still gives the old
                // selection here.
                handler(this, new SelectedItemBeforeChangeEventArgs(base.SelectedItem, newValue));
            }
        }

        internal void RaiseItemClick(TreeViewItem item)
        {
            EventHandler handler = ItemClick;
            if (handler != null)
            {
                // The sender is the clicked item, not the tree, so handlers get the node from
                // sender.
                handler(item, EventArgs.Empty);
            }
        }

        internal void RaiseItemDoubleClick(TreeViewItem item)
        {
            EventHandler handler = ItemDoubleClick;
            if (handler != null)
            {
                handler(item, EventArgs.Empty);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Generated containers are always this library's TreeViewItem, whose key and mouse
            // handlers expect to find this tree above them.
            return new TreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeViewItem;
        }
    }
}
