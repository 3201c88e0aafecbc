/*
 * Holds menu items declared as content and merges them into a form's menu bar. The form arrives
 * through IFormInject.SetForm, and its InternalID later prefixes item names, so SetForm must run
 * before AttachTo. AttachTo uses the named MenuBar on the owner form, or UICustomization.MainMenu
 * when no name is set. Each item goes right after the item named by its attached After value, or
 * at the end. Name lookups search the declared items recursively.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Markup;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// XAML child elements go straight into Items.
    /// </summary>
    [ContentProperty("Items")]
    public class MenuBarAttach : DependencyObject,
        IControlAttach, IFormInject, IUIObjectContainer
    {
        /// <summary>
        /// Set by SetForm; RenameItems reads its InternalID.
        /// </summary>
        private Form form;
        private MenuItemCollection items = new MenuItemCollection();
        private string menuBarName;

        #region 属性

        /// <summary>
        /// 获取附加菜单组。
        /// </summary>
        public MenuItemCollection Items
        {
            get { return items; }
        }

        /// <summary>
        /// 菜单ID。
        /// </summary>
        public string MenuBar
        {
            get { return menuBarName; }
            set { menuBarName = value; }
        }

        #endregion

        #region 接口实现

        void IFormInject.SetForm(Form form)
        {
            this.form = form;
        }

        void IControlAttach.AttachTo(Form ownerForm)
        {
            // A null or empty MenuBar falls back to the main menu.
            MenuBar menuBarControl = string.IsNullOrEmpty(MenuBar) ?
                UICustomization.MainMenu : ownerForm.GetControl<MenuBar>(MenuBar);
            foreach (MenuItem mi in Items)
            {
                AttachMenuItemTo(mi, menuBarControl);
            }
        }

        private void AttachMenuItemTo(MenuItem attachItem, MenuBar menuBar)
        {
            string after = Attach.GetAfter(attachItem);
            MenuItem item = null;

            // With no After value, or no item found by that name, item stays null and the new item
            // is appended at the top level.
            if (!string.IsNullOrEmpty(after))
            {
                item = menuBar.FindMenuItem(after);
            }

            // Renaming comes after the After lookup, and it prefixes names in the whole subtree of
            // the attached item.
            RenameItems(new MenuItem[] { attachItem });

            if (item == null)
            {
                menuBar.Items.Add(attachItem);
            }
            else
            {
                // 放到after后面
                ItemsControl ic = (item.ParentMenuItem == null) ? (ItemsControl)menuBar : item.ParentMenuItem;
                int index = ic.Items.IndexOf(item);
                // Example: with 3 siblings and After at index 1, 2 <= 2 inserts at 2; with After
                // at index 2, 3 > 2 appends.
                if (index + 1 <= ic.Items.Count - 1)
                {
                    ic.Items.Insert(index + 1, attachItem);
                }
                else
                {
                    // 后面没有菜单，直接添加
                    ic.Items.Add(attachItem);
                }
            }
        }

        private void RenameItems(IList items)
        {
            // 修改名字
            foreach (MenuItem item in items)
            {
                // Items with empty names are left unnamed.
                if (!string.IsNullOrEmpty(item.Name))
                {
                    // For example, InternalID "F1" and Name "Save" give "F1_Save".
                    item.Name = string.Format("{0}_{1}", form.InternalID, item.Name);
                }

                if (item.HasItems)
                {
                    RenameItems(item.Items);
                }
            }
        }

        /// <summary>
        /// The same MenuItem objects are renamed by AttachTo, so after attaching, lookups must use
        /// the prefixed names.
        /// </summary>
        object IUIObjectContainer.FindUIObjectByName(string name)
        {
            return FindByName(Items, name);
        }

        /// <summary>
        /// Depth-first search: a parent is checked before its children, and the first match wins;
        /// null means no match.
        /// </summary>
        private static object FindByName(IList items, string name)
        {
            foreach (MenuItem item in items)
            {
                if (item.Name == name)
                {
                    return item;
                }

                if (item.HasItems)
                {
                    object result = FindByName(item.Items, name);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
