/*
 * A tree control that keeps a model of TreeNode objects and mirrors it as TreeViewItem elements
 * under one root item inside a templated inner tree view. Initialize takes the inner control from
 * the template, creates the root, builds items from DataSource or from ChildNodes, and subscribes
 * to the inner tree's selection and click events, which it re-raises as its own events. Each
 * item's Tag holds its node and each node's Item holds its item, so drop, insert, append and
 * remove edit both lists in the same order. Check state is read from and written to the
 * IHashObject in each node's Data, under the key named by IsCheckedField.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Linq;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using TreeViewItem = Galbenia.Windows.Controls.Primitives.TreeViewItem;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Children declared in markup are added to ChildNodes and are built into items in Initialize
    /// when no data source replaces them.
    /// </summary>
    [ContentProperty("ChildNodes")]
    [TemplatePart(Name = "InnerControl", Type = typeof(InnerTreeView))]
    public class TreeView : Control, Galbenia.Windows.Controls.IPopupMenuMouseRightButtonDownHandler
    {
        /// <summary>
        /// Key read from a node's IHashObject data to set the item's HasItems flag, which defaults
        /// to false when the key is missing.
        /// </summary>
        const string STR_HasChild = "hasChild";

        /// <summary>
        /// Null until Initialize runs, so members that touch the inner tree check it first.
        /// </summary>
        InnerTreeView treeView;
        /// <summary>
        /// The only top-level item: items for top-level nodes are its children. Its Tag is never
        /// set, so their ParentNode ends up null.
        /// </summary>
        TreeViewItem rootItem;
        /// <summary>
        /// Only an IHashObject or a TreeNodeCollection has an effect in BuildTree; any other value
        /// leaves ChildNodes as it is.
        /// </summary>
        object dataSource;
        /// <summary>
        /// Top-level model nodes. BuildTree replaces this instance with the data source when that
        /// is a TreeNodeCollection.
        /// </summary>
        TreeNodeCollection childNodes = new TreeNodeCollection();

        #region 事件

        /// <summary>
        /// 选中节点信息改变前引发事件
        /// </summary>
        public event EventHandler<SelectionBeforeChangeEventArgs> BeforeSelectionChange;

        /// <summary>
        /// 选中节点信息改变
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// 单击节点前引发事件
        /// </summary>
        public event EventHandler TreeNodeClick;

        /// <summary>
        /// 按键按下前发生事件
        /// </summary>
        public event EventHandler<TreeNodeKeyDownEventArgs> TreeNodeKeyDown;

        /// <summary>
        /// 展开子节点或折叠子节点时发生事件
        /// </summary>
        public event EventHandler<TreeNodeToggleExpandedEventArgs> TreeNodeToggleExpanded;

        /// <summary>
        /// 双击节点前发生事件
        /// </summary>
        public event EventHandler TreeNodeDoubleClick;

        /// <summary>
        /// 动态加载节点时发生事件
        /// </summary>
        public event EventHandler<TreeNodeDynamicLoadEventArgs> TreeNodeDynamicLoad;

        /// <summary>
        /// Raised after a node's new check state has been written back to its data.
        /// </summary>
        public event EventHandler<TreeNodeIsCheckedChangedEventArgs> TreeNodeIsCheckedChanged;

        /// <summary>
        /// 节点进行渲染时发生。
        /// </summary>
        public event EventHandler<TreeNodeRenderingEventArgs> TreeNodeRendering;

        /// <summary>
        /// 开始拖拽节点时发生。
        /// </summary>
        public event EventHandler<TreeNodeBeginDragEventArgs> TreeNodeBeginDrag;

        /// <summary>
        /// 放置节点时发生。
        /// </summary>
        public event EventHandler<TreeNodeDropEventArgs> TreeNodeDrop;

        #endregion

        public TreeView()
            : base()
        {
            //初始化默认值
            HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            IsTabOnEnter = false;
            // Makes the control look up the default style keyed by this type, which supplies the
            // InnerControl part.
            DefaultStyleKey = typeof(TreeView);
        }

        protected override void Initialize()
        {
            // base.Initialize runs first because it sets innerControl. The cast result is used
            // without a check, so the part must be an InnerTreeView.
            base.Initialize();

            this.treeView = this.innerControl as InnerTreeView;
            treeView.Owner = this;
            // Copied once here. Setting ShowCheckBoxes after Initialize does not reach the inner
            // tree.
            treeView.ShowCheckBoxes = this.ShowCheckBoxes;

            // ShowRootNode is read only here, so it must be set before Initialize to have an
            // effect.
            rootItem = new TreeViewItem
            {
                Header = "根",
                IsExpanded = true,
                IsInternalRoot = !ShowRootNode,
            };

            // Items are built under the root before the root is added to the inner tree.
            BuildTree();

            this.treeView.Items.Add(rootItem);

            this.treeView.BeforeSelectedItemChanged += DoBeforeSelectedItemChanged;
            this.treeView.SelectedItemChanged += DoSelectionChanged;
            this.treeView.ItemClick += DoTreeNodeClick;
            this.treeView.ItemDoubleClick += DoTreeNodeDoubleClick;
            SizeChanged += HandleSizeChanged;
        }

        /// <summary>
        /// Converts the inner tree's before-change arguments into the public type. The sender
        /// passed on is the inner tree, not this control.
        /// </summary>
        void DoBeforeSelectedItemChanged(object sender, SelectedItemBeforeChangeEventArgs e)
        {
            var handler = BeforeSelectionChange;
            if (handler != null)
            {
                handler(sender,
                    new SelectionBeforeChangeEventArgs(e.CurrentValue, e.NewValue));
            }
        }

        protected override void Dispose()
        {
            // Removes the size handler that Initialize attached.
            SizeChanged -= HandleSizeChanged;

            base.Dispose();
        }

        /// <summary>
        /// Copies the outer size to the inner control only for a dimension set explicitly. Example:
        /// Width 300 and inner Width NaN gives NaN != 300, so the inner Width becomes 300. A NaN
        /// outer Height leaves the inner height alone.
        /// </summary>
        void HandleSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (this.innerControl == null) return;

            //如果只设置控件宽度，而不设置内部控件的宽度，则同步设置内部控件的宽度
            if (!double.IsNaN(Width) && innerControl.Width != ActualWidth)
            {
                this.innerControl.Width = ActualWidth;
            }
            //如果只设置控件高度，而不设置内部控件的高度，则同步设置内部控件的高度
            if (!double.IsNaN(Height) && innerControl.Height != ActualHeight)
            {
                this.innerControl.Height = ActualHeight;
            }
        }

        /// <summary>
        /// An IHashObject source has its "ChildNodes" list converted into nodes appended to
        /// ChildNodes. A TreeNodeCollection source becomes ChildNodes itself. Either way, items are
        /// then built from ChildNodes, and a null source builds whatever ChildNodes already holds.
        /// </summary>
        void BuildTree()
        {
            var hashObject = dataSource as IHashObject;
            if (hashObject != null)
            {
                BuildTreeNode(null, hashObject.GetValue<IList>("ChildNodes"));
            }
            var nodes = dataSource as TreeNodeCollection;
            if (nodes != null)
            {
                childNodes = nodes;
            }
            BuildTree(rootItem, childNodes);

            //如果没有设置高度，则根据子节点的数量隐藏节点树显示
            if (double.IsNaN(Height))
            {
                // With no explicit height, an empty tree is hidden. An explicit height keeps the
                // control visible even when empty.
                IsVisible = rootItem.Items.Count > 0;
            }
        }

        /// <summary>
        /// Recursive and depth-first. Each list element is cast to IHashObject in the foreach, so
        /// any other element type throws InvalidCastException. Children are built before a node
        /// joins its parent, so each node is complete when it is added.
        /// </summary>
        void BuildTreeNode(TreeNode parentNode, IList childNodes)
        {
            if (childNodes == null) return;
            foreach (IHashObject childItem in childNodes)
            {
                TreeNode childNode = new TreeNode();
                childNode.Text = childItem.GetValue<string>("Text");
                childNode.Data = childItem.GetValue<object>("Data");

                BuildTreeNode(childNode, childItem.GetValue<IList>("ChildNodes"));

                if (parentNode == null)
                {
                    // A null parentNode means a top-level node, added to the public collection
                    // without a ParentNode. BuildItem later sets ParentNode from the parent item's
                    // Tag.
                    ChildNodes.Add(childNode);
                }
                else
                {
                    parentNode.ChildNodes.Add(childNode);
                    childNode.ParentNode = parentNode;
                }
            }
        }

        /// <summary>
        /// Adds one item per node in collection order, so item indexes match node indexes. Drop and
        /// InsertBefore depend on this.
        /// </summary>
        internal void BuildTree(TreeViewItem parentItem, TreeNodeCollection childNodes)
        {
            foreach (var node in childNodes)
            {
                var item = BuildItem(parentItem, node);

                parentItem.Items.Add(item);
            }
        }

        /// <summary>
        /// Builds one item and its whole subtree. The check state is worked out from the node data
        /// before any child item exists, and the two links between node and item are set before the
        /// recursion.
        /// </summary>
        TreeViewItem BuildItem(TreeViewItem parentItem, TreeNode node)
        {
            TreeViewItem item = new TreeViewItem();
            InitNodeContent(node, item);
            item.SetIsChecked(GetIsChecked(node));
            item.IsExpanded = node.IsExpanded;
            item.NeedDynamicLoad = node.NeedDynamicLoad;
            item.Tag = node;

            if (node.Data is IHashObject)
            {
                item.HasItems = ((IHashObject)node.Data).GetValue<bool>(STR_HasChild, false);
            }
            node.Item = item;
            // The parent item's Tag is the parent node, or null for the root item, which keeps
            // ParentNode consistent with the item tree.
            node.ParentNode = (TreeNode)parentItem.Tag;

            BuildTree(item, node.ChildNodes);
            return item;
        }

        /// <summary>
        /// Raises TreeNodeRendering once for each item built, so handlers can set a text color and
        /// an icon. A non-empty icon from the handler overrides node.Icon.
        /// </summary>
        internal void InitNodeContent(TreeNode node, TreeViewItem item)
        {
            TreeNodeRenderingEventArgs e = new TreeNodeRenderingEventArgs(node);

            var handler = TreeNodeRendering;
            if (handler != null)
            {
                handler(this, e);
            }

            item.Header = CreateItemContent(node, e);
            item.Icon = string.IsNullOrEmpty(e.Icon) ? node.Icon : e.Icon;
        }

        /// <summary>
        /// 创建节点内容，如实现复杂节点，请重载形成控件
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        protected internal virtual object CreateItemContent(TreeNode node, TreeNodeRenderingEventArgs e)
        {
            // Returns a plain string unless the rendering handler supplied a text color.
            return BuildHeader(node.Text, e.TextColor);
        }

        static object BuildHeader(string text, string textColor)
        {
            // An empty color keeps the header as plain text. Otherwise the color string is turned
            // into a brush on a TextBlock.
            if (string.IsNullOrEmpty(textColor)) return text;
            else return new TextBlock
            {
                Foreground = Galbenia.Windows.Common.ColorUtils.CreateSolidColorBrush(textColor),
                Text = text,
            };
        }

        /// <summary>
        /// With nothing selected, selects the first focusable item found from the root before
        /// focusing it. If none is found, focus stays at the base behavior.
        /// </summary>
        protected internal override void DoFocus()
        {
            base.DoFocus();

            //定位焦点
            TreeViewItem item = SelectedItem;
            if (item == null && rootItem != null)
            {
                item = rootItem.FindNextFocusableItem(true);
                if (item != null)
                {
                    treeView.SelectedItem = item;
                }
            }
            if (item != null)
            {
                item.Focus();
            }
        }

        #region 属性

        public bool CanCollapseOnSubtractPress { get; set; }

        public TreeNodeCollection ChildNodes
        {
            get { return childNodes; }
        }

        /// <summary>
        /// Null before Initialize or when the inner selection is not a TreeViewItem.
        /// </summary>
        TreeViewItem SelectedItem
        {
            get
            {
                if (this.treeView != null)
                {
                    return treeView.SelectedItem as TreeViewItem;
                }
                else return null;
            }
        }

        /// <summary>
        /// 获取选中的节点
        /// </summary>
        public TreeNode SelectedNode
        {
            get
            {
                var item = SelectedItem;
                if (item != null)
                {
                    // Tag always holds the node that BuildItem linked to the item.
                    return (TreeNode)item.Tag;
                }
                else return null;
            }
            set
            {
                // Null clears the selection flag on the item as well as the inner tree's
                // selection. Before Initialize it does nothing.
                if (value == null)
                {
                    if (this.treeView != null)
                    {
                        TreeViewItem item = SelectedItem;
                        if (item != null)
                        {
                            item.IsSelected = false;
                        }
                        treeView.SelectedItem = null;
                    }
                }
                else
                {
                    if (value.Item == null && this.treeView == null)
                    {
                        throw new InvalidOperationException();
                    }

                    // With the inner tree present, a node that has no item yet sets the selection
                    // to null.
                    var treeViewItem = value.Item;
                    treeView.SelectedItem = treeViewItem;
                    if (treeViewItem != null)
                    {
                        treeViewItem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// 数据源设置为IHashObject时，则识别IHashObject.ChildNodes 作为TreeNodeCollection加载
        /// 数据源为TreeNodeCollection时，则直接加载
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            // Before Initialize the value is only stored and Initialize builds from it. After
            // Initialize the items, the root check state and ChildNodes are cleared before the
            // rebuild, so an IHashObject source replaces the nodes instead of appending to them.
            set
            {
                dataSource = value;
                if (this.treeView != null)
                {
                    rootItem.Items.Clear();
                    rootItem.SetIsChecked(false);
                    childNodes.Clear();
                    BuildTree();
                }
            }
        }

        public void UpdateChildNodes(TreeNodeCollection newChildNodes)
        {
            // Rebuilds the whole tree through the DataSource setter.
            DataSource = newChildNodes;
        }

        public bool ShowCheckBoxes { get; set; }
        internal bool ShowRootNode { get; set; }
        #endregion

        /// <summary>
        /// Re-raised with this control as sender and the inner tree's arguments.
        /// </summary>
        void DoSelectionChanged(object sender, EventArgs e)
        {
            var handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void RaiseTreeNodeKeyDown(TreeViewItem item, KeyEventArgs e)
        {
            var handler = this.TreeNodeKeyDown;
            if (handler != null)
            {
                // The node comes from the item's Tag and is wrapped together with the original key
                // arguments.
                var newEventArge = new TreeNodeKeyDownEventArgs((TreeNode)item.Tag, e);
                handler(this, newEventArge);
            }
        }

        internal void RaiseTreeNodeToggleExpanded(TreeViewItem item)
        {
            var handler = this.TreeNodeToggleExpanded;
            if (handler != null)
            {
                var newEventArgs = new TreeNodeToggleExpandedEventArgs((TreeNode)item.Tag);
                handler(this, newEventArgs);
            }
        }

        void DoTreeNodeClick(object sender, EventArgs e)
        {
            var handler = this.TreeNodeClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        void DoTreeNodeDoubleClick(object sender, EventArgs e)
        {
            var handler = this.TreeNodeDoubleClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void RaiseTreeNodeDynamicLoad(TreeNode node)
        {
            // A node that is already loading raises nothing, so repeated expands do not request
            // the same children twice.
            if (node.IsDynamicLoading) return;

            var handler = this.TreeNodeDynamicLoad;
            if (handler != null)
            {
                handler(this, new TreeNodeDynamicLoadEventArgs(node));
            }
        }

        /// <summary>
        /// Returns true to block the drag. Handlers allow it by leaving Cancel false.
        /// </summary>
        internal bool RaiseTreeNodeBeginDrag(TreeNode node)
        {
            var handler = this.TreeNodeBeginDrag;
            if (handler != null)
            {
                var e = new TreeNodeBeginDragEventArgs(node);
                handler(this, e);
                return e.Cancel;
            }
            else return true;   //如果事件为空，则不允许拖拽节点
        }

        /// <summary>
        /// Dragging is offered only while a TreeNodeBeginDrag handler is attached.
        /// </summary>
        internal bool AllowTreeNodeDrag(TreeNode node)
        {
            if (this.TreeNodeBeginDrag != null)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Cancel starts as true, so without a handler, or when a handler keeps Cancel, nothing
        /// moves. InsertBefore puts the node before the target among the target's siblings. Any
        /// other action appends it as the last child of the target.
        /// </summary>
        internal void RaiseTreeNodeDrop(TreeNode node, TreeNode targetNode)
        {
            bool cancel = true;
            bool insertBefore = true;

            var handler = this.TreeNodeDrop;
            if (handler != null)
            {
                var e = new TreeNodeDropEventArgs(node, targetNode);
                handler(this, e);

                cancel = e.Cancel;
                insertBefore = e.Action == TreeNodeDropAction.InsertBefore;
            }

            if (cancel) return; //取消放置动作

            //自定义操作放置节点的方法
            TreeViewItem srcItem = node.Item;
            TreeViewItem targetItem = targetNode.Item;
            // Dropping a node on itself does nothing.
            if (srcItem == targetItem) return;

            TreeViewItem srcParentItem = srcItem.ParentTreeViewItem;
            TreeViewItem destParentItem = insertBefore ? targetItem.ParentTreeViewItem : targetItem;

            int destIndex = destParentItem.Items.IndexOf(targetItem);
            // The index is taken before the source is removed. Example: items A, B, C and A
            // dropped before C: the index of C is 2, A sits at 0 in the same parent so it becomes
            // 1, and after removing A, inserting at 1 gives B, A, C.
            if (srcParentItem == destParentItem && destParentItem.Items.IndexOf(srcItem) < destIndex) destIndex--;

            TreeNode srcParentNode = node.ParentNode;
            // A null parent node means the node sits in the top-level ChildNodes.
            TreeNodeCollection srcParentNodes = srcParentNode != null ? srcParentNode.ChildNodes : ChildNodes;

            TreeNode destParentNode = insertBefore ? targetNode.ParentNode : targetNode;
            TreeNodeCollection destParentNodes = destParentNode != null ? destParentNode.ChildNodes : ChildNodes;

            // The model is updated first, using the index taken from the item list, since both
            // lists keep the same order.
            srcParentNodes.Remove(node);

            if (insertBefore)
            {
                destParentNodes.Insert(destIndex, node);
            }
            else
            {
                destParentNodes.Add(node);
            }
            node.ParentNode = destParentNode;

            // Detached while the item is removed and reinserted, so moving a selected item does
            // not raise SelectionChanged. The finally block reattaches it even if the move throws.
            treeView.SelectedItemChanged -= DoSelectionChanged;
            try
            {
                srcParentItem.Items.Remove(srcItem);

                if (insertBefore)
                {
                    destParentItem.Items.Insert(destIndex, srcItem);
                }
                else
                {
                    destParentItem.Items.Add(srcItem);
                    if (!destParentItem.IsExpanded)
                    {
                        destParentItem.IsExpanded = true;
                    }
                }
            }
            finally
            {
                treeView.SelectedItemChanged += DoSelectionChanged;
            }

            // Runs after reattachment, so only this final selection can reach SelectionChanged
            // handlers.
            treeView.SelectedItem = srcItem;
            srcItem.Focus();
        }

        /// <summary>
        /// Items with no node in Tag, such as the root, are ignored. The new state is saved to the
        /// data before handlers run, so they see the stored value.
        /// </summary>
        internal void RaiseTreeNodeIsCheckedChanged(TreeViewItem item, bool? oldValue)
        {
            var node = (TreeNode)item.Tag;
            if (node == null) return;

            SaveChecked(node);

            var handler = this.TreeNodeIsCheckedChanged;
            if (handler != null)
            {
                handler(this, new TreeNodeIsCheckedChangedEventArgs(node, oldValue));
            }
        }

        /// <summary>
        /// Does nothing when Data is not an IHashObject or IsCheckedField is empty.
        /// </summary>
        void SaveChecked(TreeNode node)
        {
            var data = node.Data as IHashObject;
            if (data != null && !string.IsNullOrEmpty(IsCheckedField))
            {
                data[IsCheckedField] = node.IsChecked;
            }
        }

        /// <summary>
        /// A leaf reads its stored value. A parent is true when every child is true, false when
        /// every child is false, and null when mixed. allUnChecked really records that some child
        /// is not false. Example: children true, false gives allChecked false and allUnChecked
        /// true, so the loop breaks and the result is null.
        /// </summary>
        bool? GetIsChecked(TreeNode node)
        {
            if (!node.HasChildren)
            {
                return DoGetIsChecked(node);
            }
            else
            {
                bool allChecked = true;
                bool allUnChecked = false;

                bool? childChecked;
                foreach (var child in node.ChildNodes)
                {
                    childChecked = GetIsChecked(child);

                    allChecked = allChecked && childChecked == true;
                    allUnChecked = allUnChecked || childChecked != false;

                    if (!allChecked && allUnChecked) break;
                }

                bool? temp = false;

                if (allChecked)
                {
                    temp = true;
                }
                else if (allUnChecked)
                {
                    temp = null;
                }

                return temp;
            }
        }

        /// <summary>
        /// False whenever there is no data or no field name.
        /// </summary>
        bool DoGetIsChecked(TreeNode node)
        {
            var data = node.Data as IHashObject;
            if (data != null && !string.IsNullOrEmpty(IsCheckedField))
            {
                return data.GetValue<bool>(IsCheckedField);
            }
            else return false;
        }

        /// <summary>
        /// Flattens the data objects in pre-order, so each parent comes before its children. Check
        /// state is synced into each node's data first. Nodes with null Data are skipped, but their
        /// children are still visited.
        /// </summary>
        public IList SaveData()
        {
            IList saveData = new Galbenia.Collections.ArrayList();
            DoSaveData(ChildNodes, saveData);
            return saveData;
        }

        void DoSaveData(TreeNodeCollection nodes, IList list)
        {
            object data;
            foreach (var node in nodes)
            {
                //需要先保存自己再保存自己的子节点
                //目的是在HashObject显示控件下，应该父节点在前面，子序列在后面的信息格式
                SaveChecked(node);

                data = node.Data;
                if (data != null)
                {
                    list.Add(data);
                }

                DoSaveData(node.ChildNodes, list);
            }
        }

        /// <summary>
        /// Key in each node's IHashObject data that stores its check state. When it is empty, check
        /// state is neither read nor saved.
        /// </summary>
        public string IsCheckedField { get; set; }

        #region 定位节点

        /// <summary>
        /// Returns the first match straight away. If its item is not initialized yet, the selection
        /// is posted to the dispatcher and applied only if the item is in the visual tree by then.
        /// </summary>
        public TreeNode LocateNode(string propName, object propValue)
        {
            var result = DoFind(ChildNodes, propName, propValue);
            if (result != null)
            {
                if (result.Item.IsInitialized)
                {
                    SelectedNode = result;
                }
                else
                {
                    //需要确保树已经创建完毕
                    this.Dispatcher.BeginInvoke(delegate
                    {
                        if (GetIsVisible(result.Item))
                        {
                            SelectedNode = result;
                        }
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Checks only whether the item has a visual parent, not whether it is actually shown.
        /// </summary>
        static bool GetIsVisible(TreeViewItem item)
        {
            var parentObj = System.Windows.Media.VisualTreeHelper.GetParent(item);
            if (parentObj == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same search as LocateNode, without changing the selection.
        /// </summary>
        public TreeNode FindNode(string propName, object propValue)
        {
            return DoFind(ChildNodes, propName, propValue);
        }

        /// <summary>
        /// Depth-first pre-order, so a parent is tested before its children and the first match
        /// wins. Matching uses Equals on the stored value, so a boxed int 5 does not match a long
        /// 5, and a stored null never matches.
        /// </summary>
        TreeNode DoFind(TreeNodeCollection nodes, string propName, object propValue)
        {
            IHashObject hashData;
            object propValue2;
            TreeNode retNode;
            foreach (var node in nodes)
            {
                hashData = node.Data as IHashObject;
                if (hashData != null)
                {
                    propValue2 = hashData.GetValue<object>(propName);
                    if (propValue2 != null && propValue2.Equals(propValue))
                    {
                        return node;
                    }
                }

                retNode = DoFind(node.ChildNodes, propName, propValue);
                if (retNode != null)
                {
                    return retNode;
                }
            }
            return null;
        }

        #endregion

        #region 右键菜单
        /// <summary>
        /// 右键弹出菜单名
        /// </summary>
        public string PopupMenu { get; set; }

        /// <summary>
        /// Runs the base right-button handling, then marks the event handled so it stops bubbling,
        /// and then selects the node and shows the menu.
        /// </summary>
        internal void RaiseMouseRightButtonDown(TreeNode node, MouseButtonEventArgs e)
        {
            OnMouseRightButtonDown(e);
            e.Handled = true;
            DoRaiseMouseRightButtonDown(node, e);
        }

        void DoRaiseMouseRightButtonDown(TreeNode node, MouseButtonEventArgs e)
        {
            // The position is relative to the root visual. The node is selected first so the menu
            // acts on it.
            var point = e.GetPosition(null);
            SelectedNode = node;

            if (!string.IsNullOrEmpty(this.PopupMenu))
            {
                // The menu is looked up by the name held in PopupMenu.
                var popupMenu = Form.GetControl<PopupMenu>(this.PopupMenu);
                popupMenu.PopupAt(this, point);
            }
        }

        void IPopupMenuMouseRightButtonDownHandler.DoPopupMenuMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.treeView == null) return;

            // Hit-tests the inner tree at the pointer position to find the item under the mouse.
            var visulList = System.Windows.Media.VisualTreeHelper.FindElementsInHostCoordinates(
                e.GetPosition(null),
                treeView
                );

            var items = visulList.OfType<TreeViewItem>();
            items.OrderByDescending(item => item.Level);
            // Handles only the first TreeViewItem in the hit-test results.
            foreach (var selItem in items)
            {
                DoRaiseMouseRightButtonDown((TreeNode)selItem.Tag, e);
                break;  //指定一个节点
            }
        }
        #endregion

        #region 处理动态修改

        /// <summary>
        /// Removes the node from its parent's collection, or from the top-level collection, and
        /// then its item from the parent item.
        /// </summary>
        internal void RemoveChild(TreeNode node)
        {
            TreeNode parentNode = node.ParentNode;
            var childNodes2 = parentNode != null ? parentNode.ChildNodes : ChildNodes;
            childNodes2.Remove(node);

            var newItem = node.Item;
            newItem.ParentTreeViewItem.Items.Remove(newItem);
        }

        /// <summary>
        /// A null beforeNode appends at top level under the root. Otherwise the model index is
        /// reused for the item list, which works because both lists keep the same order.
        /// </summary>
        public void InsertBefore(TreeNode newNode, TreeNode beforeNode)
        {
            bool hasBeforeNode = beforeNode != null;

            TreeNode parentNode = hasBeforeNode ? beforeNode.ParentNode : null;
            var childNodes2 = parentNode != null ? parentNode.ChildNodes : ChildNodes;

            TreeViewItem newItem;
            if (hasBeforeNode)
            {
                int index = childNodes2.IndexOf(beforeNode);

                childNodes2.Insert(index, newNode);
                var parentItem = beforeNode.Item.ParentTreeViewItem;

                newItem = BuildItem(parentItem, newNode);
                parentItem.Items.Insert(index, newItem);
            }
            else
            {
                childNodes2.Add(newNode);

                newItem = BuildItem(rootItem, newNode);
                rootItem.Items.Add(newItem);
            }

            // BuildTree may have hidden an empty tree, so adding a node makes it visible again.
            if (!IsVisible) IsVisible = true;

            treeView.SelectedItem = newItem;
            newItem.Focus();
        }

        /// <summary>
        /// The new node is added to the model before its item is built under the parent's item, or
        /// under the root when parentNode is null.
        /// </summary>
        public void AppendChild(TreeNode newNode, TreeNode parentNode)
        {
            //先加入数据模型，再加入显示项
            var childNodes2 = parentNode != null ? parentNode.ChildNodes : ChildNodes;
            var parentItem = parentNode != null ? parentNode.Item : rootItem;

            childNodes2.Add(newNode);

            var newItem = BuildItem(parentItem, newNode);
            parentItem.Items.Add(newItem);

            if (!IsVisible) IsVisible = true;
            // Expands through the parent node's own IsExpanded property.
            if (parentNode != null) parentNode.IsExpanded = true;

            // Selection and focus are posted to a later dispatcher pass instead of being done
            // right after the add, unlike InsertBefore.
            this.Dispatcher.BeginInvoke(() =>
            {
                //延迟选中新节点
                treeView.SelectedItem = newItem;
                newItem.Focus();
            });
        }
        #endregion
    }
}
