/*
 * A check box placed inside a tree view item that forwards its checked state to that item. On
 * load, or lazily the first time the item is needed, it finds the enclosing items control. If that
 * control is a TreeViewItem, the check box registers itself as the item's associated check box.
 * Each Checked, Unchecked or Indeterminate change copies IsChecked onto the item through
 * TreeViewExtensions, including null for the indeterminate state.
 */
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
    [TemplateVisualState(GroupName = "CommonStates", Name = "Normal")]
    [TemplateVisualState(GroupName = "FocusStates", Name = "Focused")]
    [TemplateVisualState(GroupName = "CheckStates", Name = "Indeterminate")]
    [TemplateVisualState(GroupName = "CheckStates", Name = "Checked")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "MouseOver")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "Pressed")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "Disabled")]
    [TemplateVisualState(GroupName = "FocusStates", Name = "Unfocused")]
    [TemplateVisualState(GroupName = "ValidationStates", Name = "Valid")]
    [TemplateVisualState(GroupName = "ValidationStates", Name = "InvalidFocused")]
    [TemplateVisualState(GroupName = "ValidationStates", Name = "InvalidUnfocused")]
    [TemplateVisualState(GroupName = "CheckStates", Name = "Unchecked")]
    public sealed class TreeViewItemCheckBox : System.Windows.Controls.CheckBox
    {
        private TreeViewItem _parent;

        private TreeViewItem ParentTreeViewItem
        {
            get
            {
                // The lookup is retried lazily so a state change that fires before Loaded, or
                // after an earlier failed lookup, can still reach the item.
                if (_parent == null)
                {
                    AssociateParentTreeViewItem();
                }

                return _parent;
            }
        }

        public TreeViewItemCheckBox()
        {
            Loaded += (s, e) => AssociateParentTreeViewItem();
            Checked += OnIsCheckedChanged;
            Unchecked += OnIsCheckedChanged;
            Indeterminate += OnIsCheckedChanged;
        }

        private void AssociateParentTreeViewItem()
        {
            // When the parent items control is not a TreeViewItem, _parent stays null, nothing is
            // registered, and check changes are not forwarded.
            _parent = TreeViewExtensions.GetParentItemsControl(this) as TreeViewItem;
            if (_parent != null)
            {
                TreeViewExtensions.SetAssociatedCheckBox(_parent, this);
            }
        }

        private void OnIsCheckedChanged(object sender, RoutedEventArgs e)
        {
            TreeViewItem parent = ParentTreeViewItem;
            if (parent != null)
            {
                TreeViewExtensions.SetIsChecked(parent, IsChecked);
            }
        }
    }
}
