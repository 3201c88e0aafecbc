using System.Windows;
using System.Windows.Markup;
using Galbenia.Windows.Controls.Primitives;
using System;

namespace Galbenia.Windows.Controls
{
    [ContentProperty("ChildNodes")]
    public class TreeNode : DependencyObject
    {
        public TreeNode()
        {
        }

        public TreeNode ParentNode { get; internal set; }

        /// <summary>
        /// Until UpdateChildNodes swaps it, this instance is what XAML content fills through
        /// ChildNodes.
        /// </summary>
        TreeNodeCollection childNodes = new TreeNodeCollection();

        /// <summary>
        /// Child nodes of the current node.
        /// </summary>
        public TreeNodeCollection ChildNodes
        {
            get { return childNodes; }
        }

        /// <summary>
        /// Replace the ChildNodes collection.
        /// </summary>
        public void UpdateChildNodes(TreeNodeCollection newChildNodes)
        {
            // The new collection is kept even when the node is not yet shown; it is built into the
            // tree once displayed.
            this.childNodes = newChildNodes;
            if (this.Item != null)
            {
                // Existing visual children are cleared first so the rebuild does not duplicate
                // them.
                this.Item.Items.Clear();
                this.Item.ParentTreeView.Owner.BuildTree(Item, childNodes);
            }
        }

        string text;

        /// <summary>
        /// The Text of the node.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (this.Item != null)
                {
                    // Re-initialises the displayed content so the new text appears at once.
                    this.Item.ParentTreeView.Owner.InitNodeContent(this, Item);
                }
            }
        }

        public object Data { get; set; }

        /// <summary>
        /// Indicates whether the node has child nodes.
        /// </summary>
        public bool HasChildren
        {
            get { return childNodes.Count > 0; }
        }

        /// <summary>
        /// Three-state check value; reads false while the node has no visual item, and writes are
        /// dropped then.
        /// </summary>
        public bool? IsCheckedEx
        {
            get
            {
                return this.Item != null ? this.Item.GetIsChecked() : false;
            }
            set
            {
                if (this.Item != null)
                {
                    this.Item.SetIsChecked(value);
                }
            }
        }

        /// <summary>
        /// The IsChecked state of the node.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                // An indeterminate (null) visual state reads as false here.
                return this.Item != null && this.Item.GetIsChecked() == true;
            }
            set
            {
                if (this.Item != null)
                {
                    this.Item.SetIsChecked(value);
                    // Checking a node also tries to focus it, marking it selected when focus is
                    // refused.
                    if (value && !this.Item.Focus())
                    {
                        this.Item.IsSelected = true;
                    }
                }
            }
        }

        bool isExpanded;

        /// <summary>
        /// The expand/collapse state of the node.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                // Before the node is displayed, the stored value is returned; once displayed, the
                // visual item is authoritative.
                return this.Item != null ? this.Item.IsExpanded : isExpanded;
            }
            set
            {
                // Stored even without a visual item so the state can be applied when one is
                // attached.
                isExpanded = value;

                if (this.Item != null)
                {
                    this.Item.IsExpanded = value;
                }

                // Expanding clears the load request, so the load logic starts at most once per
                // request.
                if (value && this.needDynamicLoad)
                {
                    this.NeedDynamicLoad = false;
                }
            }
        }

        bool needDynamicLoad;

        /// <summary>
        /// Determines whether a node needs dynamic loading. If this property is true when the node is expanded, 
        /// the TreeView will start dynamic loading logic for this node.
        /// 
        /// If you manually set this property to false, you must manually set the IsDynamicLoading property to reset
        /// the tag for this node.
        /// </summary>
        public bool NeedDynamicLoad
        {
            // Reads from the visual item once attached, otherwise from the stored flag.
            get { return this.Item != null ? this.Item.NeedDynamicLoad : this.needDynamicLoad; }
            set
            {
                this.needDynamicLoad = value;
                if (this.Item != null)
                {
                    this.Item.NeedDynamicLoad = value;
                }
            }
        }

        bool isDynamicLoading;

        /// <summary>
        /// Determines whether a node is currently active under dynamic load mode.
        /// </summary>
        public bool IsDynamicLoading
        {
            // Plain flag with no visual counterpart; it is never reset automatically.
            get { return isDynamicLoading; }
            set { isDynamicLoading = value; }
        }

        TreeViewItem item;
        internal TreeViewItem Item
        {
            get { return item; }
            set { item = value; }
        }

        string icon;
        public string Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                if (this.Item != null)
                    this.Item.Icon = icon;
            }
        }

        /// <summary>
        /// Remove this node from its parent.
        /// </summary>
        public void Remove()
        {
            // Only nodes already attached to a displayed tree can be removed; otherwise this
            // throws.
            if (this.Item == null)
                throw new InvalidOperationException();
            this.Item.ParentTreeView.Owner.RemoveChild(this);
        }

        /// <summary>
        /// Add a node to the ChildNodes collection.
        /// </summary>
        public void AppendChild(TreeNode childNode)
        {
            // Appending requires this node to be displayed; adding to ChildNodes alone does not
            // update the tree.
            if (this.Item == null)
                throw new InvalidOperationException();
            this.Item.ParentTreeView.Owner.AppendChild(childNode, this);
        }

    }
}
