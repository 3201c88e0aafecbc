/*
 * Menu item whose visibility follows its children: before its drop-down shows, CheckInit applies
 * the version and user-permission check to itself and to every MenuItem beneath it at any depth,
 * then hides itself if it has items and IsVisibleEx is false.
 */
using System.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 动态菜单：显示与否取决于它的子菜单项，没有可见的子菜单项时不显示。
    /// </summary>
    public class DynamicMenu : MenuItem
    {
        /// <summary>
        /// 在弹出菜单显示前检查：先让子菜单项应用版本和用户权限，再按它们决定自己是否可见。
        /// An explicitly hidden menu stays hidden.
        /// </summary>
        internal void CheckInit()
        {
            CheckInitVersionPermitAndUserLimit();
            CheckInitItems(Items);
            if (HasItems && !IsVisibleEx)
            {
                IsVisible = false;
            }
        }

        private static void CheckInitItems(IList items)
        {
            foreach (object item in items)
            {
                MenuItem menuItem = item as MenuItem;
                if (menuItem == null) continue;
                menuItem.CheckInitVersionPermitAndUserLimit();
                CheckInitItems(menuItem.Items);
            }
        }
    }
}
