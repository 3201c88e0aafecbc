/*
 * Adds the grid's right-click display-style entry. It is visible only for a focused grid whose
 * selected column is neither a multi-select nor a check-box column. A null or empty name gives a
 * single top-level entry with no handler. Any other name is passed to TextAlignChildMenuItemList,
 * which fills the child entries into the same dictionary.
 */
using System;
using System.Collections.Generic;

using Galbenia.Common;
namespace Galbenia.Windows.Controls
{
    partial class XWGrid
    {
        /// <summary>
        /// 显示风格
        /// </summary>
        public partial class ShowStyle : XWGrid.ICondition, XWGrid.IPopupMenuItem
        {
            const string STRING_NORMALFORMAT = "普通格式";
            const string STRING_ACCOUNTFORMAT = "会计格式";
            const string STRING_ZEROPOSTFIXFORMAT = "末位补零式";
            const string STRING_UPPERCASEFORMAT = "大写式";
            const string STRING_SEMICOLONFORMAT = "千分号格式";
            const string STRING_LEFT = "左对齐";
            const string STRING_MIDDLE = "居中";
            const string STRING_RIGHT = "右对齐";

            XWGrid xwGrid = null;

            public ShowStyle(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }

            #region ICondition 成员

            /// <summary>
            /// Exactly one name is registered for this class, so DisplayCondition accepts only that
            /// name.
            /// </summary>
            public string[] GetControlItemsName()
            {
                return new string[] { STRING_SHOWSTYLE };
            }

            public ConditionDelegate DisplayCondition(string name)
            {
                if (name == STRING_SHOWSTYLE) return new ConditionDelegate(ShowStyleIsVisiable);
                throw new NotImplementedException(String.Format("未实现对项{0}的约束", name));
            }

            /// <summary>
            /// The type tests use "is", so subclasses of the multi-select and check-box column
            /// types are also excluded.
            /// </summary>
            bool ShowStyleIsVisiable(object sender, EventArgs e)
            {
                return !(xwGrid.SelectedColumn is MultiSelectColumn)
                    && !(xwGrid.SelectedColumn is CheckBoxColumn)
                    && xwGrid.HasFocus;
            }

            #endregion

            #region ICondition 成员

            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> dic = new Dictionary<string, ItemMessage>();
                if (String.IsNullOrEmpty(name))
                {
                    // The top-level entry has no Handler; any action comes from the child entries
                    // returned for a non-empty name.
                    dic.Add(STRING_SHOWSTYLE, new ItemMessage());
                    return dic;
                }
                else
                {
                    // Any non-empty name, whatever its value, gets the same list of child entries.
                    TextAlignChildMenuItemList(dic);
                    return dic;
                }
            }
            #endregion
        }
    }
}
