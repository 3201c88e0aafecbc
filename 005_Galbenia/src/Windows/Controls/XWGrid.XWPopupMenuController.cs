/*
 * Connects the grid's context-menu entries to the conditions that decide whether they are shown.
 * At construction, every name each ICondition reports is registered against that condition in a
 * DisplayConditionCollection. Later visibility queries by entry name are answered by that
 * collection.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// xwGrid的右键菜单控制器
        /// </summary>
        internal class XWPopupMenuController
        {
            XWGrid xwGrid;
            DisplayConditionCollection displayCondition;
            List<XWGrid.ICondition> conditions;

            public XWPopupMenuController(List<XWGrid.ICondition> list, XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
                conditions = list;
                RegisterCondition();
            }

            /// <summary>
            /// The collection is created before the null check, so a controller built with a null
            /// list still answers queries and simply has nothing registered.
            /// </summary>
            private void RegisterCondition()
            {
                displayCondition = new DisplayConditionCollection();
                if (conditions == null) return;

                foreach (XWGrid.ICondition condition in conditions)
                {
                    string[] items = condition.GetControlItemsName();
                    // A condition with several names, such as the filter menu's two entries, is
                    // registered once for each name.
                    foreach (string item in items)
                    {
                        displayCondition.RegisterCondition(item, condition);

                    }
                }
            }


            /// <summary>
            /// Returns the collection's result for that entry name.
            /// </summary>
            public bool GetMenuItemVisiable(string name)
            {
                return displayCondition.GetResult(name);
            }
        }
    }
}
