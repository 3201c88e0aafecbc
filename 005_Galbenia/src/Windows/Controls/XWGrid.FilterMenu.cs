/*
 * Supplies the grid's right-click entries for ordinary filtering and filtering by base
 * information: their visibility checks, their click handlers, and what the filter does to the
 * pager. Each name from GetControlItemsName is matched to a visibility delegate by
 * DisplayCondition and to a click handler by GetItem. An ordinary filter uses either the
 * filter-panel dialog or the grid's own Filter. A base-info filter opens a selection dialog for
 * the focused "$typeName$keyField" column. On confirm, the chosen keys either go to the pager as a
 * "BaseInfoFilter" state command, or become a LIKE expression sent through RefreshFilter and
 * recorded in LastFilters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Galbenia.Windows.Controls.IxveRix.UI;
using MsBox = Galbenia.Windows.Common.MessageBox;
using Galbenia.Windows.Common;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    partial class XWGrid
    {
        /// <summary>
        /// 过滤菜单
        /// </summary>
        public class FilterMenu : XWGrid.ICondition, XWGrid.IPopupMenuItem
        {
            /// <summary>
            /// The menu texts double as lookup keys in DisplayCondition and GetItem, so changing
            /// one of these public static fields at runtime changes which name both methods
            /// recognise.
            /// </summary>
            public static String STRING_FILTER = "过滤";
            public static String STRING_BASEINFO_FILTER = "基本信息过滤";

            /// <summary>
            /// The grid whose state drives every visibility check and whose pager receives every
            /// filter; it is set once in the constructor.
            /// </summary>
            XWGrid xwGrid = null;

            public FilterMenu(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }

            #region ICondition 成员

            public string[] GetControlItemsName()
            {
                return new string[] { STRING_FILTER, STRING_BASEINFO_FILTER };
            }

            /// <summary>
            /// Only the two names from GetControlItemsName are accepted, and any other name throws
            /// NotImplementedException.
            /// </summary>
            public ConditionDelegate DisplayCondition(string name)
            {
                if (name == STRING_FILTER) return new ConditionDelegate(FilterIsVisible);
                else if (name == STRING_BASEINFO_FILTER)return new ConditionDelegate(BaseInfoFilterIsVisible);
                throw new NotImplementedException(String.Format("未实现对项{0}的约束", name));
            }
            //过滤condition
            bool FilterIsVisible(object sender, EventArgs e)
            {
                return IsFilterVisible();
            }

            /// <summary>
            /// Every clause must hold: filtering allowed, a memory pager or current-page filtering
            /// allowed, a pager present, the grid neither collapsing nor grouping, and the grid
            /// focused.
            /// </summary>
            public bool IsFilterVisible()
            {
                return xwGrid.allowFilter
                    && (xwGrid.IsMemoryPager || xwGrid.IsAllowCurrentPageFilterVisible())
                    && xwGrid.HasPager
                    &&xwGrid.XWGridState!= XWGridState.Collapsing
                    && xwGrid.XWGridState != XWGridState.Grouping
                    && xwGrid.HasFocus;
            }
            /// <summary>
            /// 基本信息过滤
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <returns></returns>
            bool BaseInfoFilterIsVisible(object sender, EventArgs e)
            {
                // The checks short-circuit left to right, so SelectedColumn is only read after the
                // state, number-column, permission and memory-pager checks pass, and Count only
                // after DataSource is known to be non-null.
                return xwGrid.XWGridState != XWGridState.Collapsing 
                    && xwGrid.XWGridState != XWGridState.Grouping
                    && !xwGrid.IsNumberColumn&&xwGrid.allowBaseInfoFilter
                    && xwGrid.IsMemoryPager
                    && AllowFocusedColumnBaseInfoFilter()
                    && xwGrid.AllowBaseInfoExpand(xwGrid.SelectedColumn.ColumnName)
                    && xwGrid.HasFocus && xwGrid.DataSource != null
                    && (xwGrid.DataSource).Count > 0
                    && xwGrid.HasPager;
            }
            private bool AllowFocusedColumnBaseInfoFilter()
            {
                // Only columns whose name starts with '$' take part in base-info filtering; every
                // other column returns false here.
                if (xwGrid.SelectedColumn.ColumnName[0] != '$') return false;
                else
                {
                    string t = xwGrid.SelectedColumn.ColumnName;
                    // Splitting "$Dept$code" on '$' gives ["", "Dept", "code"], so index 1 is the
                    // type name and index 2 is the key field.
                    string typeName = t.Split('$')[1];
                    string keyField = xwGrid.SelectedColumn.ColumnName.Split('$')[2];
                    Galbenia.Windows.Controls.Column colw = xwGrid.FindColumn(xwGrid.GetXWBaseInfoColumnName(typeName, keyField));
                    // When the grid has no matching base-info column, the filter is allowed by
                    // default; otherwise that column's AllowBaseInfoFilter setting decides.
                    if (colw == null)
                    {
                        return true;
                    }
                    else
                    {
                        bool value = (colw as XWBaseInfoColumn).AllowBaseInfoFilter;
                        return value;
                    }

                }
            }

            #endregion

            #region ICondition 成员


            /// <summary>
            /// Only a null or empty name produces entries, and both top-level items are then added
            /// together; any other name yields an empty dictionary.
            /// </summary>
            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> dic = new Dictionary<string, ItemMessage>();
                if (String.IsNullOrEmpty(name))
                {
                    dic.Add(STRING_FILTER, new ItemMessage() { Handler = DoFilterClick });
                    dic.Add(STRING_BASEINFO_FILTER, new ItemMessage() { Handler = DoBaseInfoFilterClick });
                    return dic;
                }
                return dic;
            }
            #endregion

            //过滤
            void DoFilterClick(object sender, EventArgs e)
            {
                DoFilter();
            }
            void DoFilter()
            {
                // The filter panel is used when the grid asks for it or the client settings
                // default to the strong filter; otherwise the grid's own Filter runs.
                if (xwGrid.UseFilterPanel || XWClientSettings.UseDefaultStrongFilter)
                {
                    FilterEx();
                    // isFirstFilter is cleared after either path has run. On the older path it is
                    // cleared only if Filter did not throw.
                    xwGrid.isFirstFilter = false;
                }
                else
                {
                    try
                    {
                        //原来的过滤
                        xwGrid.Filter();
                        xwGrid.isFirstFilter = false;
                    }
                    catch (Exception ex)
                    {
                        MsBox.Show(ex.Message);
                    }
                }
            }

            void FilterEx()
            {
                // The dialog starts from the grid's columns and from lastExFilter, so the previous
                // panel filter is shown again.
                GridFilterExAction action = new GridFilterExAction(xwGrid.Columns, xwGrid.lastExFilter);

                action.ExecuteModal();
                // The Ok handler passes the filter built in the dialog to the grid's FilterEx.
                action.Form.Ok += delegate(object sender, System.ComponentModel.CancelEventArgs e)
                {
                    xwGrid.FilterEx(action.Filter);
                };
            }

            /// <summary>
            /// 基本信息过滤
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            void DoBaseInfoFilterClick(object sender, EventArgs e)
            {
                // The column name is expected to have at least three '$'-separated parts; the menu
                // item's text becomes the dialog title.
                string columnName = xwGrid.SelectedColumn.ColumnName;
                string typeName = columnName.Split('$')[1];
                string keyField = columnName.Split('$')[2];
                string text = (sender as MenuItem).Text;

                BaseInfoFilterAction action = new BaseInfoFilterAction();
                if (XWClientSettings.BaseInfoFilterDefaultPagerPageSize > 0)
                {
                    action.Form.grid.PagerPageSize =
                        XWClientSettings.BaseInfoFilterDefaultPagerPageSize;
                }
                // The grid's own page size is applied after the client-wide one, so it wins when
                // both are positive. For example, a client setting of 50 and a grid setting of 20
                // give 20; zero or negative values leave the previous size.
                if (xwGrid.BaseInfoFilterDefaultPagerPageSize > 0)
                {
                    action.Form.grid.PagerPageSize =
                        xwGrid.BaseInfoFilterDefaultPagerPageSize;
                }
                action.PageParams["pagerID"] = xwGrid.Pager.ID;
                action.PageParams["typeName"] = typeName;
                action.PageParams["keyField"] = keyField;
                // RootLayerIdLength is looked up per type name in BaseColumnRootLengthInfos.
                action.PageParams["RootLayerIdLength"] =  xwGrid.BaseColumnRootLengthInfos.GetValue<int>(typeName);
                action.PageParams["title"] = text;
                // DoSetFilterClick is attached before the modal dialog runs, so it handles the
                // user's confirmation; any exception from the dialog is shown in a message box.
                action.Form.Ok += new EventHandler<System.ComponentModel.CancelEventArgs>(DoSetFilterClick);

                try
                {
                    action.ExecuteModal();
                }
                catch (Exception ex)
                {
                    MsBox.Show(ex.Message);
                }
            }

            /// <summary>
            /// The sender must be the BaseInfoFilterForm, because its grid's selected rows supply
            /// the keys.
            /// </summary>
            internal void DoSetFilterClick(object sender, EventArgs e)
            {
                string columnName = xwGrid.SelectedColumn.ColumnName;
                string typeName = columnName.Split('$')[1];
                string keyField = columnName.Split('$')[2];
                BaseInfoFilterForm Form = sender as BaseInfoFilterForm;
                System.Collections.IList selecteditems = Form.grid.SelectedItems;
                // An empty selection throws AbortException with a message asking the user to pick
                // at least one entry or close the dialog.
                if (selecteditems.Count < 1)
                {
                    throw new Galbenia.Common.AbortException("请至少选择一条基本信息或者关闭!");
                }
                string[] values = new string[selecteditems.Count];
                int i = 0;
                IDictionary<string, string> dic = new Dictionary<string, string>();
                // Each row's key-field value becomes a filter key and its "name" value the display
                // text. Duplicate keys keep the last name in dic but stay repeated in values.
                foreach (HashObject ho in selecteditems)
                {
                    string key = ho[keyField].ToString();

                    dic[key] = ho["name"].ToString();
                    values[i] = key;
                    i++;
                }
                // The server's base-info setting "UseKeyId" for this type chooses the route: true
                // sends the raw keys to the pager as a state command, false builds a LIKE filter
                // from them.
                bool useKeyId = xwGrid.GetServerBaseInfo(typeName).GetValue<bool>("UseKeyId");

                if (useKeyId) DoBaseInfoFilterWidthKeyId(typeName, keyField, values);
                else DoSetFilter(true, dic);
            }
            /// <summary>
            /// The keys go to the pager under Data.KeyValues inside a "BaseInfoFilter" command, and
            /// the pager's RefreshState applies them.
            /// </summary>
            private void DoBaseInfoFilterWidthKeyId(string typeName, string keyField, Object[] values)
            {
                IHashObject message = new HashObject();
                IHashObject data = new HashObject();
                message["Command"] = "BaseInfoFilter";
                message["Data"] = data;
                data["TypeName"] = typeName;
                data["KeyField"] = keyField;
                data["KeyValues"] = values;
                xwGrid.Pager.RefreshState(message);
            }
            private void DoSetFilter(bool isSet, IDictionary<string, string> values)
            {
                string columnName = xwGrid.SelectedColumn.ColumnName;
                string keyField = columnName.Split('$')[2];
                Galbenia.Windows.Controls.Primitives.FilterItem fi = new Galbenia.Windows.Controls.Primitives.FilterItem();
                fi.dataField = null;
                // With isSet false the filter value is null, which clears the base-info condition;
                // this file only calls it with true.
                fi.value = isSet ? GetLikeExpr(keyField, values.Keys) : null;

                fi.type = Galbenia.Windows.Controls.Primitives.DataFilterType.ModularMatch;
                // LastFilters is cleared on every call, so it holds at most this one base-info
                // entry afterwards.
                xwGrid.LastFilters.Clear();
                if (isSet)
                {
                    Galbenia.Windows.Controls.Primitives.FilterParams fp = new Galbenia.Windows.Controls.Primitives.FilterParams();
                    fp.dataField = fi.dataField;
                    fp.value = fi.value;
                    fp.type = fi.type;
                    string typeDisplayName = xwGrid.GetTypeDisplayName(columnName.Split('$')[1]);

                    string fullname = GetDisplayFullname(values);
                    // The display text combines the type's display name with the comma-joined
                    // names, for example "按【部门:A,B】过滤".
                    fp.displayText = string.Format("按【{0}:{1}】过滤", typeDisplayName, fullname);
                    xwGrid.LastFilters.Add(fp);
                }
                IHashObject message = new HashObject();
                // The filter is sent as a single-item list with append set to false.
                message["items"] = new Object[] { fi };
                message["append"] = false;
                xwGrid.Pager.RefreshFilter(message);
            }

            /// <summary>
            /// Joins the names with commas and trims the trailing comma: {"01":"A","02":"B"} gives
            /// "A,B", and an empty dictionary gives an empty string.
            /// </summary>
            private static string GetDisplayFullname(IDictionary<string, string> values)
            {
                string retValue = string.Empty;
                foreach (KeyValuePair<string, string> kvp in values)
                {
                    retValue += kvp.Value + ",";
                }
                if (!string.IsNullOrEmpty(retValue))
                {
                    retValue = retValue.Substring(0, retValue.Length - 1);
                }
                return retValue;
            }

            /// <summary>
            /// Each key becomes a prefix match joined by " or ": field "code" with keys 01 and 02
            /// gives "code LIKE '01%' or code LIKE '02%'". No keys give an empty string.
            /// </summary>
            private string GetLikeExpr(string dataField, ICollection<string> values)
            {
                StringBuilder exprs = new StringBuilder();
                foreach (string key in values)
                {
                    if (exprs.Length > 0)
                    {
                        exprs.Append(" or ");
                    }
                    // Single quotes in a key are doubled so the key stays inside the quoted
                    // literal; O'B becomes 'O''B%'. A null key is formatted as empty, giving a
                    // pattern that matches any value.
                    exprs.Append(string.Format("{0} LIKE '{1}%'", dataField, key == null ? key : key.Replace("'", "''")));
                }
                return exprs.ToString();
            }
            #region IPopupMenuItem 成员

            /// <summary>
            /// Filter entries never start a new menu group.
            /// </summary>
            public bool IsBeginGroup(string name)
            {
                return false;
            }

            /// <summary>
            /// 过滤
            /// </summary>
            public void Filter()
            {
                DoFilter();
            }
            #endregion
        }
    }
}
