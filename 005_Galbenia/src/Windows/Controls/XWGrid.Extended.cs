/*
 * Extends the grid's column handling, filtering, row state and layer paging. Configured base-info
 * columns are expanded into display columns, custom number columns are inserted, and one dynamic
 * column is converted into real columns. Once columns load, permission hiding and saved or initial
 * visibility are applied. Moves are redirected around bands and dynamic columns, and a filter
 * panel is kept above the grid border. Calculated rows under grouping or collapsing are blocked or
 * coloured, and layer paging info comes from the server context. ConfigData is the shared
 * configuration store; several methods create it on demand before writing to it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;
using System.Diagnostics;
using Galbenia.Collections;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Galbenia.Common;
using Galbenia.Windows.Controls.IxveRix.UI;
using Galbenia.Windows.Controls.IxveRix.Common;
using Galbenia.Windows.Common;
using System.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示显示一个业务数据实体列表的控件。
    /// </summary>
    public partial class XWGrid : DataGrid
    {
        #region 扩展后的功能

        /// <summary>
        /// Builds an XWBaseInfoColumnInfo for each visible column key that passes three checks and
        /// expands it at the key's place in the display order. The key must parse into base-info
        /// parts: type name at [1], data field at [2], display fields at [3]. Its type must have an
        /// entry in BaseInfoConfigs. One of that type's configured display fields must match [2] or
        /// [3]. Keys failing any check are skipped.
        /// </summary>
        private void ExpandCustomBaseInfoColumn()
        {
            string[] baseInfo = null;
            bool haveBaseInfoConfig = false;
            bool isIncludeDisplayColumn = false;
            XWBaseInfoColumnInfo columnInfo =null;
            Column column = null;
            int index=0;

            foreach (KeyValuePair<string, object> keyValue in ColumnsVisible)
            {
                baseInfo = null;
                if (!GetBaseInfoFromColName(keyValue.Key, out baseInfo))
                {
                    continue;
                }

                if (!BaseInfoConfigs.ContainsKey(baseInfo[1]))
                {
                    continue;
                }

                isIncludeDisplayColumn = IsIncludeDisplayColumn(baseInfo);
                if (!isIncludeDisplayColumn)
                {
                    continue;
                }

                columnInfo = new XWBaseInfoColumnInfo();

                columnInfo.TypeName = baseInfo[1];
                columnInfo.DataField = baseInfo[2];
                columnInfo.DisplayFields = baseInfo[3];
                columnInfo.ColumnName = GetXWBaseInfoColumnName(baseInfo[1], baseInfo[2]);
                // If a column with the derived name already exists, its read-only, enabled, hide
                // and add flags are carried over; otherwise the new info keeps its defaults.
                column = FindColumn(columnInfo.ColumnName);
                if (column != null)
                {
                    columnInfo.IsReadOnly = column.IsReadOnly;
                    columnInfo.IsEnabled = column.IsEnabled;
                    columnInfo.AllowHide = column.AllowHide;
                    columnInfo.AllowAddColumn = column.AllowAddColumn;
                }

                // A key with a custom caption overrides whatever was copied, making the column
                // enabled, read-only, hideable and addable.
                if (CustomColumnsCatpion.ContainsKey(keyValue.Key))
                {
                    columnInfo.IsEnabled = true;
                    columnInfo.IsReadOnly = true;
                    columnInfo.AllowHide = true;
                    columnInfo.AllowAddColumn = true;
                }

                //确定栏位插入位置
                index = 0;
                foreach (string orderItem in ColumnsDisplayOrder)
                {
                    if (orderItem == keyValue.Key)
                    {
                        break;
                    }
                    index += 1;
                }

                ExpandBaseInfoColumn(columnInfo, ColumnsInternal.Count, index, false);
            }

        }

        /// <summary>
        /// Looks up the type's configuration and scans its DisplayFields list, stopping at the
        /// first entry whose DataField equals the parsed data field or display fields. The caller
        /// has already checked that the type exists in BaseInfoConfigs.
        /// </summary>
        private bool IsIncludeDisplayColumn(string[] baseInfo)
        {
            bool includeColumn=false;
            HashObject idConfig = BaseInfoConfigs.GetValue<HashObject>(baseInfo[1]);
            foreach (HashObject field in idConfig.GetValue<IList>("DisplayFields"))
            {
                if (field.GetValue<string>("DataField") == baseInfo[2]
                    || field.GetValue<string>("DataField") == baseInfo[3])
                {
                    includeColumn = true;
                    break;
                }
            }
            return includeColumn;
        }

        /// <summary>
        /// 自定义列
        /// </summary>
        private void HandlerCustomerEmpolder()
        {
            // Each stored config inserts a number column at its "index". Inserts run in array
            // order, so every later index applies to the collection as changed by earlier inserts.
            // Afterwards the stored array is replaced by a HashObjectList holding the same
            // configs.
            if (ConfigData != null && ConfigData.ContainsKey(cColumnsCustomerEmpolder))
            {
                object[] configs = (object[])ConfigData[cColumnsCustomerEmpolder];
                foreach (HashObject config in configs)
                {
                    ColumnsInternal.Insert(config.GetValue<int>("index"), CustomFieldAction.CreateXWNumberColumn(config));
                }
                IHashObjectList listData = new HashObjectList();
                foreach (HashObject config in configs)
                {
                    listData.Add(config);
                }
                ConfigData[cColumnsCustomerEmpolder] = listData;
            }
        }
        
        protected override void DoColumnsLoaded()
        {
            // Permission hiding runs before the visibility branch. When no saved map exists,
            // columns hidden here are then recorded as hidden in the initial map.
            SetPermitColumnNotVisible();

            SetGridRowBackColorInfo();

            //设置是否显示
            HashObject visibleConfig;
            // A saved visibility map, or the AllVisible flag, takes precedence. Columns missing
            // from the map keep the visibility the grid gives them, as the initial map records
            // only the hidden ones.
            if (ConfigData.ContainsKey(cColumnsVisibleKey) || ConfigData.GetValue<bool>("AllVisible", false))
            {
                // With only the AllVisible flag set, the map is empty, so every column that saves
                // its config keeps its current visibility. Entries are looked up by ColumnName,
                // with the current visibility as the fallback.
                visibleConfig = ConfigData.GetValue<HashObject>(cColumnsVisibleKey) ?? new HashObject();
                foreach (var column in Columns)
                {
                    if (column.SaveInitConfig)
                        column.IsVisible = visibleConfig.GetValue(column.ColumnName, column.IsVisible);
                }
            }
            else
            {
                // With no saved map, the hidden columns are recorded as the initial map. A
                // configuration change is reported only when at least one column was recorded.
                visibleConfig = SaveInitVisibleConfig();
                
                if (visibleConfig.Count > 0)
                {
                    NotifyConfigChanged(true);
                }
            }
        }

        private void SetPermitColumnNotVisible()
        {
            // Each currently visible column whose DataField is disallowed for PermitGroupName is
            // hidden; with an empty group name nothing changes.
            foreach (var column in this.ColumnsInternal.GetVisibleColumns())
            {
                if(!string.IsNullOrEmpty(PermitGroupName) && IsDisallowField(PermitGroupName,column.DataField))
                    column.IsVisible = false;
            }
        }

        internal HashObject SaveInitVisibleConfig()
        {
            // Maps DataField to false for each hidden column that has a data field and has
            // SaveInitConfig set. The map is stored under cColumnsVisibleKey only when non-empty,
            // creating ConfigData first if needed. It is returned even when empty, because the
            // caller tests its count.
            HashObject visibleConfig = new HashObject();
            foreach (var column in Columns)
            {
                if (column.IsVisible || string.IsNullOrEmpty(column.DataField))
                    continue;

                if (!column.SaveInitConfig)
                    continue;

                visibleConfig.Add(column.DataField, false);
            }
            if (visibleConfig.Count > 0)
            {
                if (ConfigData == null)
                {
                    ConfigData = new HashObject();
                }
                ConfigData.Add(cColumnsVisibleKey, visibleConfig);
            }
            return visibleConfig;
        }

        private void HandlerDynamicColumn()
        {
            // Dynamic-column defaults from the client settings replace the column's own fields and
            // captions only when non-empty. The column then converts itself into columns at its
            // own index, using ConfigData.
            List<int> arrColumnIndex = null;
            if (!IsIncludeXWDynamicColumn(out arrColumnIndex))
                return;
            
            if (ConfigData == null)
            {
                ConfigData = new HashObject();
            }
            XWDynamicColumn column = null;
            
            foreach (int columnIndex in arrColumnIndex)
            {
                column = ColumnsInternal[columnIndex] as XWDynamicColumn;
                if (!string.IsNullOrEmpty(XWClientSettings.DynamicColumnDefaultDataFields))
                    column.DataFields = XWClientSettings.DynamicColumnDefaultDataFields;

                if (!string.IsNullOrEmpty(XWClientSettings.DynamicColumnDefaultDisplayCaptions))
                    column.DisplayCaptions = XWClientSettings.DynamicColumnDefaultDisplayCaptions;
                column.ConvertToColumns(columnIndex, ConfigData);
            }
        }

        private bool IsIncludeXWDynamicColumn(out List<int> columnIndexs)
        {
            // The loop breaks at the first XWDynamicColumn, so the list holds at most one index.
            // An index that reaches Count means none was found and false is returned.
            int index = 0;
            columnIndexs = new List<int>();
            for (; index < ColumnsInternal.Count; index++)
            {
                if (ColumnsInternal[index] is XWDynamicColumn)
                {
                    columnIndexs.Insert(0, index);
                    break;
                }
            }

            if (index == ColumnsInternal.Count)
                return false;

            return true;
        }

        /// <summary>
        ///  判断是否含有同样的栏位
        /// </summary>
        /// <param name="dataField"></param>
        /// <returns></returns>
        private bool IsEnableAdd(string dataField)
        {
            // Returns false as soon as any column already has the same DataField, by plain string
            // equality, so two null data fields also count as equal.
            foreach (var column in ColumnsInternal)
            {
                if (column.DataField == dataField)
                {
                    return false;
                }

            }
            return true;
        }


        // not only triger while state changed, 
        // but also do move that will make display order changed.
        private void MoveColumnAfter(Column targetColumn, Column afterColumn)
        {
            // Redirects afterColumn before moving, in four cases. A top-level column dropped after
            // a column inside a band goes after the last visible non-band column before that band,
            // or after the band itself when there is none. A top-level non-dynamic column dropped
            // after a dynamic column whose name has no leading '$' goes after a non-dynamic column
            // instead. A column inside a band goes after the band's last visible column. A dynamic
            // target also goes after a non-dynamic column.
            Debug.Assert(targetColumn != null && afterColumn != null);
            Debug.Assert(targetColumn.OwningGrid != null && afterColumn.OwningGrid != null && targetColumn.OwningGrid == afterColumn.OwningGrid);

            // Moving a column after itself does nothing and sends no reorder notification.
            if (targetColumn == afterColumn)
                return;

            bool isDynamicColumn = false;
            if (!targetColumn.HasParent && afterColumn.HasParent)
            {
                Column parent = afterColumn.Parent;
                afterColumn = DataGridBand.GetFirstVisbileNonbandColumnBeforeBand(parent);
                if (afterColumn == null) // band move to most left
                    afterColumn = parent;
            }
            else if (!targetColumn.HasParent && !afterColumn.HasParent && afterColumn.IsDynamic && !targetColumn.IsDynamic && afterColumn.ColumnName[0] != '$')
            {
                afterColumn = GetFirstVisibileNoDynamicColumn(targetColumn);
            }
            else if (targetColumn.HasParent)
            {
                Column parent = targetColumn.Parent;

                // If the band shows no column, the target stays in place. While distributing, the
                // first visible dynamic column is tried first.
                afterColumn = DataGridBand.GetBandLastVisbileColumn(parent);
                if (afterColumn == null)
                {
                    if (IsDistributing)
                    {
                        afterColumn = GetFirstVisibileDynamicColumn(targetColumn);
                        // A dynamic column to the right of the target, or a dynamic target, makes
                        // the target keep its current display index instead of taking a computed
                        // one.
                        if (afterColumn != null && (afterColumn.DisplayIndex > targetColumn.DisplayIndex || targetColumn.IsDynamic))
                            isDynamicColumn = true;

                        if (afterColumn == null)
                            afterColumn = targetColumn;
                    }
                    
                    else
                        afterColumn = targetColumn;// move last.{at that point, targetColInBand==true;how a band(no child column) could has a visbile column in GetVisibleColumns}
                }
            }
            else if (targetColumn.IsDynamic)
            {
                afterColumn = GetFirstVisibileNoDynamicColumn(targetColumn);
            }

            Column lastFrozenColumn = ColumnsInternal.LastVisibleFrozenColumn;
            int index = 0;
            if (isDynamicColumn)
            {
                index = targetColumn.DisplayIndex;
            }
            else
            {
                // Moving left lands one past afterColumn. Moving right takes afterColumn's own
                // index, because removing the target shifts later columns left. Example: target 6
                // after 3 gives 4; target 2 after 5 gives 5. When afterColumn is the target
                // itself, the index is unchanged.
                index = targetColumn.DisplayIndex > afterColumn.DisplayIndex ? afterColumn.DisplayIndex + 1 : afterColumn.DisplayIndex;
            }
            targetColumn.DisplayIndex = index;
            // Names starting with '$' go through CheckSaveColumnVisible; other columns re-apply
            // their own visibility.
            if (targetColumn.ColumnName[0] == '$')
                CheckSaveColumnVisible(targetColumn);
            else
                ConfigColumnVisible(targetColumn, targetColumn.IsVisible); //主要是为了更新把column从hight archy  states转移到lower hierachy的states.

            //move columnreorder 写道GirdOrder中，存到仓库。列左右移动在方法sortcolumnObservableCollection中触发。{列headder中单击一下就排序。移动位置显示不一致疑问：已经保存到仓库了，为什么还不一致？}
            if (!isDistributing)
                NotifyColumnReordered();
        }

        /// <summary>
        /// 获取targetColumn左边最靠近的第一个显示列
        /// </summary>
        /// <param name="targetColumn"></param>
        /// <returns></returns>
        private Column GetFirstVisibileNoDynamicColumn(Column targetColumn)
        {
            // Starts from the grid's first visible column and walks the visible columns, keeping
            // the last non-dynamic match other than the target. For a '$'-named target, a match
            // must also have the same text before its first '$' as the target's name.
            var afterColumn = Columns.FirstVisibleColumn;
            foreach (var column in ColumnsInternal.GetVisibleColumns())
            {
                if (column == targetColumn)
                    continue;

                if (targetColumn.ColumnName[0] != '$')
                {
                    if (!column.IsDynamic)
                    {
                        afterColumn = column;
                    }
                }
                else
                {
                    if (!column.IsDynamic && column.ColumnName.Split('$')[0] == targetColumn.ColumnName.Split('$')[0])
                        afterColumn = column;
                }
            }

            // When nothing matched and the starting column is itself dynamic, the search falls
            // back to the displayed order.
            if (afterColumn.IsDynamic)//不是显示字段的情况
                afterColumn = GetLastNonDynamicColumn(targetColumn, afterColumn);
            return afterColumn;
        }

        private Column GetLastNonDynamicColumn(Column targetColumn, Column afterColumn)
        {
            // Tracks the latest displayed non-dynamic column other than the target and returns it
            // at the first dynamic column met. If the first displayed column is dynamic,
            // afterColumn comes back unchanged. With no dynamic column displayed, the column
            // before afterColumn is returned.
            Column column = afterColumn;
            foreach (var c in ColumnsInternal.GetDisplayedColumns())
            {
                if (!c.IsDynamic && c != targetColumn)
                {
                    column = c;
                }

                if (c.IsDynamic)
                {
                    return column;
                }
            }

            return Columns.GetPreviousColumn(afterColumn);
        }

        private Column GetFirstVisibileDynamicColumn(Column targetColumn)
        {
            Column column = null;
            // Returns the first visible dynamic column, or null when none is visible.
            foreach (var c in ColumnsInternal.GetVisibleColumns())
            {
                if (c.IsDynamic)
                    return c;
            }
            return column;
        }

        /// <summary>
        /// 添加一列并移到指定的列后
        /// </summary>
        /// <param name="newColumn">新列</param>
        /// <param name="afterColumn">移动到该列之后</param>
        internal void AddColumnAfter(Column newColumn, Column afterColumn)
        {
            #region 常规栏位禁止排序
            // AllowSortColumns is a comma list matched exactly, without trimming. Example:
            // "Qty,Price" makes a column with DataField Price sortable and one with Name not
            // sortable.
            if(!string.IsNullOrEmpty(this.AllowSortColumns))
            {
                string[] items = this.AllowSortColumns.Split(',');
                List<string> allowPermitColumns = new List<string>();

                allowPermitColumns.AddRange(items);

                if (items.Length >0)
                {
                    newColumn.AllowSort = allowPermitColumns.Contains(newColumn.DataField);
                }
            }
            #endregion
            // The column is added first so it belongs to this grid before MoveColumnAfter, which
            // asserts both columns share an owning grid. A hidden column is only appended, not
            // moved.
            Columns.Add(newColumn);
            if (newColumn.IsVisible)
            {
                MoveColumnAfter(newColumn, afterColumn);
            }
        }

        private void InsertColumn(Column newColumn, int index)
        {
            #region 常规栏位禁止排序
            if (!string.IsNullOrEmpty(this.AllowSortColumns))
            {
                string[] items = this.AllowSortColumns.Split(',');
                List<string> allowPermitColumns = new List<string>();

                allowPermitColumns.AddRange(items);

                if (items.Length > 0)
                {
                    newColumn.AllowSort = allowPermitColumns.Contains(newColumn.DataField);
                }
            }
            #endregion
            // An index at or past the end appends instead of throwing.
            if (index < Columns.Count)
            {
                Columns.Insert(index, newColumn);
            }
            else
            {
                Columns.Add(newColumn);
            }
        }

        /// <summary>
        /// 获取指定名称的基本信息类型配置
        /// </summary>
        /// <param name="typeName">类型名称</param>
        /// <returns>配置信息</returns>
        internal IHashObject GetBaseInfoConfig(string typeName)
        {
            // Returns null when no base-info configuration is loaded at all.
            if (this.BaseInfoConfigs == null) return null;
            return this.BaseInfoConfigs.GetValue<HashObject>(typeName);
        }

        private XWBaseInfoColumn GetBaseInfoColumn(Column column)
        {
            // For a '$'-prefixed name, everything from the last '$' on is cut off and that column
            // is looked up. Example: "$ptype$Name" looks up "$ptype". Other names return null.
            if (column.ColumnName.StartsWith("$"))
            {
                string columnName = column.ColumnName;
                columnName = columnName.Substring(0, columnName.LastIndexOf('$'));
                return (XWBaseInfoColumn)FindColumn(columnName);
            }
            else
                return null;
        }

        internal Galbenia.Collections.HashObject PermitConfigs
        {
            get
            {
                // Never returns null: with no "permitConfigs" entry, each call yields a new empty
                // HashObject that is not stored, so changes to it are lost.
                var permitConfigs = serverInfo.GetValue<HashObject>("permitConfigs");
                return permitConfigs == null ? new HashObject() : permitConfigs;
            }
        }

        private string GetTypeDisplayName(string typeName)
        {
            var boConfigs = BaseInfoConfigs;
            var typeConfig = boConfigs.GetValue<HashObject>(typeName);
            // Returns null when the type has no configuration.
            return typeConfig != null ? typeConfig.GetValue<string>("DisplayName") : null;
        }

        private bool IsCustomBaseInfoColumn(string typeName, string dataField)
        {
            // True only when a display field with the given DataField is flagged IsCustomField and
            // also names a non-empty TypeName. Other entries with the same DataField keep being
            // checked.
            var typeConfig = BaseInfoConfigs.GetValue<HashObject>(typeName);
            if (typeConfig == null)
                return false;
            var displayFields = typeConfig.GetValue<object[]>("DisplayFields");
            foreach (IHashObject field in displayFields)
            {
                if (field.GetValue<string>("DataField") != dataField)
                    continue;

                bool isCustomField = field.GetValue<bool>("IsCustomField");
                string fieldTypeName = field.GetValue<string>("TypeName");
                if (isCustomField && !string.IsNullOrEmpty(fieldTypeName))
                    return true;
            }
            return false;
        } 
        #endregion

        #region Singleton pattern helper methods

        /// <summary>
        /// get hashobject data as configdata, not for extended thing
        /// </summary>
        /// <param name="configKey"></param>
        /// <returns></returns>
        private HashObject GetHashObjectConfigData(string configKey)
        {
            return GetConfigData<HashObject>(configKey);
        }

        /// <summary>
        /// Guarantees a value of type T under the key. ConfigData and missing entries are created,
        /// and a null or wrongly typed value is replaced by a new T. The recursive call then finds
        /// a T, so it returns on the next pass.
        /// </summary>
        private T GetConfigData<T>(string key) where T : class, new()
        {
            if (ConfigData == null)
            {
                ConfigData = new HashObject();
            }
            if (!ConfigData.ContainsKey(key))
            {
                ConfigData.Add(key, new T());
            }
            var t = ConfigData[key];
            if (t == null)
            {
                ConfigData[key] = new T(); // 此处重新创建可能导致DNA的改变。一旦触发DNA改变，将无法获取带表网格信息。
                return GetConfigData<T>(key);
            }
            if (t is T)
                return t as T;
            ConfigData[key] = new T();
            return GetConfigData<T>(key);
        }

        #endregion

        #region XWGrid

        /// <summary>
        /// grid filter panel, if first init then create.
        /// </summary>
        protected XWGridFilterPanel FilterPanel
        {
            // The panel is created on first read. InitFilterPanel assigns the field before calling
            // SetGridBorder, so this getter does not recurse.
            get
            {
                if (filterPanel == null)
                {
                    InitFilterPanel();
                }
                return filterPanel;
            }
        }

        private void InitFilterPanel()
        {
            // An existing panel is taken out of OuterGrid before a new one replaces it; when the
            // field is still null, nothing is removed.
            if (this.OuterGrid.Children.Contains(filterPanel))
            {
                this.OuterGrid.Children.Remove(filterPanel);
            }
            // The border is located before the panel is inserted. GetGridBorder throws if
            // OuterGrid has no Border child.
            gridBorder = GetGridBorder();
            //create new 
            filterPanel = new XWGridFilterPanel();
            filterPanel.XWGrid = this;
            filterPanel.XWGridFilterChange +=new XWGridFilterChangeEvent(FilterPanel_XWGridFilterChange);
            filterPanel.SizeChanged += new SizeChangedEventHandler(FilterPanel_SizeChanged);
            SetGridBorder();
            // The panel is placed first among OuterGrid's children, and its SizeChanged handler
            // keeps the border margin matched to its height.
            this.OuterGrid.Children.Insert(0, filterPanel);
        }

        private void RemoveFilterPanel()
        {
            // The panel leaves OuterGrid, but the field still refers to it, and the border margin
            // is recomputed from that panel's ActualHeight.
            if (this.OuterGrid.Children.Contains(filterPanel))
            {
                this.OuterGrid.Children.Remove(filterPanel);
            }
            gridBorder = GetGridBorder();
            SetGridBorder();
        }

        /// <summary>
        /// triger filteronlypanel redo search 
        /// </summary>
        /// <param name="filterNode"></param>
        private void FilterPanel_XWGridFilterChange(GridFilterTreeNode filterNode)
        {
            FilterEx(filterNode);
        }

        /// <summary>
        /// get grid border.
        /// </summary>
        /// <returns></returns>
        private Border GetGridBorder()
        {
            // Returns the first Border among OuterGrid's children.
            foreach (UIElement ele in OuterGrid.Children)
            {
                if (ele is Border)
                    return ele as Border;
            }
            throw new InvalidOperationException("没有找到Grid的边框，请联系平台开发人员。");
        }

        private void FilterPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetGridBorder();
        }

        /// <summary>
        /// set grid border as panel'size.
        /// </summary>
        private void SetGridBorder()
        {
            // The top margin equals the filter panel's height, which pushes the grid border below
            // the panel.
            gridBorder.Margin = new Thickness(0, FilterPanel.ActualHeight, 0, 0);
        }
        protected override bool DoGetReportCalcSum()
        {
            // No report sum is produced while grouping, or while collapsing with a unit column
            // set.
            if (XWGridState == XWGridState.Grouping
                || (XWGridState == XWGridState.Collapsing && UnitColumn != null))
                return false;
            return base.DoGetReportCalcSum();
        }

        protected override IHashObject DoGetSelectedRowData()
        {
            IHashObject selectedRow= base.DoGetSelectedRowData();
            if (selectedRow == null)
                return null;

            // The checks apply only when the default state is Common. An even sortno marks a
            // calculated row: 4 is calculated, 3 is a data row, and a missing sortno counts as a
            // data row. Under grouping only calculated rows are refused; under collapsing every
            // row is refused.
            if (DefaultXWGridState == XWGridState.Common) 
            {
                bool isCalculateRow = false;
                if (selectedRow.ContainsKey("sortno"))
                {
                    isCalculateRow = selectedRow.GetValue<int>("sortno", 1) % 2 == 0;
                }

                if (XWGridState == XWGridState.Grouping && isCalculateRow)
                    throw new AbortException("当前行是在分组状态下，不能操作！");

                if (XWGridState == XWGridState.Collapsing)
                    throw new AbortException("当前行是在合并状态下，不能操作！");
            }
            return selectedRow; 
        }

        protected internal override bool DoRowBeginEdit()
        {
            // Editing is refused in both grouping and collapsing states.
            if (XWGridState == XWGridState.Grouping || XWGridState == XWGridState.Collapsing)
                return false;
            return base.DoRowBeginEdit();
        }

        /// <summary>
        /// The user is moving the cursor over a row header or over a cell.
        /// </summary>
        protected internal override void DoRowMouseEnter(DataGridRowMouseEnterEventArgs e)
        {
            var row = (IHashObject)e.RowData;
            if (row == null)
                return;

            bool isCalculateRow = false;
            if (row.ContainsKey("sortno"))
            {
                // Convert.ToInt32 turns a null sortno into 0, which is even, so such rows also
                // lose their hint. Unlike the selection check, this runs in every grid state.
                isCalculateRow = Convert.ToInt32(row["sortno"]) % 2 == 0;
            }
            if (isCalculateRow)
                e.Hint = null;
        }
        #endregion

        #region For summary or grouping feature.
        /// <summary>
        /// 行渲染中
        /// </summary>
        internal protected void _DoRowRendering(object sender, DataGridRowRenderingEventArgs e)
        {
            var rowData = (IHashObject)e.RowData;
            if (rowData == null)
                return;
            //根据配置设置行背景颜色
            foreach (var columnBackColor in rowBackColorInfo)
            {
                // Each entry applies only when the row has its key with a non-empty value. Equals
                // compares types as well as values, so a boxed 1 does not match the string "1". A
                // later matching entry overwrites an earlier colour.
                if (!rowData.ContainsKey(columnBackColor.Key)
                    || string.IsNullOrEmpty(rowData.GetValue<string>(columnBackColor.Key)))
                    continue;
                
                if (rowData[columnBackColor.Key].Equals(columnBackColor.Value.Value))
                e.BackColor = columnBackColor.Value.BackColor;
            }

            if (XWGridState != XWGridState.Grouping)
                return;

            // 渲染计算行
            int sortno = rowData.GetValue<int>("sortno");
            // While grouping, calculated rows with an even sortno get a fixed colour, overriding
            // any colour set above.
            if (sortno % 2 == 0)
            {
                e.BackColor = "#b5f5f0";
            }

        }

        /// <summary>
        /// set GridRowInfo info from server.
        /// </summary>
        void SetGridRowBackColorInfo()
        {
            var gridRowBackColorInfos = XWClientSettings.GridRowBackColorInfoList;
            // For each base-info column whose type has a colour rule, the rule is stored under
            // "<column DataField>_<rule DataField>". Example: "A_B" for fields A and B. That is
            // the row key the rendering step tests. Columns producing the same key overwrite each
            // other.
            foreach (var baseColumn in baseInfoColumnInfos)
            {
                if (gridRowBackColorInfos.ContainsKey(baseColumn.TypeName))
                {
                    var gridRowBackColorInfo = gridRowBackColorInfos[baseColumn.TypeName] as XWGridRowBackColorInfo;

                    var columnInfoKey = string.Format("{0}_{1}", baseColumn.DataField, gridRowBackColorInfo.DataField);
                    rowBackColorInfo[columnInfoKey] = gridRowBackColorInfo;
                }
            }
        }
        #endregion

        #region For Band features.
        /// <summary>
        /// set band column caption.
        /// Please set band column'lwidth  after set database column  width to zero.
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="caption"></param>
        public void SetBandColumCation(string columnName, string caption)
        {
            // Does nothing when the column is not found.
            Column column = FindColumn(columnName);
            if (column != null)
                column.SetBandCaption(caption);
        }
        #endregion

        #region The process from contorl to db

        protected internal override void DoAfterDataModified()
        {
            base.DoAfterDataModified();

            // Expression handling runs only after the base update has finished.
            DoExpressionAfterDataModified();
        }

        protected internal override void DoAfterRowChanged()
        {
            base.DoAfterRowChanged();

            // Expression column summaries are recalculated after the base row change.
            CalExpressColumnSummary();
        }

        protected override void DoClear()
        {
            base.DoClear();
            ClearLayer();
        }

        public void ClearLayer()
        {
            // The stack reference is dropped but the list is emptied in place. The next layer load
            // creates a new stack.
            this.layerStack = null;
            if (this.LayerInfoList != null)
            {
                this.LayerInfoList.Clear();
            }
        }
        #endregion

        #region 重要重法
        /// <summary>
        /// 设置行号
        /// </summary>
        protected virtual void RenderRowNo(object content, int rowIndex)
        {
            // Every row whose index equals rowIndex gets the content as its header.
            foreach (var row in this.GetAllRows())
            {
                if (row.GetIndex() == rowIndex)
                {
                    row.Header = content;
                }
            }
        } 
        #endregion

        #region XWGrid 扩展事件
        public event EventHandler<XWGridPopopMenuEventArgs> PopopMenuLoading;
        public event EventHandler<XWGridPopopMenuEventArgs> PopopMenuLoaded;
        #endregion

        #region XWGrid扩展方法

        protected override void SetServerContextValue(object value)
        {
            base.SetServerContextValue(value);
            // ptype grids outside the simple selector action keep no layer info.
            if (baseInfoColumnInfos != null && baseInfoColumnInfos.Count > 0 && baseInfoColumnInfos[0].TypeName == "ptype" && Form.Action != null && Form.Action.ToString() != "GalbeniaClient.Common.PtypeSimpleSelectorAction")
            {
                return;
            }
            // Only an object array of HashObjects is loaded; any other value leaves layer state
            // untouched.
            if (!(value is object[])) 
            {
                return;
            }
            object[] layerInfoList = (object[])value;
            if (this.layerStack == null)
            {
                this.layerStack = new Stack<LayerInfo>();
            }
            if (this.LayerInfoList == null)
            {
                this.LayerInfoList = new List<LayerInfo>();
            }
            // The stack is cleared before loading but the list is not. Repeated loads therefore
            // append to LayerInfoList, and the last array element ends up on top of the stack.
            this.layerStack.Clear();
            foreach (HashObject jsnoLayerInfo in layerInfoList)
            {
                LayerInfo layerInfo = new LayerInfo();
                // Missing page index, page size or selected row index default to 0.
                layerInfo.PageIndex = jsnoLayerInfo.GetValue<int>("PageIndex", 0);
                layerInfo.PageSize = jsnoLayerInfo.GetValue<int>("PageSize", 0);
                layerInfo.ParentId = jsnoLayerInfo.GetValue<string>("ParentId");
                layerInfo.SelectedRowIndex = jsnoLayerInfo.GetValue<int>("SelectedRowIndex", 0);
                this.layerStack.Push(layerInfo);
                this.LayerInfoList.Add(layerInfo);
            }
        }
        #endregion
        
    }
}
