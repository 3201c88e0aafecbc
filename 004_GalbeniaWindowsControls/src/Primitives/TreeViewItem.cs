/*
 * Item container for InnerTreeView that adds a three-state check mark, an optional icon, an
 * expander that can show before children exist, and drag and drop between items. A check state
 * flows down to the descendant items and up through the ancestors, each of which recomputes its
 * state from its children. Every item whose state actually changes notifies the enclosing
 * TreeView. Expand, collapse, key, right-click and drag events go to that TreeView through
 * ParentTreeView.Owner, mostly only when Tag holds a TreeNode. A drag is armed on left button
 * down, starts in OnMouseMove past the system drag distance, and ends on button up with a hit test
 * for the drop target.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// InnerTreeView 的项目。Tag 是它显示的 TreeNode；模板的 "Icon" 显示 Icon 图片，
    /// 项目头中的 TreeViewItemCheckBox 在树 ShowCheckBoxes 时显示三态勾选。
    /// </summary>
    [TemplatePart(Name = ElementIconName, Type = typeof(System.Windows.Controls.Image))]
    public class TreeViewItem : System.Windows.Controls.TreeViewItem
    {
        private const string ElementIconName = "Icon";

        /// <summary>
        /// Null is the partial state, used when some child items are checked and others are not.
        /// </summary>
        private bool? isChecked = false;
        private bool hasItems;
        private string icon;
        private System.Windows.Controls.Image iconImage;
        private System.Windows.Controls.CheckBox associatedCheckBox;
        /// <summary>
        /// Per-item flag that stops SetIsChecked on this item from being entered again while an
        /// earlier call on it is still running.
        /// </summary>
        private bool isCheckedUpdating;
        /// <summary>
        /// Press position relative to the root element, kept only for nodes the owner allows to
        /// drag; null when no drag can begin.
        /// </summary>
        private Point? dragStart;
        private bool isDragging;

        public TreeViewItem()
        {
            this.DefaultStyleKey = typeof(TreeViewItem);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The icon part is looked up on every template application and the icon is reapplied,
            // because Icon may have been set before the template existed.
            iconImage = GetTemplateChild(ElementIconName) as System.Windows.Controls.Image;
            InitIcon();
            if (IsInternalRoot)
            {
                // 内部根项目只作为容器，不显示自己的头
                FrameworkElement header = GetTemplateChild("PART_Header") as FrameworkElement;
                if (header != null)
                {
                    header.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region 属性

        /// <summary>
        /// 是否是 TreeView 内部的根项目（不显示根节点时不显示它的头）
        /// </summary>
        internal bool IsInternalRoot { get; set; }

        /// <summary>
        /// 展开时是否要求动态载入子节点
        /// </summary>
        public bool NeedDynamicLoad { get; set; }

        /// <summary>
        /// 是否有子项；没有子项时也可设为 true，以显示展开按钮，展开时再动态载入
        /// </summary>
        public new bool HasItems
        {
            // Returns true if the flag was set or the base control reports real children, so
            // setting false cannot hide existing children.
            get { return hasItems || base.HasItems; }
            set { hasItems = value; }
        }

        /// <summary>
        /// 图标的图片路径
        /// </summary>
        public string Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                InitIcon();
            }
        }

        /// <summary>
        /// 父项目；顶层项目为 null
        /// </summary>
        public TreeViewItem ParentTreeViewItem
        {
            // Tries the ItemsControl that generated this container first, then the logical parent
            // for items added directly. The result is null for a top-level item, whose container
            // is the tree.
            get { return ItemsControl.ItemsControlFromItemContainer(this) as TreeViewItem ?? this.Parent as TreeViewItem; }
        }

        /// <summary>
        /// 所属的树
        /// </summary>
        public InnerTreeView ParentTreeView
        {
            get
            {
                TreeViewItem item = this;
                // Climbs to the top-level item, then returns the tree that holds it; null when the
                // item is not inside an InnerTreeView.
                while (item.ParentTreeViewItem != null)
                {
                    item = item.ParentTreeViewItem;
                }
                return ItemsControl.ItemsControlFromItemContainer(item) as InnerTreeView ?? item.Parent as InnerTreeView;
            }
        }

        /// <summary>
        /// 层级：顶层为 0
        /// </summary>
        public int Level
        {
            get
            {
                int level = 0;
                // For an item under one top-level item the loop runs once, giving 1.
                for (TreeViewItem item = ParentTreeViewItem; item != null; item = item.ParentTreeViewItem)
                {
                    level++;
                }
                return level;
            }
        }

        internal System.Windows.Controls.CheckBox AssociatedCheckBox
        {
            get { return associatedCheckBox; }
            set
            {
                associatedCheckBox = value;
                // Visibility follows the tree's ShowCheckBoxes at the moment the box is attached,
                // and the box then gets the current state. Assigning null only forgets the box.
                if (value != null)
                {
                    InnerTreeView tree = ParentTreeView;
                    value.Visibility = tree != null && tree.ShowCheckBoxes ? Visibility.Visible : Visibility.Collapsed;
                    UpdateCheckBox();
                }
            }
        }

        private TreeView Owner
        {
            get
            {
                InnerTreeView tree = ParentTreeView;
                return tree != null ? tree.Owner : null;
            }
        }

        private TreeNode Node
        {
            // Null when Tag is not a TreeNode; most of the forwarding handlers below then send
            // nothing.
            get { return Tag as TreeNode; }
        }

        #endregion

        #region 勾选

        public bool? GetIsChecked()
        {
            return isChecked;
        }

        /// <summary>
        /// 设置勾选状态：勾选或取消时子项目随之改变，父项目按子项目重新计算（全选、全不选或 null）；
        /// 每个状态改变的项目都通知 TreeView
        /// </summary>
        public void SetIsChecked(bool? value)
        {
            // Only a call on this same item is ignored; other items have their own flag.
            if (isCheckedUpdating)
                return;
            isCheckedUpdating = true;
            try
            {
                // When the state is unchanged, neither children nor ancestors are touched.
                if (!DoSetIsChecked(value))
                    return;
                // The partial state is never pushed down; only true or false is copied to the
                // descendants.
                if (value.HasValue)
                {
                    SetChildrenIsChecked(value.Value);
                }
                // Example: checking one of two unchecked children turns the parent to null, and
                // that parent's parent then recomputes in turn.
                TreeViewItem parent = ParentTreeViewItem;
                if (parent != null)
                {
                    parent.UpdateIsCheckedFromChildren();
                }
            }
            finally
            {
                isCheckedUpdating = false;
            }
        }

        private bool DoSetIsChecked(bool? value)
        {
            bool? oldValue = isChecked;
            // Returning false on no change lets callers stop walking the tree.
            if (oldValue == value)
                return false;
            isChecked = value;
            UpdateCheckBox();
            TreeView owner = Owner;
            if (owner != null)
            {
                // The handler gets the old value; the new one can be read from the item.
                owner.RaiseTreeNodeIsCheckedChanged(this, oldValue);
            }
            return true;
        }

        private void SetChildrenIsChecked(bool value)
        {
            foreach (object child in Items)
            {
                TreeViewItem item = child as TreeViewItem;
                // The descent stops at any child that already had the target state, so its
                // descendants are not visited.
                if (item != null && item.DoSetIsChecked(value))
                {
                    item.SetChildrenIsChecked(value);
                }
            }
        }

        private void UpdateIsCheckedFromChildren()
        {
            bool allChecked = true;
            bool allUnchecked = true;
            // Only TreeViewItem children count. With none of them, both flags stay true and the
            // result is checked.
            foreach (object child in Items)
            {
                TreeViewItem item = child as TreeViewItem;
                if (item == null)
                    continue;
                bool? childChecked = item.GetIsChecked();
                allChecked = allChecked && childChecked == true;
                allUnchecked = allUnchecked && childChecked == false;
            }
            // Example: children true and false give null; true and true give true; false and false
            // give false.
            bool? value = allChecked ? true : (allUnchecked ? (bool?)false : null);
            // The climb continues only while states change, so it stops at the first ancestor
            // whose state comes out the same.
            if (DoSetIsChecked(value))
            {
                TreeViewItem parent = ParentTreeViewItem;
                if (parent != null)
                {
                    parent.UpdateIsCheckedFromChildren();
                }
            }
        }

        private void UpdateCheckBox()
        {
            // The box is written only when it differs from the item's state.
            if (associatedCheckBox != null && associatedCheckBox.IsChecked != isChecked)
            {
                associatedCheckBox.IsChecked = isChecked;
            }
        }

        #endregion

        #region 焦点

        /// <summary>
        /// 下一个可获得焦点的项目：先看子项目（recurse 时含子孙），再看后面的兄弟项目
        /// </summary>
        public TreeViewItem FindNextFocusableItem(bool recurse)
        {
            // The loop looks only at this item's own children. The first enabled, visible child
            // wins, and with recurse a skipped child's descendants are searched before the next
            // child.
            foreach (object child in Items)
            {
                TreeViewItem item = child as TreeViewItem;
                if (item == null)
                    continue;
                if (item.IsEnabled && item.Visibility == Visibility.Visible)
                    return item;
                if (recurse)
                {
                    TreeViewItem next = item.FindNextFocusableItem(true);
                    if (next != null)
                        return next;
                }
            }
            return null;
        }

        #endregion

        #region 事件处理

        protected override void OnExpanded(RoutedEventArgs e)
        {
            base.OnExpanded(e);
            // Expanded and Collapsed bubble up from nested items; this check keeps each item from
            // reporting its descendants' toggles.
            if (e.OriginalSource != this)
                return;
            TreeView owner = Owner;
            if (owner == null || Node == null)
                return;
            // The toggle is reported first, then the load request. NeedDynamicLoad is not cleared
            // here, so the request is sent on every expand while the flag stays true.
            owner.RaiseTreeNodeToggleExpanded(this);
            if (NeedDynamicLoad)
            {
                owner.RaiseTreeNodeDynamicLoad(Node);
            }
        }

        protected override void OnCollapsed(RoutedEventArgs e)
        {
            base.OnCollapsed(e);
            if (e.OriginalSource != this)
                return;
            TreeView owner = Owner;
            if (owner != null && Node != null)
            {
                owner.RaiseTreeNodeToggleExpanded(this);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            TreeView owner = Owner;
            if (owner != null && Node != null)
            {
                // The owner sees the key first; if it marks the key handled, the base TreeViewItem
                // key handling is skipped.
                owner.RaiseTreeNodeKeyDown(this, e);
                if (e.Handled)
                    return;
                // 减号键只在 TreeView 允许时折叠
                if (e.Key == Key.Subtract && !owner.CanCollapseOnSubtractPress)
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            InnerTreeView tree = ParentTreeView;
            // The before-change event fires only for a press on this item's own header, not one
            // bubbling up from a child item, and only while the item is unselected. It runs before
            // the base handler selects the item.
            if (tree != null && !IsSelected && e.OriginalSource is DependencyObject && IsOwnHeaderSource((DependencyObject)e.OriginalSource))
            {
                tree.RaiseBeforeSelectedItemChanged(this);
            }
            base.OnMouseLeftButtonDown(e);
            TreeView owner = Owner;
            // A drag can begin only for nodes the owner allows; the press point is kept for
            // OnMouseMove.
            if (owner != null && Node != null && owner.AllowTreeNodeDrag(Node))
            {
                dragStart = e.GetPosition(null);
            }
            // Fires on the second press of a double click. OnMouseLeftButtonUp may still raise
            // ItemClick for that press.
            if (tree != null && e.ClickCount == 2)
            {
                tree.RaiseItemDoubleClick(this);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Nothing happens without an armed press, while a drag is already running, or once the
            // left button is up.
            if (dragStart == null || isDragging || e.LeftButton != MouseButtonState.Pressed)
                return;
            Vector move = e.GetPosition(null) - dragStart.Value;
            // The drag starts only after the pointer leaves the system's minimum drag box on
            // either axis. With a 4-pixel limit, a move of (3, 2) is ignored and a move of (5, 0)
            // starts it.
            if (System.Math.Abs(move.X) < SystemParameters.MinimumHorizontalDragDistance
                && System.Math.Abs(move.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            TreeView owner = Owner;
            // 事件处理程序取消时不拖拽
            if (owner == null || owner.RaiseTreeNodeBeginDrag(Node))
            {
                // Clearing the press point means further moves during this press cannot start a
                // drag.
                dragStart = null;
                return;
            }
            isDragging = true;
            // Capture keeps the move and button-up events coming to this item while the pointer is
            // over other items.
            CaptureMouse();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            dragStart = null;
            if (isDragging)
            {
                isDragging = false;
                ReleaseMouseCapture();
                // The release point is taken relative to the tree and hit-tested there to find the
                // item under the pointer.
                TreeViewItem target = FindItemAt(e.GetPosition(ParentTreeView));
                TreeView owner = Owner;
                // Dropping onto the same item, outside any item, or onto an item without a node
                // raises nothing.
                if (target != null && target != this && target.Node != null && owner != null)
                {
                    owner.RaiseTreeNodeDrop(Node, target.Node);
                }
                // Handling the event ends the drag without also reporting a click.
                e.Handled = true;
                return;
            }
            InnerTreeView tree = ParentTreeView;
            // A release that was not a drag raises ItemClick only if it landed on this item's own
            // header.
            if (tree != null && e.OriginalSource is DependencyObject && IsOwnHeaderSource((DependencyObject)e.OriginalSource))
            {
                tree.RaiseItemClick(this);
            }
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            TreeView owner = Owner;
            // Skipped when the base handler has already handled the event.
            if (owner != null && Node != null && !e.Handled)
            {
                owner.RaiseMouseRightButtonDown(Node, e);
            }
        }

        /// <summary>
        /// 事件源属于本项目而不是子项目
        /// </summary>
        private bool IsOwnHeaderSource(DependencyObject source)
        {
            // Walks up from the source to the first TreeViewItem and returns true only if that
            // item is this one. Presses inside nested child items are therefore not claimed by
            // their ancestors.
            for (DependencyObject d = source; d != null; d = VisualTreeHelper.GetParent(d))
            {
                if (d is TreeViewItem)
                    return d == this;
            }
            return false;
        }

        private TreeViewItem FindItemAt(Point point)
        {
            InnerTreeView tree = ParentTreeView;
            if (tree == null)
                return null;
            HitTestResult hit = VisualTreeHelper.HitTest(tree, point);
            // Starts from the deepest visual that was hit and walks up to the nearest item; null
            // when the hit test finds nothing.
            for (DependencyObject d = hit != null ? hit.VisualHit : null; d != null; d = VisualTreeHelper.GetParent(d))
            {
                TreeViewItem item = d as TreeViewItem;
                if (item != null)
                    return item;
            }
            return null;
        }

        #endregion

        private void InitIcon()
        {
            if (iconImage == null)
                return;
            // A null or empty path clears the image and collapses it, so no space is reserved for
            // it.
            if (string.IsNullOrEmpty(icon))
            {
                iconImage.Source = null;
                iconImage.Visibility = Visibility.Collapsed;
            }
            else
            {
                iconImage.Source = UIUtils.GetImageSource(typeof(TreeViewItem), icon);
                iconImage.Visibility = Visibility.Visible;
            }
        }
    }
}
