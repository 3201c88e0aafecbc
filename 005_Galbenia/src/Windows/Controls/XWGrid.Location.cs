/*
 * Adds the grid's right-click "定位" entry. It shows the entry only when locating is allowed and
 * either current-page locating or a memory pager is in use. Clicking it opens the modal locate
 * dialog for the grid, and any failure is shown in a message box instead of being thrown.
 */
using System;
using System.Collections.Generic;

using Galbenia.Windows.Common;
using MsBox = Galbenia.Windows.Common.MessageBox;
using Galbenia.Windows.Controls.IxveRix.UI;

namespace Galbenia.Windows.Controls
{
    partial class XWGrid
    {
        /// <summary>
        /// 定位
        /// </summary>
        public class Location : XWGrid.ICondition, XWGrid.IPopupMenuItem
        {
            public static String STRING_LOCATION = "定位";

             XWGrid xwGrid = null;

            public Location(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }

            #region ICondition 成员

            public string[] GetControlItemsName()
            {
                return new string[] { STRING_LOCATION };
            }

            public ConditionDelegate DisplayCondition(string name)
            {
                // Any name other than the single location entry throws NotImplementedException.
                if (name == STRING_LOCATION) return new ConditionDelegate(LocationIsVisible);
                throw new NotImplementedException(String.Format("未实现对项{0}的约束", name));
            }

            bool LocationIsVisible(object sender, EventArgs e)
            {
                return IsLocationVisible();
            }

            public bool IsLocationVisible()
            {
                // All three conditions are required, so an unfocused grid never shows the entry
                // even when locating is allowed.
                return xwGrid.AllowLocate && (xwGrid.CurrentPageLocate || xwGrid.IsMemoryPager) && xwGrid.HasFocus;
            }


            #endregion

            #region ICondition 成员

            /// <summary>
            /// Only a null or empty name yields the single top-level entry; any other name yields
            /// an empty dictionary.
            /// </summary>
            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> dic = new Dictionary<string, ItemMessage>();
                if (String.IsNullOrEmpty(name))
                {
                    dic.Add(STRING_LOCATION, new ItemMessage() { Handler = LocationClick });
                    return dic;
                }
                return dic;
            }
            #endregion

            void LocationClick(object sender, EventArgs e)
            {
                try
                {
                    // The locate dialog gets the grid itself, so it works against the grid's
                    // current rows and columns.
                    GridLocateAction act = new GridLocateAction(xwGrid);
                    act.ExecuteModal();
                }
                catch (Exception ex)
                {
                    MsBox.Show(ex.Message);
                }
            }
            #region IPopupMenuItem 成员

            /// <summary>
            /// The location entry always begins a new menu group.
            /// </summary>
            public bool IsBeginGroup(string name)
            {
                return true;
            }

            #endregion
        }
    }
}
