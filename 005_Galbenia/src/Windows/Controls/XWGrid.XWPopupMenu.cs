/*
 * Builds the grid's context menu afresh on every popup from one ordered list of menu conditions.
 * At construction, each item name a condition controls is registered against that condition, so
 * the group-separator flag can later be found by name. A controller built from the same list
 * decides which items are visible. Popup walks the conditions in order, filters top-level items,
 * builds sub items recursively, raises the loading and loaded events, and shows the menu at a
 * grid-relative point.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// xwGrid的右键菜单：由各个预置的菜单条件提供菜单项，每次弹出时按当前状态重新生成
        /// </summary>
        internal class XWPopupMenu
        {
            XWGrid xwGrid;
            List<XWGrid.ICondition> conditions;
            PopupMenuItemCollection popupMenuItems;
            XWPopupMenuController controller;

            public XWPopupMenu(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
                // 菜单项按此顺序排列
                conditions = new List<XWGrid.ICondition>();
                conditions.Add(new FilterMenu(xwGrid));
                conditions.Add(new Location(xwGrid));
                conditions.Add(new ColumnHandler(xwGrid));
                conditions.Add(new ShowStyle(xwGrid));
                conditions.Add(new SelfColumn(xwGrid));
                conditions.Add(new Unite(xwGrid));
                conditions.Add(new Distribut(xwGrid));
                conditions.Add(new CustomField(xwGrid));
                conditions.Add(new Procedure(xwGrid));
                conditions.Add(new CorrelativeAction(xwGrid));

                popupMenuItems = new PopupMenuItemCollection();
                foreach (XWGrid.ICondition condition in conditions)
                {
                    foreach (string name in condition.GetControlItemsName())
                    {
                        // The cast requires each condition to implement IPopupMenuItem as well; a
                        // condition that does not would throw InvalidCastException while the menu
                        // is being constructed.
                        popupMenuItems.RegisterItem(name, (XWGrid.IPopupMenuItem)condition);
                    }
                }
                controller = new XWPopupMenuController(conditions, xwGrid);
            }

            /// <summary>
            /// 在表格的 location 处弹出菜单
            /// </summary>
            public void PopupAt(Point location)
            {
                Popup(location, null);
            }

            /// <summary>
            /// 没有所选列时（例如过滤后没有数据）弹出菜单，只有不需要列的“过滤”
            /// </summary>
            public void PopupFocusedColumnIsNull(Point location)
            {
                Popup(location, new string[] { FilterMenu.STRING_FILTER });
            }

            private void Popup(Point location, IList<string> names)
            {
                PopupMenu popupMenu = xwGrid.Form != null ? xwGrid.Form.CreateControl<PopupMenu>() : new PopupMenu();
                foreach (XWGrid.ICondition condition in conditions)
                {
                    foreach (KeyValuePair<string, ItemMessage> item in condition.GetItem(null))
                    {
                        // A names list limits the menu to those keys, such as the single filter
                        // item when no column is focused; null keeps every key.
                        if (names != null && !names.Contains(item.Key)) continue;
                        if (!controller.GetMenuItemVisiable(item.Key)) continue;
                        MenuItem menuItem = CreateMenuItem(condition, item.Key, item.Value, true);
                        // For top-level items, this overwrites the flag that CreateMenuItem copied
                        // from ItemMessage.IsBeginGroup with the answer of the registered owner.
                        // The lookup needs the key to have been registered through
                        // GetControlItemsName.
                        menuItem.BeginGroup = popupMenuItems.PopupMenuItems[item.Key].IsBeginGroup(item.Key);
                        popupMenu.Items.Add(menuItem);
                    }
                }
                // 没有可显示的项时不弹出
                if (popupMenu.Items.Count == 0) return;

                XWGridPopopMenuEventArgs args = new XWGridPopopMenuEventArgs(popupMenu, xwGrid);
                // Both events receive the same args object, so changes a Loading handler makes to
                // the menu are already present for Loaded handlers and for the popup.
                if (xwGrid.PopopMenuLoading != null) xwGrid.PopopMenuLoading(xwGrid, args);
                if (xwGrid.PopopMenuLoaded != null) xwGrid.PopopMenuLoaded(xwGrid, args);

                // location 是相对于表格的位置
                Point position = xwGrid.Position;
                // Example: with the grid at (100, 50) and a click at (20, 30), the menu opens at
                // (120, 80).
                popupMenu.PopupAt(new Point(position.X + location.X, position.Y + location.Y));
            }

            /// <summary>
            /// 生成菜单项：没有处理的顶层项由条件提供子项，其它项的子项来自 SubItemList
            /// </summary>
            private MenuItem CreateMenuItem(XWGrid.ICondition condition, string name, ItemMessage message, bool isTopLevel)
            {
                MenuItem menuItem = new MenuItem();
                menuItem.Text = name;
                menuItem.Tag = message.Tag;
                menuItem.IsEnabled = message.IsEnable;
                menuItem.BeginGroup = message.IsBeginGroup;
                if (message.Handler != null) menuItem.Click += message.Handler;

                Dictionary<string, ItemMessage> subItems = message.SubItemList;
                // Only a top-level item with neither a handler nor a SubItemList asks its
                // condition for children by name. Deeper items take children only from
                // SubItemList, so the recursion stops wherever that list is null.
                if (subItems == null && message.Handler == null && isTopLevel)
                {
                    subItems = condition.GetItem(name);
                }
                if (subItems != null)
                {
                    foreach (KeyValuePair<string, ItemMessage> subItem in subItems)
                    {
                        menuItem.Items.Add(CreateMenuItem(condition, subItem.Key, subItem.Value, false));
                    }
                }
                return menuItem;
            }
        }
    }
}
