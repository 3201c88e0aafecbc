/*
 * Builds and handles the XWGrid right-click menu entries for the selected column. ShowStyle lists
 * the alignment choices, plus number-format choices for qualifying number columns, and it applies
 * and saves the one picked. ColumnHandler provides the column entries (hide, add, update, freeze
 * and unfreeze) with a visibility test for each. It also builds the add-column submenu from hidden
 * grid columns and from fields of base-info datasets, and routes a clicked entry back to the grid.
 * The names returned by GetControlItemsName are the ones DisplayCondition accepts and
 * GetItem(null) lists. Both classes read the grid's SelectedColumn, so a column must be selected
 * when these methods run.
 */
using System.Windows;
using System;
using System.Windows.Controls;
using Galbenia.Collections;
using C = System.Collections;
using Galbenia.IxveRix.Script.Proxy;
using Galbenia.Windows.Common;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 为设置简单提供的菜单
        /// </summary>
        public partial class ShowStyle : ICondition, IPopupMenuItem
        {
            /// <summary>
            /// 快捷菜单的标题
            /// </summary>
            public static string STRING_SHOWSTYLE = "对齐方式和显示格式";

            /// <summary>
            /// Fills the alignment submenu with one entry per alignment title, then appends the
            /// number-format entries when the selected column qualifies.
            /// </summary>
            private void TextAlignChildMenuItemList(Dictionary<string, ItemMessage> list)
            {
                // The title order matters: an entry's position is compared with the column's
                // TextAlign value, and the click handler maps each title back to an alignment.
                string[] TEXTALIGNTITLES = { STRING_LEFT, STRING_MIDDLE, STRING_RIGHT };
                int i = 0;
                foreach (string s in TEXTALIGNTITLES)
                {
                    // The entry for the alignment the column already has is disabled. For example,
                    // if TextAlign converts to 1, the second title (STRING_MIDDLE) is greyed out
                    // and the other two stay enabled.
                    list.Add(s, new ItemMessage() { Handler = _DoColumnTextAlign, IsEnable = ((int)xwGrid.SelectedColumn.TextAlign != i) });
                    i++;
                }
                bool selectedIsDiyCaption = xwGrid.SelectedColumn.ColumnName[0] == '$';
                // Number formats are offered only for an XWNumberColumn with a non-empty TypeName.
                // Both the grid-level and the column-level AllowDisplayNumberFormat flags must
                // also be true.
                if (xwGrid.SelectedColumn is XWNumberColumn && !string.IsNullOrEmpty((xwGrid.SelectedColumn as XWNumberColumn).TypeName)
                    && xwGrid.allowDisplayNumberFormat && (xwGrid.SelectedColumn as XWNumberColumn).AllowDisplayNumberFormat)
                {
                              // The format entries go into the same dictionary as the alignment
                              // entries, so all titles in both groups must be distinct keys.
                              NumberDisplayChildMenuItemList(list);
                }
            }

            /// <summary>
            /// Maps the clicked entry's text back to an alignment and applies it to the selected
            /// column through the grid. Text that matches none of the three titles changes nothing.
            /// </summary>
            private void _DoColumnTextAlign(object sender, EventArgs e)
            {
                string menuName = (sender as MenuItem).Text;
                if (menuName == STRING_LEFT) xwGrid.ConfigColumnTextAlign(xwGrid.SelectedColumn, HorizontalAlignment.Left);
                if (menuName == STRING_MIDDLE) xwGrid.ConfigColumnTextAlign(xwGrid.SelectedColumn, HorizontalAlignment.Center);
                if (menuName == STRING_RIGHT) xwGrid.ConfigColumnTextAlign(xwGrid.SelectedColumn, HorizontalAlignment.Right);
            }

            /// <summary>
            /// Adds one entry per number format to the dictionary shared with the alignment
            /// entries.
            /// </summary>
            private void NumberDisplayChildMenuItemList(Dictionary<string,ItemMessage> list)
            {
                IList<MenuItem> temp = new List<MenuItem>();
                // The position of each title must match the integer value of the XWNumberFormat
                // member it stands for, because enablement compares the position with
                // column.NumberFormat.
                string[] NumberFormat = { "普通格式", "会计格式", "末位补零式", "大写式", "千分号格式" };
                int i = 0;
                XWNumberColumn column = xwGrid.SelectedColumn as XWNumberColumn;
                foreach (string title in NumberFormat)
                {
                    // The entry for the column's current format is disabled. The first title
                    // starts a new group, which separates the format entries from the alignment
                    // entries above them.
                    list.Add(title, new ItemMessage() { Handler = _DoColumnDisplayFormat, IsEnable = (int)(column.NumberFormat) != i && !string.IsNullOrEmpty(column.TypeName),IsBeginGroup = (title == "普通格式") });
                    i++;
                }
            }

            /// <summary>
            /// Applies the chosen number format to the selected column, then saves the format
            /// together with the column's digit count.
            /// </summary>
            private void _DoColumnDisplayFormat(object sender, EventArgs e)
            {
                // The digit count is read before the format changes, so switching formats keeps
                // the column's current number of digits.
                int digits = xwGrid.GetNumberConfigDigits((object)xwGrid.SelectedColumn as XWNumberColumn);
                string menuname = (sender as MenuItem).Text;
                // Stays Normal when the text matches no case. In that case no format is applied,
                // but Normal is still saved.
                XWNumberFormat number = XWNumberFormat.Normal;
                switch (menuname)
                {
                    case "普通格式":
                        xwGrid.ConfigNumbeColumnFormat(xwGrid.SelectedColumn, XWNumberFormat.Normal, digits);
                        break;
                    case "会计格式":
                        xwGrid.ConfigNumbeColumnFormat(xwGrid.SelectedColumn, XWNumberFormat.Account,digits);
                        number = XWNumberFormat.Account;
                        break;
                    case "末位补零式":
                        xwGrid.ConfigNumbeColumnFormat(xwGrid.SelectedColumn, XWNumberFormat.ZeroPostfix, digits);
                        number = XWNumberFormat.ZeroPostfix;
                        break;
                    case "大写式":
                        xwGrid.ConfigNumbeColumnFormat(xwGrid.SelectedColumn, XWNumberFormat.UpperCase, digits);
                        number = XWNumberFormat.UpperCase;
                        break;
                    case "千分号格式":
                        xwGrid.ConfigNumbeColumnFormat(xwGrid.SelectedColumn, XWNumberFormat.Semicolon, digits);
                        number = XWNumberFormat.Semicolon;
                        break;
                }
                // Saving runs after the grid has been reconfigured, so the stored values match
                // what is now displayed.
                SaveNumberFormat(xwGrid.SelectedColumn as XWNumberColumn, number, digits);
            }

            /// <summary>
            /// Packs the format, the digit count and the column's DataField into a hash object and
            /// hands it to the column to save.
            /// </summary>
            private void SaveNumberFormat(XWNumberColumn column, XWNumberFormat format, int digits)
            {
                IHashObject hash = new HashObject();
                hash.Add("NumberFormat", format);
                hash.Add("Digits", digits);
                hash.Add("DataField", column.DataField);
                column.SaveNumberFormat(hash);
            }

            #region IPopupMenuItem 成员

            /// <summary>
            /// 该菜单是否被设置在分割线的下方
            /// </summary>
            public bool IsBeginGroup(string name) { return true; }

            #endregion
        }

        /// <summary>
        /// 设置XWGrid的右键菜单的行为
        /// </summary>
        public partial class ColumnHandler : ICondition, IPopupMenuItem
        {
            //菜单项目名称列表
            private List<string> listItem = null;
            //存储项目在菜单中的次数
            Dictionary<string, int> textDictionary = new Dictionary<string, int>();

            //目标控件
            private XWGrid xwGrid = null;

            /// <summary>
            /// Read once, when the handler is created. When it is true, the add-column submenu
            /// groups its entries into submenus: hidden grid columns go under "其他" and base-info
            /// fields go under each dataset's display name.
            /// </summary>
            private bool addColumnClassify = XWClientSettings.XWGridAddColumnClassify;

            /// <summary>
            /// The order of the five names here is the order GetControlItemsName returns them in.
            /// </summary>
            public ColumnHandler(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
                listItem = new List<string>();
                listItem.Add(STRING_HIDE_COLUMN);
                listItem.Add(STRING_ADD_COLUMN);
                listItem.Add(STRING_UPDATE_COLUMN);
                listItem.Add(STRING_LOCK_COLUMN);
                listItem.Add(STRING_CANCELLOCK_COLUMN);
            }

            public string[] GetControlItemsName()
            {
                return listItem.ToArray();
            }

            /// <summary>
            /// Returns the visibility predicate for a top-level item name. A name outside the five
            /// known items throws NotImplementedException.
            /// </summary>
            public ConditionDelegate DisplayCondition(string name)
            {
                if (name == STRING_HIDE_COLUMN) return HideColumnIsVisible;

                else if (name == STRING_ADD_COLUMN) return AddColumnIsVisible;

                else if (name == STRING_UPDATE_COLUMN) return UpdateColumnIsVisible;

                else if (name == STRING_LOCK_COLUMN) return LockColumnIsVisible;

                else if (name == STRING_CANCELLOCK_COLUMN) return CancelLockColumnIsVisible;

                else throw new NotImplementedException(string.Format("未实现对项{0}的约束", name));
            }

            /// <summary>
            /// 列是否被允许隐藏
            /// </summary>
            /// <returns></returns>
            public bool IsHideColumnVisible()
            {
                // Hiding is allowed only for a column that is not frozen and is not the row-delete
                // column, and only when both the grid and the column allow hiding.
                return !xwGrid.SelectedColumn.IsFrozen && xwGrid.allowHideColumn && xwGrid.SelectedColumn.AllowHide && !(xwGrid.SelectedColumn is RowDeleteColumn);
            }

            /// <summary>
            /// 列是否被允许冻结
            /// </summary>
            /// <returns></returns>
            public bool IsLockColumnVisible()
            {
                // Freezing needs all of the following: the selected column is not already frozen,
                // it is not dynamic, it has no parent column, and GetAllowFrozen accepts it. The
                // grid must also have no merged cells, must have focus, and must allow freezing.
                return !xwGrid.SelectedColumnIsFrozened 
                    && !xwGrid.SelectedColumn.IsDynamic 
                    && !xwGrid.HasCellMerge 
                    && xwGrid.SelectedColumn.Parent == null 
                    && GetAllowFrozen(xwGrid.SelectedColumn) 
                    && xwGrid.HasFocus 
                    && xwGrid.allowFrozen;
            }

            /// <summary>
            /// 是否可以取消冻结列
            /// </summary>
            /// <returns></returns>
            public bool IsCancelLockColumnVisible()
            {
                // Unfreezing needs the selected column to be frozen, at least one frozen column in
                // the grid, grid focus, and freezing allowed on the grid.
                return xwGrid.SelectedColumnIsFrozened && xwGrid.FrozenColumnCount > 0 && xwGrid.HasFocus && xwGrid.allowFrozen;
            }

            /// <summary>
            /// 控制菜单“隐藏列”是否可见
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <returns></returns>
            private bool HideColumnIsVisible(object sender, EventArgs e)
            {
                return IsHideColumnVisible();
            }

            /// <summary>
            /// 控制菜单“添加列”是否可见
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <returns></returns>
            private bool AddColumnIsVisible(object sender, EventArgs e)
            {
                // The final check builds the whole add-column submenu, which also clears
                // textDictionary, just to see that it is not empty. Because && short-circuits,
                // this build happens only when the cheaper checks before it pass.
                return !xwGrid.SelectedColumn.IsFrozen
                    && xwGrid.allowAddColumn
                    && xwGrid.SelectedColumn.AllowAddColumn
                    && !(xwGrid.SelectedColumn is RowDeleteColumn)
                    && GetItem(STRING_ADD_COLUMN).Count > 0;
            }

            /// <summary>
            /// 控制菜单“更新列”是否可见
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <returns></returns>
            private bool UpdateColumnIsVisible(object sender, EventArgs e)
            {
                // Always returns false, so the update item is hidden whenever this condition is
                // consulted.
                return false;
            }

            /// <summary>
            /// 控制菜单“冻结列”是否可见
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <returns></returns>
            private bool LockColumnIsVisible(object sender, EventArgs e)
            {
                return IsLockColumnVisible();
            }

            /// <summary>
            /// 控制菜单“取消冻结”是否可见
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <returns></returns>
            private bool CancelLockColumnIsVisible(object sender, EventArgs e)
            {
                return IsCancelLockColumnVisible();
            }

            /// <summary>
            /// 获取项的所有子项
            /// </summary>
            /// <param name="name">项</param>
            /// <returns></returns>
            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                // A null or empty name returns the five top-level entries. STRING_ADD_COLUMN
                // returns the add-column submenu. Any other name returns an empty dictionary.
                Dictionary<string, ItemMessage> list = new Dictionary<string, ItemMessage>();
                
                //隐藏列
                if (string.IsNullOrEmpty(name))
                {
                    // The add-column entry below has no handler, because its content comes from a
                    // second GetItem call with its name.
                    list.Add(STRING_HIDE_COLUMN, new ItemMessage() { Handler = HideColumnClick });

                    //添加列子项 
                    list.Add(STRING_ADD_COLUMN, new ItemMessage());

                    //更新                   
                    list.Add(STRING_UPDATE_COLUMN, new ItemMessage() { Handler = UpdateColumnClick });

                    //冻结列
                    list.Add(STRING_LOCK_COLUMN, new ItemMessage() { Handler = LockColumnClick });

                    //取消冻结
                    list.Add(STRING_CANCELLOCK_COLUMN,new ItemMessage(){ Handler = CaneclLockColumnClick});
                    return list;
                }
                else if (name == STRING_ADD_COLUMN)
                {
                    // The caption counts are reset on each rebuild, so numeric suffixes start
                    // again from the captions seen in this build only.
                    textDictionary.Clear();
                    DisplayNewColumnList(list);
                }
                return list;
            }

            /// <summary>
            /// 构造“新建列”里的菜单
            /// </summary>
            /// <param name="list"></param>
            private void DisplayNewColumnList(Dictionary<string, ItemMessage> list)
            {
                // Holds the base-info dataset configurations, keyed by dataset name. When it is
                // null, the second phase below adds nothing.
                HashObject baseInfoConfigs = xwGrid.BaseInfoConfigs;

                // Collects hidden grid columns separately so that, with classification on, they
                // can be nested under one "其他" submenu.
                Dictionary<string, ItemMessage> differentCol = new Dictionary<string, ItemMessage>();

                //当前列
                foreach (Column column in xwGrid.HidedColumns)
                {
                    // A column whose name starts with '$' is kept only if it has configured
                    // display captions and is not an XWNumberColumn. Reading ColumnName[0]
                    // requires every hidden column to have a non-empty name.
                    if (column.ColumnName[0] == '$' &&
                        (!xwGrid.IsConfigDisplayCations(column.ColumnName) ||  (column is XWNumberColumn)))
                        continue;

                    // 过滤掉有子数据集的列
                    if (xwGrid.AllowBaseInfoExpand(column.ColumnName) && !column.IsDiyCol) continue;

                        //设计器过滤列宽为0的或者列设置为不显示
                    if (xwGrid.isDistributing && !column.DesignVisible && column.IsDynamic) continue;                        
                    
                    // A column without a display caption cannot be a menu key, so it is left out.
                    if (string.IsNullOrEmpty(column.DisplayCaption)) continue;

                    MenuItem item = new MenuItem();
                    item.Text = column.DisplayCaption;
                    //默认菜单项的的名称为该菜单项所被分配的列
                    MenuItemTag itemTag = new MenuItemTag(item);
                    itemTag.Column = column;

                    item.Tag = itemTag;
                    ItemMessage itemMessage = new ItemMessage();
                    itemMessage.Handler = new EventHandler(_DoAddColumnClick);
                    itemMessage.Tag = itemTag;

                    if (addColumnClassify)
                    {
                        // CheckSameCaption may append a digit to item.Text, so the Add on the next
                        // line uses the possibly renamed text as its key.
                        CheckSameCaption(differentCol, column, item);
                        differentCol.Add(item.Text, itemMessage);
                    }
                    else
                    {
                        CheckSameCaption(list, column, item);
                        list.Add(item.Text, itemMessage);
                    }
                }

                // A "其他" entry that is already present is replaced, not merged, with the collected
                // hidden columns.
                if (addColumnClassify && differentCol.Count > 0)
                {
                    if (list.ContainsKey("其他")) list["其他"] = new ItemMessage() { SubItemList = differentCol };
                    else list.Add("其他", new ItemMessage() { SubItemList = differentCol });
                }

                //添加其它附属信息数据集的相关字段
                ArrayList keyList = new ArrayList();
                // Maps each base-info column name to the display index of the first grid column
                // seen for it. This keeps one entry per dataset and key field.
                IDictionary<string, string> dicCaption = new Dictionary<string, string>();
                // Maps a display index, as a string, to a base-info column name. The second loop
                // uses it to find the name again.
                IHashObject subColumns = new HashObject();
                // Second phase: finds each grid column that links to a base-info dataset, so that
                // the dataset's fields can be offered.
                foreach (Column column in xwGrid.ColumnsInternal)
                {
                    Column col = column;
                    int displayIndex = col.DisplayIndex;
                    //非动态列或者是自定义DIY的直接略过
                    if (col.ColumnName[0] != '$' || col.IsDiyCol) continue;
                    //只显示可以扩展的子数据集的字段
                    if (!xwGrid.AllowBaseInfoExpand(col.ColumnName)) continue;
                    //设计器过滤列宽为0的或者列设置为不显示
                    if (!col.DesignVisible && !col.SaveInitConfig) continue;
                    // Splitting "$A$B$C" on '$' gives "", "A", "B", "C", so element 1 is the
                    // dataset name and element 2 is the key field. A '$' column name needs at
                    // least two '$' separators, or this line throws.
                    string baseInfoColumnName = xwGrid.GetXWBaseInfoColumnName(col.ColumnName.Split('$')[1], col.ColumnName.Split('$')[2]);
                    if (!dicCaption.ContainsKey(baseInfoColumnName))
                    {
                        dicCaption.Add(baseInfoColumnName, displayIndex.ToString());
                        // keyList keeps the order in which datasets were first met, and that order
                        // is the order their fields are added to the menu.
                        keyList.Add(displayIndex);

                        if (!subColumns.ContainsKey(displayIndex.ToString()))
                        {
                            subColumns.Add(displayIndex.ToString(), baseInfoColumnName);
                        }
                        else
                        {
                            subColumns[displayIndex.ToString()] = baseInfoColumnName;
                        }
                    }

                }
                foreach (object objKey in keyList)
                {
                    // Each key is the display index recorded in the first loop.
                    int key = (int)objKey;
                    string dataField = subColumns[key.ToString()].ToString();
                    // The base-info column name is split the same way, with the dataset name
                    // expected at index 1.
                    string[] str = dataField.Split('$');
                    // A dataset with no configuration contributes no menu entries.
                    if ((baseInfoConfigs == null) || (!baseInfoConfigs.ContainsKey(str[1]))) continue;
                    HashObject baseInfoConfig = baseInfoConfigs.GetValue<HashObject>(str[1]);
                    // Looks up the column by using the stored DisplayIndex as its position in
                    // ColumnsInternal.
                    Column column = xwGrid.ColumnsInternal[key] as Column;
                    if (addColumnClassify && !column.IsDiyCol)
                    {
                        Dictionary<string, ItemMessage> subGroup = new Dictionary<string, ItemMessage>();
                        // The dataset's DisplayName becomes the submenu title, and a later dataset
                        // with the same DisplayName replaces the earlier group.
                        string displayName = baseInfoConfig.GetValue<string>("DisplayName");
                        AddBaseInfoMenuItem(dataField, baseInfoConfig, subGroup);
                        if (subGroup.Count > 0)
                        {
                            if (!list.ContainsKey(displayName)) list.Add(displayName, new ItemMessage() { SubItemList = subGroup });
                            else list[displayName] = new ItemMessage() { SubItemList = subGroup };
                        }
                    }
                    else
                    {
                        // Without classification, or for a DIY column, the dataset's fields go
                        // straight into the add-column menu.
                        AddBaseInfoMenuItem(dataField, baseInfoConfig, list);
                    }
                }
            }

            /// <summary>
            /// 检查当前菜单文本是否存在相似文本
            /// 如果存在，添加菜单的顺序作为相似文本的菜单文本的后缀序号
            /// </summary>
            /// <param name="list"></param>
            /// <param name="column"></param>
            /// <param name="menuItem"></param>
            private static void CheckSameCaption(Dictionary<string, ItemMessage> list, Column column, MenuItem menuItem)
            {
                // When the text is already a key and the existing entry carries a MenuItemTag, the
                // first unused suffix from 1 to 9 is appended. For example, if "金额" and "金额1" are
                // both taken, the new text becomes "金额2". If the existing entry has no tag, the
                // text stays as it is.
                if (list.ContainsKey(menuItem.Text))
                {
                    ItemMessage message = list[menuItem.Text];
                    MenuItemTag tag = message.Tag as MenuItemTag;
                    if (tag == null) return;
                    // The same ColumnName under the same caption is treated as a duplicate column
                    // and raises InvalidCastException.
                    if (tag.ColumnName == column.ColumnName) throw new InvalidCastException(string.Format("存在重复的ColumnName：{0}", column.ColumnName));
                    for (int k = 1; k < 10; k++)
                    {
                        if (!list.ContainsKey(string.Format("{0}{1}", menuItem.Text, k)))
                        {
                            menuItem.Text = menuItem.Text + k;
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// 添加可能使用的菜单自身保存的列
            /// </summary>
            /// <param name="columnName"></param>
            /// <param name="baseInfoConfig"></param>
            /// <param name="list"></param>
            private void AddSaveConfigBaseInfoMenuItem(string columnName, HashObject baseInfoConfig, Dictionary<string, ItemMessage> list)
            {
                // Does the same work as AddBaseInfoMenuItem, but without the check that limits a
                // saved configured column to its listed captions. It accepts only a base-info
                // column name, which starts with '$'.
                if (!(columnName[0] == '$')) return;
                string dataSetName = columnName.Split('$')[1];
                //检查数据集里是否还包含该列
                if (!xwGrid.baseInfoKeyFields.ContainsKey(columnName)) return;
                //获得数据集的列信息
                if (!xwGrid.baseInfoFieldLists.ContainsKey(columnName)) return;
                HashObject ItemList = xwGrid.baseInfoFieldLists.GetValue<HashObject>(columnName);
                //添加列信息
                object[] columns = baseInfoConfig.GetValue<object[]>("DisplayFields");
                // Only the first entry actually added starts a new menu group.
                bool first = true;
                string displayCaptions, defaultCaptions;
                // When display captions are configured for the key field, they arrive as two
                // comma-separated lists: the field names and the captions at matching positions.
                bool isDisplay = xwGrid.IsDisplayCaptions(columnName.Split('$')[2], out displayCaptions, out defaultCaptions);
                foreach (HashObject d in columns)
                {
                    // In designer mode, the dataset that is currently being distributed
                    // contributes no entries.
                    if (xwGrid.isDistributing && dataSetName.Equals(xwGrid.distributingColumnName)) continue;
                    string ownKeyField = xwGrid.baseInfoKeyFields.GetValue<string>(columnName);

                    string type = d.GetValue<string>("DataField");

                    // Fields for which IsPermitConfig returns true are left out.
                    if (xwGrid.IsPermitConfig(dataSetName, type)) continue;

                    // A field counts as custom only when its IsCustomField flag is set and it also
                    // has a TypeName.
                    bool isCustomField = d.GetValue<bool>("IsCustomField") && (d.GetValue<string>("TypeName", null) != null);
                    string columnName1 = columnName;
                    string ownKeyField1 = ownKeyField;
                    // For a custom field, the field's own DataField becomes the key field,
                    // DisplayField becomes the type, and the base-info column name is rebuilt from
                    // them. The dataset's original key field is kept in ownKeyField1.
                    if (isCustomField)
                    {
                        ownKeyField = d.GetValue<string>("DataField");
                        type = d.GetValue<string>("DisplayField", string.Empty);
                        columnName1 = xwGrid.GetXWBaseInfoColumnName(dataSetName, ownKeyField);
                        
                        //如果该属性列已经在Grid中被现实，则跳过，目前不支持属性字段中的复用
                        if (xwGrid.IsVisibledColumn(dataSetName + ownKeyField, type))
                            continue;
                    }
                    else
                    {
                        // A standard field that is already shown adds nothing, but its caption is
                        // still counted. A new entry with that same caption then gets a numeric
                        // suffix.
                        if (xwGrid.IsVisibledColumn(ownKeyField, type))
                        {
                            ItemTextManager(textDictionary, xwGrid.FindColumn(ownKeyField + "_" + type).Caption);
                            continue;
                        }
                    }


                    // Standard fields need their base-info column to be expandable. Fields that
                    // IsDisableFields reports for this column are also left out.
                    if (!isCustomField && !xwGrid.AllowBaseInfoExpand(columnName1)) continue;
                    if (xwGrid.IsDisableFields(columnName1, type)) continue;
                    MenuItem item = new MenuItem();
                    string caption = d.GetValue<string>("Caption");
                    // The "(DisplayName)" prefix depends only on the IsCustomField flag, so it can
                    // appear on a field that has no TypeName and is handled as standard.
                    item.Text = (d.GetValue<bool>("IsCustomField") ? ("(" + baseInfoConfig.GetValue<string>("DisplayName") + ")") : "") + caption;
                    item.BeginGroup = first;
                    // Replaces the caption with the configured caption at the same position. For
                    // example, with field names "Code,Name" and captions "编号,名称", the type "Name"
                    // is at index 1 and gets "名称". The length check keeps a short caption list
                    // from going out of range.
                    if (isDisplay && xwGrid.IsExistString(type, displayCaptions) && !string.IsNullOrEmpty(defaultCaptions))
                    {
                        int index = Array.IndexOf(displayCaptions.Split(','), type);
                        if (defaultCaptions.Split(',').Length > index)
                            item.Text = defaultCaptions.Split(',')[index];
                    }
                    //用户自定义字段名
                    if (xwGrid.ConfigData != null)
                    {
                        // Captions the user renamed are stored under "ColumnsCaption", keyed
                        // "$dataset$keyfield$type". The first key that matches wins, and this step
                        // is skipped when IsConfigDisplayCations is true for that key.
                        HashObject temp = xwGrid.ConfigData.GetValue<HashObject>("ColumnsCaption", new HashObject());
                        foreach (KeyValuePair<string, object> s in temp)
                        {
                            string DataField = string.Format("${0}${1}${2}", dataSetName, ownKeyField, type);
                            if (xwGrid.IsConfigDisplayCations(DataField)) continue;
                            if (s.Key == DataField)
                            {
                                item.Text = s.Value.ToString();
                                break;
                            }
                        }
                    }
                    MenuItemTag itemTag = new MenuItemTag(item);

                    // The tag's ColumnName is the base-info column name plus "$" plus the field
                    // type. ConfigBaseInfoColVisible later splits it back into table, key field
                    // and type.
                    itemTag.ColumnName = string.Format("{0}${1}", columnName1, type);

                    itemTag.IsBaseInfoColumn = true;
                    itemTag.IsCustomField = isCustomField;
                    if (isCustomField)
                    {
                        // Custom fields also record the dataset's original key field, because
                        // ownKeyField now holds the field's own DataField.
                        itemTag.OwnKeyField = ownKeyField1;
                    }
                    //设计器不做处理
                    if (!xwGrid.isDistributing)
                    {
                        // Outside designer mode, an existing grid column for this base-info name
                        // gets its ReportField updated and is attached to the tag.
                        Column column = xwGrid.FindColumn(columnName1);
                        if (column != null)
                        {
                            column.ReportField = xwGrid.GetReportField(dataSetName, type);
                            itemTag.Column = column;
                        }
                    }
                    item.Tag = itemTag;
                    ItemMessage itemMessage = new ItemMessage();
                    itemMessage.Handler = _DoAddColumnClick;
                    itemMessage.Tag = itemTag;
                    itemMessage.IsBeginGroup = item.BeginGroup;
                    string text = item.Text;
                    // Suffixes repeated captions with how often they were seen before. For
                    // example, the first "名称" stays as it is, the second becomes "名称1" and the
                    // third "名称2". The count is always stored under the text without a suffix.
                    if (textDictionary.ContainsKey(text))
                    {
                        item.Text = item.Text + textDictionary[text];
                    }
                    ItemTextManager(textDictionary, text);
                    // Uses indexer assignment, so an entry with the same text replaces the earlier
                    // one instead of throwing.
                    list[item.Text] = itemMessage;

                    first = false;
                }
            }

            /// <summary>
            /// 添加附属信息数据集各个字段为菜单项
            /// </summary>
            /// <param name="columnName"></param>
            /// <param name="baseInfoConfig"></param>
            /// <param name="list"></param>
            private void AddBaseInfoMenuItem(string columnName, HashObject baseInfoConfig, Dictionary<string,ItemMessage> list)
            {
                // Adds the dataset's display fields to the given dictionary. It is called for each
                // dataset found by DisplayNewColumnList, and it uses textDictionary to give
                // repeated captions suffixes.
                if(!(columnName[0]=='$')) return;
                string dataSetName = columnName.Split('$')[1];
                //检查数据集里是否还包含该列
                if (!xwGrid.baseInfoKeyFields.ContainsKey(columnName)) return;
                //获得数据集的列信息
                if (!xwGrid.baseInfoFieldLists.ContainsKey(columnName)) return;
                HashObject ItemList = xwGrid.baseInfoFieldLists.GetValue<HashObject>(columnName);
                //添加列信息
                object[] columns = baseInfoConfig.GetValue<object[]>("DisplayFields");
                bool first = true;
                string displayCaptions, defaultCaptions;
                // Reads the field names and captions configured for the key field. For a saved
                // configured column, the field-name list also decides which fields appear.
                bool isDisplay = xwGrid.IsDisplayCaptions(columnName.Split('$')[2], out displayCaptions, out defaultCaptions);
                foreach (HashObject d in columns)
                {
                    if (xwGrid.isDistributing && dataSetName.Equals(xwGrid.distributingColumnName)) continue;
                    string ownKeyField = xwGrid.baseInfoKeyFields.GetValue<string>(columnName);

                    string type = d.GetValue<string>("DataField");

                     //重复的不显示
                    if (xwGrid.IsPermitConfig(dataSetName, type)) continue;


                    //检查是否保存过的显示菜单项
                    if (xwGrid.IsConfigSaveColumn(ownKeyField))
                    {
                        int index = Array.IndexOf(displayCaptions.Split(','), type);
                        if (index < 0)
                        {
                            first = false;
                            continue;
                        }
                    }


                    // A field counts as custom only when its IsCustomField flag is set and it also
                    // has a TypeName.
                    bool isCustomField = d.GetValue<bool>("IsCustomField") && (d.GetValue<string>("TypeName", null) != null);
                    string columnName1 = columnName;
                    string ownKeyField1 = ownKeyField;
                    // A custom field keys on its own DataField and shows its DisplayField. It is
                    // skipped if the grid already shows it under the dataset-prefixed key.
                    if (isCustomField)
                    {
                        ownKeyField = d.GetValue<string>("DataField");
                        type = d.GetValue<string>("DisplayField", string.Empty);
                        columnName1 = xwGrid.GetXWBaseInfoColumnName(dataSetName, ownKeyField );

                        if (xwGrid.IsVisibledColumn(dataSetName + ownKeyField, type))
                            continue;
                    }
                    else
                    {
                        // A standard field that is already visible only adds its caption to the
                        // counts, so a new entry with the same caption gets a suffix.
                        if (xwGrid.IsVisibledColumn(ownKeyField, type))
                        {
                            ItemTextManager(textDictionary, xwGrid.FindColumn(ownKeyField + "_" + type).Caption);
                            continue;
                        }
                    }


                    // Standard fields need an expandable base-info column. Fields that
                    // IsDisableFields reports are left out.
                    if (!isCustomField && !xwGrid.AllowBaseInfoExpand(columnName1)) continue;
                    if (xwGrid.IsDisableFields(columnName1, type)) continue;
                    MenuItem item = new MenuItem();
                    string caption = d.GetValue<string>("Caption");
                    // Custom fields show the dataset's DisplayName in parentheses before the field
                    // caption.
                    item.Text = (d.GetValue<bool>("IsCustomField") ?("("+ baseInfoConfig.GetValue<string>("DisplayName")+")"): "") + caption;
                    item.BeginGroup = first;
                    // Takes the configured caption at the same position as the type in the
                    // comma-separated field list, when that position exists in the caption list.
                    if (isDisplay && xwGrid.IsExistString(type, displayCaptions) && !string.IsNullOrEmpty(defaultCaptions))
                    {
                        int index = Array.IndexOf(displayCaptions.Split(','), type);
                        if(defaultCaptions.Split(',').Length > index)
                        item.Text = defaultCaptions.Split(',')[index];
                    }
                      //用户自定义字段名
                    if (xwGrid.ConfigData != null)
                    {
                        // Caption renames made by the user override the caption chosen above, and
                        // the first matching key wins.
                        HashObject temp = xwGrid.ConfigData.GetValue<HashObject>("ColumnsCaption", new HashObject());
                        foreach (KeyValuePair<string, object> s in temp)
                        {
                            string DataField = string.Format("${0}${1}${2}", dataSetName, ownKeyField, type);
                            //如果在配置表中设置了显示格式，就使用配置表中显示格式
                            if(xwGrid.IsConfigDisplayCations(DataField)) continue;
                            if (s.Key == DataField)
                            {
                                item.Text = s.Value.ToString();
                                break;
                            }
                        }
                    }
                    MenuItemTag itemTag = new MenuItemTag(item);
                  
                    // Stores "base-info column name$type" so the click handler can split out the
                    // table, key field and type.
                    itemTag.ColumnName = string.Format("{0}${1}", columnName1, type);

                    itemTag.IsBaseInfoColumn = true;
                    itemTag.IsCustomField = isCustomField;
                    if (isCustomField)
                    {
                        itemTag.OwnKeyField = ownKeyField1;
                    }
                    //设计器不做处理
                    if (!xwGrid.isDistributing)
                    {
                        Column column = xwGrid.FindColumn(columnName1);
                        if (column != null)
                        {
                            column.ReportField = xwGrid.GetReportField(dataSetName, type);
                            itemTag.Column = column;
                        }
                    }
                    item.Tag = itemTag;
                    ItemMessage itemMessage = new ItemMessage();
                    itemMessage.Handler = new EventHandler(_DoAddColumnClick);
                    itemMessage.Tag = itemTag;
                    itemMessage.IsBeginGroup = item.BeginGroup;
                    // The lookup and the count both use the text without a suffix, so suffixes
                    // rise 1, 2, 3 for repeated captions.
                    string text = item.Text;
                    if (textDictionary.ContainsKey(text))
                    {
                        item.Text = item.Text + textDictionary[text];
                    }
                    ItemTextManager(textDictionary, text);
                      // Indexer assignment overwrites any entry with the same text.
                      list[item.Text] = itemMessage;
                 
                    // Clears the group flag once an entry is added, so only the first added field
                    // begins a group.
                    first = false;
                }
            }
            /// <summary>
            /// Counts how many times each caption has been seen: the first sighting stores 1, and
            /// each later one adds 1.
            /// </summary>
            private static void ItemTextManager(Dictionary<string, int> textDictionary, string caption)
            {
                if (textDictionary.ContainsKey(caption))
                {
                    textDictionary[caption] = textDictionary[caption] + 1;
                }
                else
                {
                    textDictionary.Add(caption, 1);
                }
            }
            /// <summary>
            /// Runs when an add-column entry is clicked. The sender must be a menu item whose Tag
            /// is a MenuItemTag.
            /// </summary>
            private void _DoAddColumnClick(object sender, EventArgs e)
            {
                MenuItem menu = sender as MenuItem;

                MenuItemTag itemTag = ((FrameworkElement)menu).Tag as MenuItemTag;
                // A hidden grid column is moved to just after the selected column and made
                // visible. A base-info field is handled by ConfigBaseInfoColVisible.
                if (!itemTag.IsBaseInfoColumn)
                {
                    xwGrid.MoveColumnAfter(itemTag.Column, xwGrid.SelectedColumn);
                    xwGrid.ConfigColumnVisible(itemTag.Column, true);
                }
                else
                {
                    ConfigBaseInfoColVisible(itemTag);
                }
                //设计器不做处理
                if (!xwGrid.isDistributing) xwGrid.NotifyConfigChanged(true);
                else
                {
                    //删除被用户标记为隐藏的列
                    if (xwGrid.DistributingHidedColumns.Contains(itemTag.Column))
                        xwGrid.distributingHidedColumns.Remove(itemTag.Column);
                }
                //添加到日期列字段容器中
                if (itemTag.Column is DateColumn && itemTag.Column.ColumnName[0] != '$' && !xwGrid.dateColumnsFields.Contains(itemTag.Column.DataField))
                    xwGrid.dateColumnsFields.Add(itemTag.Column.DataField);
            }
            /// <summary>
            /// Shows a base-info field chosen from the menu by splitting the tag's column name and
            /// adding the matching column to the grid.
            /// </summary>
            private void ConfigBaseInfoColVisible(MenuItemTag itemTag)
            {
                string[] inputList;
                //是否是合法的附属信息数据集的字段名的格式
                if (!xwGrid.GetBaseInfoFromColName(itemTag.ColumnName,out inputList)) return;
                string tableName = inputList[1];
                string ownKeyField = inputList[2];
                string type = inputList[3];
                string columnName = xwGrid.GetXWBaseInfoColumnName(tableName, ownKeyField);
                // A custom field is added directly, without checking the cached field list.
                if (itemTag.IsCustomField)
                {
                    AddNewBaseInfoColumn(tableName, ownKeyField, type, itemTag);
                }
                else
                {
                    // A standard field needs a cached field list for its base-info column; without
                    // one, nothing is added.
                    if (!xwGrid.baseInfoFieldLists.ContainsKey(columnName)) return;
                    HashObject ItemList = (HashObject)xwGrid.baseInfoFieldLists[columnName];
                    // Outside designer mode, a field that is in the cached list and not yet
                    // visible is removed from that list before the column is added.
                    if (ItemList.ContainsKey(type) &&
                        !xwGrid.IsVisibledColumn(ownKeyField, type) && !xwGrid.isDistributing) ItemList.Remove(type);
                    AddNewBaseInfoColumn(tableName, ownKeyField, type, itemTag);
                }
            }
        }

    }

}
