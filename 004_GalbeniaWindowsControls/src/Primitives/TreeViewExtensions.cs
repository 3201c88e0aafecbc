/*
 * Static helpers used from outside the item class. One finds the nearest ItemsControl above an
 * element in the visual tree. The other two pass a header check box or a check state through to
 * TreeViewItem's internal members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 树项目的辅助方法：项目头中的勾选框 TreeViewItemCheckBox 经它找到所属项目并同步勾选状态
    /// </summary>
    public static class TreeViewExtensions
    {
        /// <summary>
        /// 元素所在的项目控件：沿可视树向上第一个 ItemsControl；没有时为 null
        /// </summary>
        public static ItemsControl GetParentItemsControl(DependencyObject element)
        {
            // The walk starts at the element's parent, so the element itself is never returned
            // even if it is an ItemsControl; a null element gives null.
            DependencyObject parent = element != null ? VisualTreeHelper.GetParent(element) : null;
            while (parent != null)
            {
                ItemsControl itemsControl = parent as ItemsControl;
                if (itemsControl != null)
                {
                    return itemsControl;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// 记下项目头中的勾选框，项目的勾选状态改变时同步到它
        /// </summary>
        public static void SetAssociatedCheckBox(TreeViewItem item, System.Windows.Controls.CheckBox checkBox)
        {
            item.AssociatedCheckBox = checkBox;
        }

        public static void SetIsChecked(TreeViewItem item, bool? value)
        {
            // This goes through the item's full check logic, so descendants and ancestors are
            // updated and notified too.
            item.SetIsChecked(value);
        }
    }
}
