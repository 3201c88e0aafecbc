/*
 * Generates a MenuItem container for every item that isn't already a MenuItem. Each top-level
 * MenuItem is linked to this menu through ParentMenu, whether it was generated as a container or
 * added directly, and the link is cleared when it is removed. The menu keeps two pieces of state:
 * the expanded top-level item, which is replaced one at a time, and the last clicked item, whose
 * assignment closes the menu. SetForm walks the item tree once for each distinct form. The raise
 * methods only forward to the two events.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 菜单的基类：顶层菜单项的容器。记录展开的顶层菜单项和最后点击的菜单项，
    /// 并引发菜单项的点击和可见性改变事件。
    /// </summary>
    public abstract class MenuBase : ItemsControl, IControl, IFormInject
    {
        /// <summary>
        /// Registered without metadata, so the default is null and nothing in this class reacts to
        /// a change; each menu type reads it itself.
        /// </summary>
        public static readonly DependencyProperty MenuRootStyleProperty =
            DependencyProperty.Register("MenuRootStyle", typeof(Style), typeof(MenuBase), null);

        /// <summary>
        /// The form last passed to SetForm, compared by reference so that a repeated injection of
        /// the same form does no work.
        /// </summary>
        private Form form;
        /// <summary>
        /// Only the internal setter of SelectedMenuItem writes this field, and Hide reads it.
        /// </summary>
        private MenuItem selectedMenuItem;
        private object selectedItem;

        /// <summary>
        /// 点击了没有子菜单的菜单项（设置了 ActionName 的菜单项执行动作，不引发此事件）
        /// </summary>
        public event EventHandler<MenuItemClickEventArgs> ItemClick;

        /// <summary>
        /// 菜单中某个菜单项的可见性改变了
        /// </summary>
        public event EventHandler<MenuItemIsVisibleChangedEventArgs> ItemIsVisibleChanged;

        /// <summary>
        /// 顶层菜单项的样式，由各种菜单自行应用
        /// </summary>
        public Style MenuRootStyle
        {
            get { return (Style)GetValue(MenuRootStyleProperty); }
            set { SetValue(MenuRootStyleProperty, value); }
        }

        /// <summary>
        /// 选中（展开）的顶层菜单项。Replacing the selection deselects the previous item, which
        /// closes its submenu.
        /// </summary>
        public MenuItem SelectedMenuItem
        {
            get { return selectedMenuItem; }
            internal set
            {
                // Assigning the item that is already selected does nothing, so it is not
                // deselected by its own reselection.
                if (selectedMenuItem != value)
                {
                    if (selectedMenuItem != null)
                    {
                        // Only the old item is touched here; this setter never sets IsSelected on
                        // the new item.
                        selectedMenuItem.IsSelected = false;
                    }
                    selectedMenuItem = value;
                }
            }
        }

        /// <summary>
        /// 最后点击的菜单项：绑定数据生成的菜单项为其数据，否则为菜单项本身。
        /// Clicking an item closes the menu.
        /// </summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            internal set
            {
                // Hide runs on every assignment, even with null or the same value, so any
                // assignment collapses the expanded item.
                selectedItem = value;
                Hide();
            }
        }

        /// <summary>
        /// 收起菜单：取消顶层菜单项的选中，它的子菜单随之关闭。
        /// </summary>
        protected virtual void Hide()
        {
            // Only IsSelected is cleared; this method does not reset the SelectedMenuItem field
            // itself.
            if (SelectedMenuItem != null)
            {
                SelectedMenuItem.IsSelected = false;
            }
        }

        internal void RaiseItemClick(MenuItem menuItem)
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot make the call fail.
            EventHandler<MenuItemClickEventArgs> handler = ItemClick;
            if (handler != null)
            {
                handler(this, new MenuItemClickEventArgs(menuItem));
            }
        }

        internal void RaiseIsVisibleChanged(MenuItem menuItem)
        {
            EventHandler<MenuItemIsVisibleChangedEventArgs> handler = ItemIsVisibleChanged;
            if (handler != null)
            {
                handler(this, new MenuItemIsVisibleChangedEventArgs(menuItem));
            }
        }

        #region 窗体

        /// <summary>
        /// Forwards to the internal virtual method, so derived menus can override what injection
        /// does.
        /// </summary>
        void IFormInject.SetForm(Form form)
        {
            SetForm(form);
        }

        /// <summary>
        /// 菜单项在所属的窗体中应用权限、注册快捷键。The form injects itself again each time it
        /// recollects its controls, so this runs once per form.
        /// </summary>
        internal virtual void SetForm(Form form)
        {
            // The field starts null, so injecting a null form before any other form also returns
            // here without visiting the items.
            if (this.form == form)
            {
                return;
            }
            this.form = form;
            CheckInitItems(Items, form);
        }

        /// <summary>
        /// Depth-first: each MenuItem gets CheckInit before its own children. Entries that are not
        /// MenuItem objects, such as bound data, are skipped together with everything below them.
        /// </summary>
        private static void CheckInitItems(IList items, Form form)
        {
            foreach (object item in items)
            {
                MenuItem menuItem = item as MenuItem;
                if (menuItem == null) continue;
                menuItem.CheckInit(form);
                CheckInitItems(menuItem.Items, form);
            }
        }

        #endregion

        #region ItemsControl

        /// <summary>
        /// Used only for items that IsItemItsOwnContainerOverride rejects, so data items get a
        /// fresh MenuItem wrapper.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // A MenuItem placed in Items is its own container; no wrapper is created for it.
            return (item is MenuItem);
        }

        /// <summary>
        /// Top-level containers know this menu as their ParentMenu; nested items reach it through
        /// their parent items.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            MenuItem menuItem = element as MenuItem;
            if (menuItem != null)
            {
                // For a data item the container keeps the data in Item. For a MenuItem that is its
                // own container, element and item are the same object.
                menuItem.Item = item;
                menuItem.ParentMenu = this;
            }
            base.PrepareContainerForItemOverride(element, item);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            MenuItem menuItem = element as MenuItem;
            if (menuItem != null)
            {
                // Unlinks a container that is being cleared, so that it no longer refers to this
                // menu.
                menuItem.ParentMenu = null;
            }
            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>
        /// MenuItem children added directly serve as their own containers, so they get their
        /// parent link here, before any container is generated.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base handling runs first. OfType skips data items, because their containers are
            // linked in PrepareContainerForItemOverride instead.
            base.OnItemsChanged(e);
            if (e.NewItems != null)
            {
                foreach (MenuItem item in e.NewItems.OfType<MenuItem>())
                {
                    item.ParentMenu = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (MenuItem item in e.OldItems.OfType<MenuItem>())
                {
                    item.ParentMenu = null;
                }
            }
        }

        #endregion

        #region IControl Members

        /// <summary>
        /// Visibility is read and written through UIUtils, not through the platform's IsVisible.
        /// </summary>
        public bool IsVisible
        {
            get { return UIUtils.GetVisible(this); }
            set { UIUtils.SetElementVisible(this, value); }
        }

        /// <summary>
        /// Reports the menu to IControl users as not focusable, whatever Focus returns.
        /// </summary>
        bool IControl.CanFocus
        {
            get { return false; }
        }

        string IControl.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        bool IControl.Focus()
        {
            return Focus();
        }

        bool IControl.IsEnabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        bool IControl.IsTabStop
        {
            get { return IsTabStop; }
            set { IsTabStop = value; }
        }

        double IControl.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        double IControl.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        #endregion
    }
}
