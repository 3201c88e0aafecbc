using System.Collections;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 菜单栏：顶层菜单项横向排列，点击后展开子菜单。主窗体中的菜单栏就是应用的主菜单
    /// （<see cref="UICustomization.MainMenu"/>），可以按菜单配置重新组成。
    /// </summary>
    public class MenuBar : MenuBase
    {
        private static MenuItem currentMenuItem;
        private MenuItemNode dataSource;

        public MenuBar()
        {
            DefaultStyleKey = typeof(MenuBar);
        }

        /// <summary>
        /// 键盘导航的当前菜单项，所有菜单共用。The highlight moves with it; an item left with its
        /// submenu open stays highlighted.
        /// </summary>
        internal static MenuItem CurrentMenuItem
        {
            get { return currentMenuItem; }
            set
            {
                if (currentMenuItem == value) return;
                if (currentMenuItem != null && !currentMenuItem.IsSubMenuOpen)
                {
                    currentMenuItem.IsHighlighted = false;
                }
                currentMenuItem = value;
                if (currentMenuItem != null)
                {
                    currentMenuItem.IsHighlighted = true;
                }
            }
        }

        /// <summary>
        /// 菜单配置（根节点不是菜单项）。设置后按节点树重新组成菜单：节点的菜单项找不到时按
        /// 节点的名字和动作新建；节点的文字、可见性和分组为空时菜单项保持原样。
        /// </summary>
        public MenuItemNode DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                // Every item leaves its old parent first, since an item can sit in one place only.
                ClearItems(this);
                if (dataSource != null)
                {
                    AddItems(Items, dataSource);
                }
            }
        }

        /// <summary>
        /// 按名字在整个菜单中查找菜单项，上级先于子级；找不到时返回 null。
        /// </summary>
        public MenuItem FindMenuItem(string name)
        {
            return FindMenuItem(Items, name);
        }

        private static MenuItem FindMenuItem(IList items, string name)
        {
            foreach (object item in items)
            {
                MenuItem menuItem = item as MenuItem;
                if (menuItem == null) continue;
                if (menuItem.Name == name)
                {
                    return menuItem;
                }
                MenuItem result = FindMenuItem(menuItem.Items, name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// 主窗体中的菜单栏登记为主菜单。
        /// </summary>
        internal override void SetForm(Form form)
        {
            base.SetForm(form);
            if (form == PageManager.MainForm)
            {
                UICustomization.MainMenu = this;
            }
        }

        private static void ClearItems(ItemsControl parent)
        {
            foreach (object item in parent.Items)
            {
                MenuItem menuItem = item as MenuItem;
                if (menuItem == null) continue;
                ClearItems(menuItem);
                // Clearing raises no removed items, so the links are dropped here.
                menuItem.ParentMenu = null;
                menuItem.ParentMenuItem = null;
            }
            parent.Items.Clear();
        }

        private static void AddItems(ItemCollection items, MenuItemNode parentNode)
        {
            foreach (MenuItemNode node in parentNode.ChildNodes)
            {
                MenuItem menuItem = node.MenuItem ?? CreateMenuItem(node);
                if (!string.IsNullOrEmpty(node.Text))
                {
                    menuItem.Text = node.Text;
                }
                if (node.IsVisible != null)
                {
                    menuItem.IsVisible = node.IsVisible.Value;
                }
                if (node.BeginGroup != null)
                {
                    menuItem.BeginGroup = node.BeginGroup.Value;
                }
                items.Add(menuItem);
                AddItems(menuItem.Items, node);
            }
        }

        /// <summary>
        /// A node whose item is not in this menu (one added by configuration in an earlier
        /// session) gets a new item that runs the node's action.
        /// </summary>
        private static MenuItem CreateMenuItem(MenuItemNode node)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Name = node.Name;
            menuItem.ActionName = node.ActionName;
            menuItem.ActionExecuteParam = node.ActionExecuteParam;
            node.MenuItem = menuItem;
            return menuItem;
        }
    }
}
