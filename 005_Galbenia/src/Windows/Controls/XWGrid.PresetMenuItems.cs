/*
 * Nested providers supply the grid's preset right-click menu entries. Each provider implements
 * ICondition and IPopupMenuItem. It names its items, returns one visibility predicate per item
 * name, and builds a dictionary of ItemMessage entries with click handlers. GetItem called with a
 * null or empty name gives the top-level entries, and CorrelativeAction also builds a submenu when
 * given a non-empty name. Every provider holds the owning XWGrid and reads its selected column,
 * XWGridState, flags and DataSource to decide visibility, and its handlers open modal actions or
 * change the grid's columns and ConfigData. PopupMenuItemCollection keeps providers keyed by name.
 */
namespace Galbenia.Windows.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using Galbenia.Collections;
    using System.Windows.Browser;
    using System.Linq;
    using System.Xml.Linq;
    using System.Windows;
    using System.Data;
    using Galbenia.Data;
    using System.Windows.Controls;
    using Galbenia.Windows.Data;
    using Galbenia.Windows.Controls.IxveRix.UI;
    using Galbenia.IxveRix.Script;
    using Galbenia.IxveRix.Script.Proxy;
    using Galbenia.Windows.Common;

    public partial class XWGrid
    {
        #region 预置右键菜单-相关功能
        /// <summary>
        /// Provider for one top-level item whose submenu holds a settings entry, followed by the
        /// user-configured related actions that ActionManager lists for the form's current action.
        /// </summary>
        internal class CorrelativeAction : ICondition, IPopupMenuItem
        {
            /// <summary>
            /// Top-level item text. DisplayCondition accepts only this name and throws
            /// NotImplementedException for any other.
            /// </summary>
            public static string STRING_CORRELATIVEACTION =
               "相关功能";
            /// <summary>
            /// Text of the first submenu entry, which opens the related-action configuration page.
            /// </summary>
            private const string STRING_CORRELATIVEACTION_SETTING = 
                    "相关功能设置";

            private XWGrid xwGrid = null;

            public CorrelativeAction(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }
            public string[] GetControlItemsName()
            {
                return new string[]{STRING_CORRELATIVEACTION};
            }

            /// <summary>
            /// Callers must pass only names from GetControlItemsName, because any other name throws
            /// instead of returning a predicate.
            /// </summary>
            public ConditionDelegate DisplayCondition(string name)
            {
                if (name != STRING_CORRELATIVEACTION)
                    throw new NotImplementedException(string.Format("未实现对项{0}的约束", name));
                return this.CorrelativeActionIsVisiable;
            }
            /// <summary>
            /// Visible only when the form has an Action and ActionManager can map that action's
            /// type to a registered name. The name found is discarded, and only the success of the
            /// lookup matters. This check also keeps GetItem's later use of Form.Action.ActionName
            /// from meeting a null Action while the item is shown.
            /// </summary>
            private bool CorrelativeActionIsVisiable(object sender, EventArgs e)
            {

                string actionName = null;

                if (this.xwGrid.Form.Action == null || 
                    !ActionManager.TryGetActionName(this.xwGrid.Form.Action.GetType(), out actionName))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// A null or empty name yields the top-level entry with no handler. Any other name
            /// builds the submenu, and the name's value is not used beyond being non-empty.
            /// </summary>
            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> list = new Dictionary<string, ItemMessage>();
                if (string.IsNullOrEmpty(name))
                {
                    list.Add(STRING_CORRELATIVEACTION, new ItemMessage());
                    return list;
                }
                else
                {
                    // The settings entry is added before the user actions, and its handler opens
                    // the configuration page modally.
                    list.Add(STRING_CORRELATIVEACTION_SETTING, 
                        new ItemMessage()
                        {
                            Handler = new EventHandler(this.CorrelativeActionConfigActionSetting)
                        }
                    );

                    // Dictionary.Add throws ArgumentException if a user action's text equals the
                    // settings entry's text or another user action's text.
                    IList<string> customerActions = ActionManager.GetUserCorrelativeActions(this.xwGrid.Form.Action.ActionName);
                    // first marks only the first user action as IsBeginGroup, so a group starts
                    // between the settings entry and the user actions. With an empty list, no
                    // entry is marked.
                    bool first = true;
                    foreach (string userItem in customerActions)
                    {
                        list.Add(userItem, new ItemMessage()
                        {
                            Handler = new EventHandler(this.CorrelativeActionConfigActionItem),
                            IsBeginGroup = first
                        });

                        first = false;
                    }

                    return list;
                }
                
            }
            /// <summary>
            /// Casts to PageAction to call its ExecuteModal with the grid's form as the argument.
            /// </summary>
            private void CorrelativeActionConfigActionSetting(object sender, EventArgs e)
            {
                ((PageAction)(new CorrelativeActionConfigAction())).ExecuteModal(this.xwGrid.Form);
            }

            /// <summary>
            /// Runs the action named by the clicked entry with the focused column's type name and
            /// the selected row data. If the focused column is neither a base-info column nor a
            /// number column, the type name stays null.
            /// </summary>
            private void CorrelativeActionConfigActionItem(object sender, EventArgs e)
            {
                string columnTypeName = null;
                if (this.xwGrid.FocusedColumn is XWBaseInfoColumn)
                {
                    columnTypeName = ((XWBaseInfoColumn)(this.xwGrid.FocusedColumn)).TypeName;
                }

                // This test runs after the base-info test, so for a column matching both types the
                // number column's TypeName is the one kept.
                if (this.xwGrid.FocusedColumn is XWNumberColumn)
                {
                    columnTypeName = ((XWNumberColumn)(this.xwGrid.FocusedColumn)).TypeName;
                }

                PageActionExecuteParam param = new PageActionExecuteParam(columnTypeName, this.xwGrid.SelectedRowData);

                // The action is looked up by the menu entry's displayed text, and sender must be a
                // MenuItem or the cast throws. That text comes from GetUserCorrelativeActions.
                ActionManager.ExecuteAction(((MenuItem)sender).Text, param);
            }

 
            /// <summary>
            /// Always false for this provider. Grouping inside its submenu comes from
            /// ItemMessage.IsBeginGroup instead.
            /// </summary>
            public bool IsBeginGroup(string name)
            {
                return false;
            }
        }
        #endregion
      

        /// <summary>
        /// Name-keyed registry of menu providers.
        /// </summary>
        internal class PopupMenuItemCollection
        {
            /// <summary>
            /// The same dictionary is handed out by PopupMenuItems, so callers can also change it
            /// without going through RegisterItem.
            /// </summary>
            private Dictionary<string, IPopupMenuItem> popupMenuItem;

            public PopupMenuItemCollection()
            {
                this.popupMenuItem = new Dictionary<string, IPopupMenuItem>();
            }

            public Dictionary<string, IPopupMenuItem> PopupMenuItems
            {
                get { return this.popupMenuItem; }
            }

            /// <summary>
            /// Registering an existing name replaces the earlier provider instead of throwing, so
            /// the last registration for a name wins.
            /// </summary>
            public void RegisterItem(string name, IPopupMenuItem item)
            {
                if (this.popupMenuItem.ContainsKey(name))
                {
                    this.popupMenuItem[name] = item;
                }
                else
                    this.popupMenuItem.Add(name, item);
            }
        }

        #region 预置右键菜单-转分布表
        /// <summary>
        /// Provider for the distribution-table item. It builds a distribution report either by date
        /// ranges for a date column or by base-info layers for a column whose name starts with '$'.
        /// </summary>
        public class Distribut : ICondition, IPopupMenuItem
        {
            private XWGrid xwGrid = null;
            public static string STRING_DISTRIBUT = "转分布表";

            public Distribut(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }
            public string[] GetControlItemsName()
            {
                return new string[] { STRING_DISTRIBUT };
            }

            public ConditionDelegate DisplayCondition(string name)
            {
                if (name == STRING_DISTRIBUT)
                    return this.DistributIsVisiable;
                else
                    throw new NotImplementedException(string.Format("未实现对项{0}的约束", name));
            }
            /// <summary>
            /// AllowDistributing starts as true, and the column's nullable setting overrides it
            /// only when it has a value, so an unset setting does not hide the item.
            /// </summary>
            private bool DistributIsVisiable(object sender, EventArgs e)
            {

                bool AllowDistributing = true;
                XWBaseInfoColumn _BaseInfoColumn = this.xwGrid.GetBaseInfoColumn(this.xwGrid.SelectedColumn);
                if (_BaseInfoColumn != null)
                {
                    if (_BaseInfoColumn.AllowDistributing.HasValue)
                    {
                        AllowDistributing = _BaseInfoColumn.AllowDistributing.Value;
                    }
                }

                string id = this.xwGrid.GetBaseInfoDataField(this.xwGrid.SelectedColumn.ColumnName);
                // The direct cast throws InvalidCastException if SelectedColumn is not a Column.
                Column column = (Column)(this.xwGrid.SelectedColumn);

                // Every condition must hold. The column must not be numeric and must be either an
                // expandable base-info column with distributing allowed or a read-only date
                // column. The grid must be neither grouping nor collapsing nor already
                // distributing, distributing must be enabled, and base-info fields must exist. It
                // must also have a memory pager, a visible summary and focus, and a non-null,
                // non-empty DataSource with a pager. Short-circuiting means Count is read only
                // after the null check.
                return !this.xwGrid.IsNumberColumn

                    && ((this.xwGrid.IsBaseInfoColumn && this.xwGrid.AllowBaseInfoExpand(column.ColumnName)
                    && AllowDistributing != false) || (column is DateColumn && column.ActualIsReadOnly))

                    && this.xwGrid.XWGridState != XWGridState.Grouping

                    && this.xwGrid.allowDistributing

                    && this.xwGrid.baseInfoFieldLists.Count > 0

                    && this.xwGrid.XWGridState != XWGridState.Collapsing

                    && this.xwGrid.XWGridState != XWGridState.Grouping

                    && this.xwGrid.isDistributing == false

                    && this.xwGrid.IsMemoryPager

                    && this.xwGrid.HasVisibleSummary

                    && this.xwGrid.HasFocus

                    && this.xwGrid.DataSource != null
                    && ((ICollection)this.xwGrid.DataSource).Count > 0
                    && this.xwGrid.HasPager;
            }

            /// <summary>
            /// Only a null or empty name yields the single entry. Any other name returns an empty
            /// dictionary, so this item has no submenu.
            /// </summary>
            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> list = new Dictionary<string, ItemMessage>();
                if (string.IsNullOrEmpty(name))
                {
                    list.Add(STRING_DISTRIBUT, new ItemMessage()
                    {
                        Handler = new EventHandler(this.DoDistributClick)
                    });


                    return list;
                }
                else
                    return list;
            }
            /// <summary>
            /// The grid's cv callback, if set, runs first. A date column whose name does not start
            /// with '$' opens the date grouping dialog, and a '$' column distributes by layer. Any
            /// other column does nothing further. ColumnName[0] throws on an empty column name.
            /// </summary>
            private void DoDistributClick(object sender, EventArgs e)
            {

                if (this.xwGrid.cv != null)
                {
                    this.xwGrid.cv(this.xwGrid, e);
                }

                if (this.xwGrid.SelectedColumn is DateColumn && this.xwGrid.SelectedColumn.ColumnName[0] != '$')
                {
                    DateGroupAction dateGroup = new DateGroupAction();
                    dateGroup.PageParams["pagerID"] = this.xwGrid.Pager.ID;
                    dateGroup.PageParams["dataField"] = this.xwGrid.SelectedColumn.DataField;
                    dateGroup.PageParams["handle"] = "分布";
                    dateGroup.Form.ShowModal();
                    dateGroup.Form.Ok += new EventHandler<CancelEventArgs>(this._DoDateDistributing);
                }
                else if (this.xwGrid.SelectedColumn.ColumnName[0] == '$')
                {

                    // Splitting on '$' turns "$Info$Item" into ["", "Info", "Item"], so index 1 is
                    // the base-info name.
                    string _BasicInfoName = xwGrid.SelectedColumn.ColumnName.Split('$')[1];
                    // A hierarchy with only one layer needs no choice and distributes at layer 1.
                    // Otherwise, the layer dialog receives MaxLayer and its Ok handler passes the
                    // chosen level on.
                    if (this.xwGrid.GetMaxLayer(_BasicInfoName) == 1)
                    {
                        this.ExeDistributing(1);
                    }
                    else
                    {

                        BaseInfoLayerAction baseInfoLayer = new BaseInfoLayerAction();
                        baseInfoLayer.PageParams["MaxLayer"] = this.xwGrid.GetMaxLayer(_BasicInfoName);
                        baseInfoLayer.Form.ShowModal();
                        baseInfoLayer.Form.Ok += new EventHandler<CancelEventArgs>(this._DoDistributing);
                    }
                }
            }

            /// <summary>
            /// Runs on Ok from the date grouping form, and sender must be a DateGroupForm or the
            /// casts fail. The edited ranges are saved back as that grid's source and checked by
            /// CheckDateList against the min and max dates. A non-null result aborts with a
            /// duplicate-name AbortException before any report is built.
            /// </summary>
            private void _DoDateDistributing(object sender, EventArgs e)
            {
                IList collection = (sender as DateGroupForm).grid.SaveData();
                (sender as DateGroupForm).grid.DataSource = collection;
                object minDate = (sender as DateGroupForm).mindate.Value;
                object maxDate = (sender as DateGroupForm).maxdate.Value;
                object obj = this.xwGrid.CheckDateList(collection, minDate, maxDate);
                if (null != obj)
                {
                    throw new Galbenia.Common.AbortException(obj.ToString() + "名称重复");
                }
                // gridInfo gathers the grid's field lists. It is passed both to the report
                // constructor and through PageParams.
                IHashObject gridInfo = new HashObject();
                gridInfo["baseInfoFields"] = this.xwGrid.baseInfoFieldLists;
                gridInfo["baseInfoKeyFields"] = this.xwGrid.baseInfoKeyFields;
                gridInfo["numberFields"] = this.xwGrid.NumberFieldCaptions;
                gridInfo["otherColumnFields"] = this.xwGrid.otherColumnsFields;
                gridInfo["dateColumnsFields"] = this.xwGrid.DateColumnsVisibleFields;
                gridInfo["summaryFields"] = this.xwGrid.SummaryFields;

                DateDistributingReportAction distributingReportHandler =
                 new DateDistributingReportAction(this.xwGrid, this.xwGrid.SelectedColumn.DataField, gridInfo, collection, this.xwGrid.DistributName);
                distributingReportHandler.Form.grid.UseConfigData = false;
                distributingReportHandler.PageParams["pagerID"] = this.xwGrid.Pager.ID;
                distributingReportHandler.PageParams["gridInfo"] = gridInfo;
                distributingReportHandler.PageParams["dateField"] = this.xwGrid.SelectedColumn.DataField;
                distributingReportHandler.PageParams["dateList"] = collection;
                distributingReportHandler.ExecuteModal();
            }
            /// <summary>
            /// Convert.ToInt32 returns 0 for a null level value and throws for values that cannot
            /// be converted.
            /// </summary>
            private void _DoDistributing(object sender, EventArgs e)
            {
                this.ExeDistributing(Convert.ToInt32((sender as BaseInfoLayerForm).level.Value));
            }
            /// <summary>
            /// Sets XWGridState to Distributing and resolves the '$'-separated column name into a
            /// base-info name (index 1) and an item (index 2). The resolved column name is stored
            /// in distributingColumnName, and the report then opens modally at the given layer. A
            /// name with fewer than two '$' separators throws IndexOutOfRangeException at index 2.
            /// </summary>
            private void ExeDistributing(int layer)
            {
                IHashObject gridInfo = new HashObject();

                xwGrid.XWGridState = XWGridState.Distributing;
                string _BasicInfoName = xwGrid.SelectedColumn.ColumnName.Split('$')[1];
                string _BasicItem = xwGrid.SelectedColumn.ColumnName.Split('$')[2];
                xwGrid.distributingColumnName = xwGrid.GetXWBaseInfoColumnName(_BasicInfoName, _BasicItem);
                gridInfo["distributingTypeName"] = xwGrid.distributingColumnName;
                gridInfo["baseInfoFields"] = xwGrid.baseInfoFieldLists;
                gridInfo["baseInfoKeyFields"] = xwGrid.baseInfoKeyFields;
                gridInfo["numberFields"] = xwGrid.NumberFieldCaptions;
                gridInfo["otherColumnFields"] = xwGrid.otherColumnsFields;
                gridInfo["dateColumnsFields"] = xwGrid.DateColumnsVisibleFields;
                gridInfo["summaryFields"] = xwGrid.SummaryFields;

                DistributingReportAction distributingReportHandler =
                    new DistributingReportAction(this.xwGrid, this.xwGrid.distributingColumnName, gridInfo, layer, this.xwGrid.DistributName);
                distributingReportHandler.Form.grid.UseConfigData = false;
                distributingReportHandler.PageParams["pagerID"] = this.xwGrid.Pager.ID;
                distributingReportHandler.PageParams["gridInfo"] = gridInfo;
                // pageSize is read from the report form's own pager, not from the grid's pager.
                distributingReportHandler.PageParams["pageSize"] = distributingReportHandler.Form.pgCustomer.PageSize;
                distributingReportHandler.PageParams["layer"] = layer;
                distributingReportHandler.ExecuteModal();
            }

            public bool IsBeginGroup(string name)
            {
                return false;
            }
        }
        #endregion

        #region 预置右键菜单-定制开发字段
        /// <summary>
        /// Provider for adding a custom numeric column after the selected column and for deleting a
        /// custom column. Column definitions are kept in ConfigData under cColumnsCustomerEmpolder.
        /// </summary>
        public class CustomField : ICondition, IPopupMenuItem
        {
            private XWGrid xwGrid = null;
            public static string STRING_CUSTOMFIELD = "增加定制开发字段";
            public static string STRING_DELETE_CUSTOMFIELD = "删除定制开发字段";

            public CustomField(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }

            public string[] GetControlItemsName()
            {
                return new string[] { STRING_CUSTOMFIELD, STRING_DELETE_CUSTOMFIELD };
            }

            public ConditionDelegate DisplayCondition(string name)
            {
                if (name == STRING_DELETE_CUSTOMFIELD)
                    return this.CustomFieldDeleteIsVisiable;
                else if (name == STRING_CUSTOMFIELD)
                    return this.CustomFieldIsVisiable;
                else
                    throw new NotImplementedException(string.Format("未实现对项{0}的约束", name));
            }

            /// <summary>
            /// Adding needs both the grid's customization flag and the client-wide XWClientSettings
            /// flag. Deleting (below) needs only the grid flag plus a selected
            /// XWCustomerEmpolderColumn.
            /// </summary>
            private bool CustomFieldIsVisiable(object sender, EventArgs e)
            {

                return this.xwGrid.allowCustomization
                        && XWClientSettings.AllowCustomization;
            }
            private bool CustomFieldDeleteIsVisiable(object sender, EventArgs e)
            {
                return this.xwGrid.allowCustomization
                        && this.xwGrid.SelectedColumn is XWCustomerEmpolderColumn;
            }

            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> list = new Dictionary<string, ItemMessage>();
                if (string.IsNullOrEmpty(name))
                {
                    list.Add(STRING_CUSTOMFIELD, new ItemMessage()
                    { Handler = new EventHandler(this.DoCustomFieldClick) });


                    list.Add(STRING_DELETE_CUSTOMFIELD, new ItemMessage()
                    { Handler = new EventHandler(this.DoDeleteCustomFieldClick) });
                    return list;
                }
                else
                    return list;
            }
            /// <summary>
            /// The Ok handler appends the form data, tagged with the selected column's index, to
            /// the stored definitions. If any existing column caption equals the new fieldName, it
            /// removes the entry again, shows a message and returns, leaving columns and ConfigData
            /// unchanged. Otherwise it inserts the column after the selected one, writes the list
            /// back and notifies the grid.
            /// </summary>
            private void DoCustomFieldClick(object sender, EventArgs e)
            {
                
                CustomFieldAction fieldAction = new CustomFieldAction(this.xwGrid);
                fieldAction.Form.Ok += (obj, e1) =>
                    {
                        IHashObject data = fieldAction.Form.SaveData();
                        // If no list is stored yet, a new one is created. It reaches ConfigData
                        // only after the caption check passes.
                        IHashObjectList empolderColumns = this.xwGrid.ConfigData.GetValue<IHashObjectList>(cColumnsCustomerEmpolder);
                        if (null == empolderColumns)
                        {
                            empolderColumns = new HashObjectList();
                        }
                        IHashObjectList concenctList = empolderColumns;
                        data.Add("index", this.xwGrid.SelectedColumn.Index);
                        concenctList.Add(data);
                        string fieldName = data.GetValue<string>("fieldName");
                        foreach (Column column in this.xwGrid.Columns)
                        {
                            if (fieldName == column.Caption)
                            {
                                concenctList.Remove(data);
                                Galbenia.Windows.Common.MessageBox.Show(string.Format("已经存在名为 {0} 的列", fieldName));
                                return;
                            }
                        }

                        // The new column is built from the same data dictionary that is stored in
                        // the config, so the two stay consistent.
                        this.xwGrid.AddColumnAfter(CustomFieldAction.CreateXWNumberColumn(data), this.xwGrid.SelectedColumn);
                        this.xwGrid.ConfigData[cColumnsCustomerEmpolder] = concenctList;

                        //刷新此列缓存的最大值
                        this.xwGrid.NotifyColumnReordered();
                        //更新统计行
                        this.xwGrid.NotifyConfigChanged(true);
                    };
                fieldAction.ExecuteModal();
            }
            /// <summary>
            /// Removes the selected column from ColumnsInternal first and then reads SelectedColumn
            /// again for its primary key. It drops the first config entry whose ColumnPrimaryKey
            /// matches. The break ends the foreach immediately after removal, before the enumerator
            /// is advanced over the changed list. If no list is stored, the foreach throws
            /// NullReferenceException.
            /// </summary>
            private void DoDeleteCustomFieldClick(object sender, EventArgs e)
            {
                this.xwGrid.ColumnsInternal.Remove(this.xwGrid.SelectedColumn);

                //设置列的定制开发信息
                IHashObjectList empolderColumns = this.xwGrid.ConfigData.GetValue<IHashObjectList>(cColumnsCustomerEmpolder);
                XWCustomerEmpolderColumn col = (XWCustomerEmpolderColumn)this.xwGrid.SelectedColumn;

                foreach (HashObject hashObj in empolderColumns)
                {
                    if (col.ColumnPrimaryKey == hashObj.GetValue<string>("ColumnPrimaryKey"))
                    {
                        empolderColumns.Remove(hashObj);
                        break;
                    }
                }
                this.xwGrid.ConfigData[cColumnsCustomerEmpolder] = empolderColumns;

                //刷新此列缓存的最大值
                this.xwGrid.NotifyColumnReordered();
                //更新统计行
                this.xwGrid.NotifyConfigChanged(true);
            }

            /// <summary>
            /// Only the add entry starts a new group, separating the custom-field pair from the
            /// entries before it.
            /// </summary>
            public bool IsBeginGroup(string name)
            {
                if (name == STRING_CUSTOMFIELD)
                    return true;
                else
                    return false;
            }
        }
        #endregion

        #region 预置右键菜单-合计
        public partial class Unite : ICondition, IPopupMenuItem
        {
            /// <summary>
            /// Owning grid, whose state both visibility checks read.
            /// </summary>
            private XWGrid xwGrid = null;
            public Unite(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }
            public string[] GetControlItemsName()
            {
                return new string[] { STRING_UNITE, STRING_CANCEL_UNITE };
            }

            /// <summary>
            /// Only the two names from GetControlItemsName are accepted, and any other name throws.
            /// </summary>
            public ConditionDelegate DisplayCondition(string name)
            {
                if (name == STRING_CANCEL_UNITE)
                    return this.CancelUniteIsVisiable;
                else if (name == STRING_UNITE)
                    return this.UniteIsVisiable;
                else
                    throw new NotImplementedException(string.Format("未实现对项{0}的约束", name));
            }

            /// <summary>
            /// Follows the same pattern as the distribution check. AllowCollapse defaults to true
            /// and is overridden only by a set column value. It requires allowCollapse instead of
            /// allowDistributing and no base-info field count or not-distributing test. The item is
            /// hidden while the grid is grouping or already collapsing.
            /// </summary>
            private bool UniteIsVisiable(object sender, EventArgs e)
            {
                bool AllowCollapse = true;
                XWBaseInfoColumn _BaseInfoColumn = this.xwGrid.GetBaseInfoColumn(this.xwGrid.SelectedColumn);
                if (_BaseInfoColumn != null)
                {
                    if (_BaseInfoColumn.AllowCollapse.HasValue)
                    {
                        AllowCollapse = _BaseInfoColumn.AllowCollapse.Value;
                    }
                }

                Column column = (Column)(this.xwGrid.SelectedColumn);

                return this.xwGrid.XWGridState != XWGridState.Grouping &&
                    ((this.xwGrid.IsBaseInfoColumn && this.xwGrid.AllowBaseInfoExpand(column.ColumnName) 
                    && AllowCollapse != false) || (column is DateColumn && column.ActualIsReadOnly))
                    && !this.xwGrid.IsNumberColumn
                    && this.xwGrid.allowCollapse
                    && this.xwGrid.HasVisibleSummary
                    && this.xwGrid.IsMemoryPager
                    && this.xwGrid.HasFocus
                    && this.xwGrid.DataSource != null
                    && ((ICollection)this.xwGrid.DataSource).Count > 0
                    && this.xwGrid.HasPager && this.xwGrid.XWGridState != XWGridState.Collapsing;
            }
            /// <summary>
            /// Shown only while collapsing, and UniteIsVisiable requires the state to be something
            /// other than Collapsing. The two items are therefore never visible together.
            /// </summary>
            private bool CancelUniteIsVisiable(object sender, EventArgs e)
            {
                return this.xwGrid.XWGridState == XWGridState.Collapsing
                    && this.xwGrid.allowCollapse;
            }

            /// <summary>
            /// A null or empty name returns both entries. Any other name returns an empty
            /// dictionary.
            /// </summary>
            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> list = new Dictionary<string, ItemMessage>();
                if (string.IsNullOrEmpty(name))
                {
                    list.Add(STRING_UNITE, new ItemMessage()
                    { Handler = new EventHandler(this.DoUniteClick) });


                    list.Add(STRING_CANCEL_UNITE, new ItemMessage()
                    { Handler = new EventHandler(this.DoCancelUniteClick) });
                    return list;
                }
                else
                    return list;
            }
        }
        #endregion
    }
}
