/*
 * Manages the grid's computed columns, whose expression text is kept in ColumnExpressions and
 * keyed by data field. Expressions are checked against existing columns, turned into read-only
 * number columns, evaluated row by row with rounding by DecimalScale, kept in step with replace
 * text and footer summaries, and removed through guarded deletion. The same part holds the grid's
 * option and state fields, the constructor and Initialize that wire event handlers, the
 * context-menu flow that sets SelectedColumn, and tree expansion sent to the pager. It also has
 * lookups for base-info columns named "$type$field". SelectedColumn, set by cell clicks and the
 * context menu, is the column that deletion and duplicate-name checks act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Common;
using Galbenia.Silverlight;
using System.Collections;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid : DataGrid
    {       
        /// <summary>
        /// Returns true only when every field named in the expression resolves through FindColumn.
        /// Each hidden field must also be a "$" column or pass the saved-config exception below. An
        /// expression that names no fields passes.
        /// </summary>
        private bool IsValidExpression(string exprText)
        {
            IList<string> columns = XWGridColumnExpression.GetFields(exprText);
            foreach (string column in columns)
            {
                Column c = FindColumn(column);
                if (c == null) return false;
                // A hidden ordinary column makes the expression invalid, because its values may
                // not be loaded.
                if (!c.IsVisible && !c.ColumnName.StartsWith("$"))
                { 
                    // A hidden column is still accepted when it saves its initial config and
                    // ConfigData has been loaded without an entry for its DataField.
                    if (c.SaveInitConfig && ConfigData != null && !ConfigData.ContainsKey(c.DataField))
                    {
                        continue;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one read-only XWNumberColumn per ColumnExpressions entry and inserts the accepted
        /// ones one after another from index. Index only advances when a column is actually
        /// inserted, so with index 3 and two accepted entries the columns land at 3 and 4.
        /// </summary>
        private void ExpandExpressionColumns(int index)
        {
            foreach (KeyValuePair<string, ColumnExpressionInfo> col in ColumnExpressions)
            {
                ColumnExpressionInfo ci = col.Value;
                // The column is created before the checks below; entries that fail them simply
                // drop it.
                XWNumberColumn c = new XWNumberColumn();
                c.DataField = col.Key;
                c.ColumnName = col.Key;

                if (!IsValidExpression(ci.Expression)) continue;

                if (string.IsNullOrEmpty(ci.TypeName)) continue;
                c.TypeName = ci.TypeName;

                // Saved visibility and caption win; without saved values the column is visible and
                // its caption is the expression key.
                c.IsVisible = LoadColumnVisible(c) ?? true;
                c.IsReadOnly = true;
                c.Caption = LoadColumnCaption(c) ?? col.Key;
                c.AllowSort = GetExpressionColumnAllowSort(ci.Expression);
                c.DisplayIndex = index;
                // Cell values are supplied through the GetCellValue event only when the grid has
                // no pager.
                if (!HasPager)
                {
                    c.GetCellValue += new EventHandler<ColumnGetCellValueEventArgs>(_DoGetCellValue);
                }
                if (IsEnableAdd(c.DataField))
                {
                    InsertColumn(c, index);
                    index++;
                }

            }
            
        }
        /// <summary>
        /// Gets the expression text from the column itself when it is an XWExpressionTextColumn,
        /// otherwise from ColumnExpressions by data field. The value is then evaluated for the row
        /// and shaped by DecimalScale.
        /// </summary>
        private object GetExpressionColumnValue(Column exprColumn, IHashObject data, int rowIndex)
        {
            string dataField = exprColumn.DataField;
            string exprText = null;
            XWExpressionTextColumn exprTextColumn = exprColumn as XWExpressionTextColumn;
            if (exprTextColumn != null)
            {
                exprText = exprTextColumn.Expression;
                // In this mode variables are substituted into the text and the result is returned
                // without evaluation or rounding.
                if (exprTextColumn.ReplaceExpressionVariableOnly)
                    return XWGridColumnExpression.ReplaceExpressionVariable(this, exprText, data);
            }
            else exprText = ColumnExpressions[dataField].Expression;
            try
            {
                // The evaluator gets the grid and row index as well as the row data, so
                // expressions can be resolved in the context of this row.
                XWGridColumnExpression gridCalcExpr = new XWGridColumnExpression(exprTextColumn, this, rowIndex, exprText);
                object value = gridCalcExpr.Evaluate(data);
                if (exprColumn is XWNumberColumn)
                {
                    XWNumberColumn c = (XWNumberColumn)exprColumn;
                    // For a positive scale the formatted result is parsed back to decimal when
                    // possible, so the cell holds a number; if parsing fails the formatted value
                    // is kept.
                    if (c.DecimalScale > 0)
                    {
                        value = NumberUtils.Format(value, 0, c.DecimalScale);
                        decimal decValue;
                        if (decimal.TryParse(value.ToString(), out decValue))
                        {
                            value = decValue;
                        }
                    }
                    // A scale of 0 yields an int: Convert.ToInt32 rounds half to even, so 2.5
                    // gives 2 and 3.5 gives 4. Null gives 0, and a value that cannot convert also
                    // falls back to 0. A negative scale passes the value through unchanged.
                    if (c.DecimalScale == 0)
                    {
                        try
                        {
                            value = Convert.ToInt32(value);
                        }
                        catch
                        {
                            value = 0;
                        }
                    }
                    return value;
                }
                else
                {
                    // Text columns keep the formatted value for a positive scale; at scale 0 a
                    // numeric string such as "12.6" is parsed and rounded with NumberUtils.Round
                    // to 0 places.
                    if (exprTextColumn.DecimalScale > 0) value = NumberUtils.Format(value, 0, exprTextColumn.DecimalScale);

                    decimal decVal = 0;
                    if (value != null && exprTextColumn.DecimalScale == 0 && decimal.TryParse(value.ToString(), out decVal))
                        value = NumberUtils.Round(decVal, 0);
                    return value;
                }
            }
            catch (Exception err)
            {
                // The setting decides whether a failed evaluation surfaces as an exception
                // carrying the column caption, expression text and original message, or shows as
                // an empty cell.
                if (XWClientSettings.IsReportExpressionErrorMessage)
                {
                    throw new Exception(string.Format("列名：{0} 表达式：{1}  {2}", exprColumn.Caption, exprText, err.Message));
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Whether a column is computed depends only on its DataField being a ColumnExpressions
        /// key; columns without a DataField are never computed.
        /// </summary>
        protected bool IsExpressionColumn(Column column)
        {
            return column.DataField != null && ColumnExpressions.ContainsKey(column.DataField);
        }

        /// <summary>
        /// Recomputes ReplaceText for each expression column present in the grid; keys with no
        /// matching column are skipped.
        /// </summary>
        public void RefreshExpressionColumns()
        {
            foreach (KeyValuePair<string, ColumnExpressionInfo> col in ColumnExpressions)
            {
                Column c = FindColumn(col.Key);
                if (c == null) continue;
                c.ReplaceText = CheckReplaceText(col.Value.Expression);
            }

        }

        /// <summary>
        /// Collects the grid columns backing ColumnExpressions and marks them design-visible.
        /// Display indexes count down from the last column: with 10 columns the first found gets 9
        /// and the next 8.
        /// </summary>
        private IList<Column> GetExpressionColumns()
        {
            IList<Column> columns = new List<Column>();
            int index = 0;
            foreach (string dataField in ColumnExpressions.Keys)
            {
                Column exprColumn = FindColumn(dataField);
                if (exprColumn != null)
                {
                    exprColumn.DesignVisible = true;
                    exprColumn.DisplayIndex = this.Columns.Count - 1 - index;
                    columns.Add(exprColumn);
                    index++;
                }
            }
            return columns;
        }

        /// <summary>
        /// Sends an "UpdateExpressions" command to the pager carrying the current ExpressionInfo
        /// and SummaryFields, so the pager side can refresh computed values.
        /// </summary>
        public void PagerUpdateExpressions()
        {
            IHashObject stateParams = new HashObject();
            IHashObject data = new HashObject();
            data.Add("expressionInfo", ExpressionInfo);
            data.Add("summaryFields", SummaryFields);
            stateParams.Add("Command", "UpdateExpressions");
            stateParams.Add("Data", data);
            Pager.RefreshState(stateParams, true);
        }

        /// <summary>
        /// 删除计算列
        /// </summary>
        /// <param name="column"></param>
        private void DeleteExpressionColumn(Column column)
        {
            // Deletion is refused by AbortException when the field is used in the last filters or
            // orders, or when it is the only visible column. It is also refused when it is the
            // last real column with nothing before it. Otherwise the field's config entries are
            // removed before the column itself.
            if (IsExpressionColumn(column))
            {
                string dataField = SelectedColumn.DataField;

                if (LastFilters.IsDataFieldExist(dataField))
                {
                    throw new AbortException("该列参与了过滤，不能删除！");
                }
                if (IsOrderField(dataField))
                {
                    throw new AbortException("该列参与了排序，不能删除！");
                }
                    
                if (Columns.VisibleColumnCount == 1) throw new AbortException("只剩一列时，不能再删除!");
                // Trailing RowDeleteColumn columns are skipped so the check below compares against
                // the last real data column.
                Column lastColumn = Columns.LastVisibleColumn;
                //去除后面带有删除列的列
                while (lastColumn is RowDeleteColumn)
                {
                    lastColumn = Columns.GetPreviousColumn(lastColumn, true, false, null);
                }
                if (Columns.GetPreviousColumn(SelectedColumn, true, false, null) == null
                    && lastColumn == SelectedColumn)//当前列是最后一列，且前一列也是锁定列
                    throw new AbortException("只剩一列非锁定列时，不能再删除!");

                // The expression, number format and visibility entries are cleared so saved config
                // no longer refers to the field.
                if (ColumnExpressions.ContainsKey(dataField)) ColumnExpressions.Remove(dataField);
                if (ColumnsNumberFormat.ContainsKey(dataField)) ColumnsNumberFormat.Remove(dataField);
                if (ColumnsVisible.ContainsKey(dataField)) ColumnsVisible.Remove(dataField);
                Columns.Remove(SelectedColumn);
                // Reorder and config notifications follow the removal so listeners see the final
                // column set.
                NotifyColumnReordered();
                NotifyConfigChanged(true);
                // Stored per-row values are removed only when the setting keeps dynamic expression
                // values.
                if(XWClientSettings.SaveDynamicExpressionColumnValue)RefreshSource(dataField);
                if (LastFilters.FindByDataField(dataField) != null) {
                    Pager.Refresh();
                }
            }
        }

        /// <summary>
        /// Linear scan of LastOrders using case-sensitive string equality on dataField.
        /// </summary>
        private bool IsOrderField(string dataField)
        {
            foreach (_ScriptDataOrder item in LastOrders)
            {
                if (item.dataField.Equals(dataField)) return true;
            }
            return false;
        }

        /// <summary>
        /// When DataSource holds every record (its Count equals DataController.RecordCount), the
        /// key is removed from each row directly. Otherwise DataController is asked to drop the
        /// field's values.
        /// </summary>
        private void RefreshSource(string dataField)
        {
            if (DataSource != null && DataSource.Count == DataController.RecordCount)
            {
                foreach (HashObject item in DataSource)
                {
                    item.Remove(dataField);
                }
            }
            else
            {
                DataController.RemoveColumnValue(dataField);
            }
        }

        /// <summary>
        /// With a pager, "$" columns have their content refreshed and number expression columns get
        /// ReplaceText from their expression. Without a pager, number expression columns get their
        /// summary recomputed instead.
        /// </summary>
        private void DoCheckExpressionColumnReplaceText()
        {
            foreach (Column column in ColumnsInternal)
            {
                if (column.DataField == null) continue;
                if (HasPager && column.ColumnName[0] == '$') RefreshColumnContent(column);

                if (column is XWNumberColumn && ColumnExpressions.ContainsKey(column.DataField))
                {
                    if (HasPager)
                    {
                        column.ReplaceText = CheckReplaceText(ColumnExpressions[column.DataField].Expression);
                    }
                    else CalcVirtualColumnSummary(column);
                }
            }
        }

        /// <summary>
        /// Splits the expression on + - * / ( ) and tab and returns the ReplaceText of the first
        /// referenced number column that has one. For "a+(b*2)" the tokens are "a", "", "b", "2",
        /// ""; blanks are skipped and "2" finds no column. The result is null when no token
        /// qualifies.
        /// </summary>
        private string CheckReplaceText(string exprText)
        {
            char[] splits = new char[] { '+', '-', '*', '/', '(', ')', '\t' };
            string[] columns = exprText.Split(splits);
            foreach (string s in columns)
            {
                if (s.Trim() == "") continue;
                Column c = FindColumn(s.Trim());
                if (c != null && c is XWNumberColumn)
                {
                    if (!string.IsNullOrEmpty(c.ReplaceText))
                    {
                        return c.ReplaceText;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// After data changes, cells of the editing row are refreshed for "$" columns, expression
        /// text columns and number expression columns. Non-"$" columns among them that sum in the
        /// footer also get their summary recalculated.
        /// </summary>
        private void DoExpressionAfterDataModified()
        {
            foreach (Column column in ColumnsInternal)
            {
                if (column.DataField == null) continue;

                if (column.ColumnName[0] == '$' || column is XWExpressionTextColumn || (column is XWNumberColumn && ColumnExpressions.ContainsKey(column.DataField)))
                {
                    RefreshEditingRowColumnContent(column);
                    if (column.ColumnName[0] != '$' && column.SummaryKind == ColumnSummaryKind.Sum) CalcVirtualColumnSummary(column);
                }
            }
        }

        /// <summary>
        /// Any column with ReplaceText shows it as its footer, even one without a DataField.
        /// Expression columns then have their summary recalculated, which can overwrite that
        /// footer.
        /// </summary>
        private void CalExpressColumnSummary()
        {
            foreach (Column column in ColumnsInternal)
            {
                if (!string.IsNullOrEmpty(column.ReplaceText))
                {
                    column.Footer = column.ReplaceText;
                }
                if (string.IsNullOrEmpty(column.DataField)) continue;
                if (ColumnExpressions.ContainsKey(column.DataField))
                {
                    CalcVirtualColumnSummary(column);
                }
            }
        }

        /// <summary>
        /// Tokens are split on the same operator set as CheckReplaceText. Numeric literals and
        /// names that match no column are ignored, and the first referenced column with AllowSort
        /// false makes the result false. For "qty*1.5", only qty is checked.
        /// </summary>
        private bool GetExpressionColumnAllowSort(string expression)
        {
            //如果同树表达式中有不允许排序的列，则该列不允许排序
            char[] splits = { '+', '-', '*', '/', '(', ')', '\t' };
            string[] exprItems = expression.Trim().Split(splits);
            foreach (string e in exprItems)
            {
                if (e.Trim() == "") continue;
                decimal temp;
                if (decimal.TryParse(e, out temp)) continue;
                Column column = FindColumn(e);
                if (column == null) continue;
                if (!column.AllowSort) return false;
            }
            return true;
        }

        /// <summary>
        /// 指示列标是否被选中
        /// </summary>
        public Column SelectedColumn
        {
            // Set by _DoCellClick and _DoContextMenu; DeleteExpressionColumn and ExistsColumn read
            // it.
            get { return dc; }
            protected internal set { dc = value; }
        }

        /// <summary>
        /// 是否允许（假）设定当前所选列。即是否允许根据光标位置设定所选列。
        /// 该属性只影响所选列，但不影响当前列，即不影响光标的移动。
        /// </summary>
        public bool AllowSetSelectColum
        {
            get { return allowSetSelectColum; }
            set { allowSetSelectColum = value; }
        }

        /// <summary>
        /// The type initializer runs once, before the first XWGrid is created or a static member is
        /// used. It sets updateColDisplayIndexAfterHideCol and records this assembly in
        /// Platform.XiWaAssembly.
        /// </summary>
        static XWGrid()
        {
            updateColDisplayIndexAfterHideCol = true;
            Platform.XiWaAssembly = typeof(XWGrid).Assembly;
        }

        public bool IsExpressTextValueMarked = true;
        private string sonNumField = "sonnum";
        private string rowLevelField = "rowlevel";
        private string isExpandField = "isexpanded";
        private string nextLayerDoubleClickHint = "鼠标双击即可进入子层";
        private bool nextLayerDoubleClickEnabled = true;
        private bool allowExpression = true;
        private bool allowGrouping = true;
        private bool allowExport = true;
        private bool allowConfig = false;
        private bool allowFilter = true;
        private bool allowDistributing = true;
        private bool allowCollapse = true;
        private bool allowBaseInfoFilter = true;
        private bool allowLocate = true;
        private bool currentPageLocate = false;
        private bool allowHideColumn = true;
        private bool allowDisplayNumberFormat = true;
        private bool allowAddColumn = true;
        private bool allowModifyProcedure = false;
        private bool isDistributing = false;
        private bool allowCustomization = true;
        private bool allowResetConfig = true;
        private bool allowCopyCellText = true;
        private bool allowFrozen = true;
        private bool allowAddSelfColumn = false;
        private bool allowModifySelfColumn = false;
        private bool allowDeleteSelfColumn = false;
        private IDictionary<string, MenuItem> mainMenuItemList = new Dictionary<string, MenuItem>();
        private IHashObject baseInfoFieldLists = new HashObject();
        private IHashObject numberFieldCaptions = new HashObject();
        private IList<string> numberColumnTypeNames = new List<string>();
        private IHashObject baseInfoKeyFields = new HashObject();
        private IList<string> otherColumnsFields = new List<string>();
        private IList<string> dateColumnsFields = new List<string>();
        private List<Column> hidedColumns = new List<Column>();
        private List<Column> distributingNoCurrentPageColumns = new List<Column>();
        private List<Column> distributingHidedColumns = new List<Column>();
        private IList<string> summaryFields = new List<string>();
        private IHashObject numberTypeNames = new HashObject();
        private IList<XWBaseInfoColumnInfo> baseInfoColumnInfos = new List<XWBaseInfoColumnInfo>();
        private IList<string> permitGroupNames = new List<string>();
        private string distributingColumnName = string.Empty;
        /// <summary>
        /// While true, a context-menu request that resolves to no column shows nothing.
        /// </summary>
        private bool isFirstFilter = true;
        private XWGridState gridState = XWGridState.Common;
        private IHashObject baseColumnRootLengthInfos = new HashObject();
        private HashObject lastSearchItems = new HashObject();
        private int currentTransPageIndex = 0;
        private int transPageSize = 5;
        private IList<string> loadedDataColumns = new List<string>();
        private IList<XWBaseInfoColumn> affixationColumns = new List<XWBaseInfoColumn>();
        private IHashObject designColumnsVisible = new HashObject();
        private IHashObject numberColumnSummaryExpression = new HashObject();
        /// <summary>
        /// Holds the row index of the last tree toggle sent to the pager; -1 until a toggle
        /// happens.
        /// </summary>
        private int rowIndex = -1;
        private bool refreshDefaultGrouingStatePager = false;
        private IDictionary<string, XWGridRowBackColorInfo> rowBackColorInfo = new Dictionary<string, XWGridRowBackColorInfo>();
        private IHashObject gridStateParams = null;
        private XWPopupMenu xwPopupMenu = null;
        /// <summary>
        /// Reset to true on each context menu and set false when the menu opens over a row-delete,
        /// check-box or multi-select column.
        /// </summary>
        private bool hasFocus = true;
        private bool allowDistributingReport = true;
        private IHashObject customColumnsCatpion = null;
        private bool allowSetSelectColum = false;
        private bool? autoBuildBaseInfo = null;
        /// <summary>
        /// When false, the context-menu handler returns before touching the event arguments.
        /// </summary>
        private bool allowXiWa = true;

        /// <summary>
        /// The handlers are attached in the constructor so they are active before any data binding;
        /// the popup menu is created last because it is given this grid.
        /// </summary>
        public XWGrid()
        {
            GetRowNo += new EventHandler<DataGridGetRowNoEventArgs>(_DoGetRowNo);
            RowMouseEnter += new EventHandler<DataGridRowMouseEnterEventArgs>(_DoRowMouseEnter);
            RowDoubleClick += new EventHandler(_DoRowDoubleClick);
            RowRendering += new EventHandler<DataGridRowRenderingEventArgs>(_DoRowRendering);
            ContextMenu += new EventHandler<DataGridContextMenuEventArgs>(_DoContextMenu);
            UseFilterPanel = XWClientSettings.UseDefaultFilterPanel;
            BeforeDataBind += new EventHandler(DoBeforeDataBind);
            CellClick += new EventHandler<DataGridCellClickEventArgs>(_DoCellClick);
            xwPopupMenu = new XWPopupMenu(this);
        }

        private void _DoCellClick(object sender, DataGridCellClickEventArgs e)
        {
            SelectedColumn = e.Column;
        }

        /// <summary>
        /// base.Initialize runs first so FrozenColumnCount is already set when it is saved as the
        /// default frozen count. The filter panel is built only when the panel is enabled and a
        /// pager exists.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            defaultFrozenColumnCount = FrozenColumnCount;
            if (UseFilterPanel && HasPager)
            {
                InitFilterPanel();
            }
            RowToggleExpanded += (sender, e) =>
            {
                DoRowToggleExpanded(e);
            };
        }

        /// <summary>
        /// Column names are expected as "$type$field$..."; splitting "$Dept$deptid$name" on '$'
        /// gives "", "Dept", "deptid", "name". The base-info column is then looked up by the text
        /// before the last '$', here "$Dept$deptid". Names without '$' are ignored.
        /// </summary>
        protected virtual void DoRowToggleExpanded(DataGridRowToggleExpandedEventArgs e)
        {
            string columnName = e.Column.ColumnName;
            if (columnName.IndexOf('$') == -1) return;
            string typeName = columnName.Split('$')[1];
            string dataField = columnName.Split('$')[2];
            IHashObject treeExpandInfo = new HashObject();
            XWBaseInfoColumn column = (XWBaseInfoColumn)FindColumn(columnName.Substring(0, columnName.LastIndexOf('$')));
            // Tree expansion uses the column's ExpandDataField when tree expand is on and that
            // field is set; otherwise it uses the data field from the name.
            string expandField = (EnableTreeExpand && !string.IsNullOrEmpty(column.ExpandDataField)) ? column.ExpandDataField : dataField;
            // The row's value in the expand field becomes the parent id; the flags are sent as 1
            // or 0.
            object pid = ((IHashObject)e.RowData)[expandField];
            treeExpandInfo["PId"] = pid;
            treeExpandInfo["isExpand"] = e.NewValue ? 1 : 0;
            treeExpandInfo["EnableTreeExpand"] = EnableTreeExpand ? 1 : 0;
            CollapseGroupingParams groupingParams = new CollapseGroupingParams(typeName, dataField, 0, expandField);
            groupingParams.TreeExpandInfo = treeExpandInfo;
            groupingParams.GroupingType = GroupingType.BaseInfoGrouping;
            groupingParams.Command = CollapseGroupExpand;
            groupingParams.SelectedRowPid = pid;
            IHashObject stateParams = CreateGridStateParams(groupingParams);
            // The toggled row index is kept before the pager refresh is requested.
            rowIndex = e.RowIndex;
            Pager.RefreshState(stateParams, true);
        }

        public string AllowSortColumns
        {
            get { return dd; }
            set { dd = value; }
        }

        public bool EnableTreeExpand
        {
            get { return de; }
            set { de = value; }
        }

        private bool SelectedColumnIsFrozened
        {
            get { return SelectedColumn.IsFrozen; }
        }

        internal Column UnitColumn
        {
            get { return df; }
            set { df = value; }
        }

        /// <summary>
        /// The menu is skipped entirely while the pager is loading. The target column is the one
        /// under the mouse, then the focused column.
        /// </summary>
        private void _DoContextMenu(object sender, DataGridContextMenuEventArgs e)
        {
            if (!allowXiWa) return;
            if (HasPager && Pager.IsLoading) return;
            hasFocus = true;
            e.Cancel = true;
            SelectedColumn = FindMouseOverColumn(e.Location);
            if (SelectedColumn == null)
            {
                SelectedColumn = FocusedColumn;
            }
            // With no column, nothing opens while isFirstFilter is still true; otherwise the
            // no-column menu is shown.
            if (SelectedColumn == null)
            {
                if (isFirstFilter) return;
                LoadMenuFocusedColumnIsNull(e);
            }
            else
            {
                if (SelectedColumn is RowDeleteColumn || SelectedColumn is CheckBoxColumn || SelectedColumn is MultiSelectColumn)
                {
                    hasFocus = false;
                }
                xwPopupMenu.PopupAt(e.Location);
                e.Cancel = true;
            }
        }

        private void LoadMenuFocusedColumnIsNull(DataGridContextMenuEventArgs e)
        {
            xwPopupMenu.PopupFocusedColumnIsNull(e.Location);
            e.Cancel = true;
        }

        /// <summary>
        /// Looks up the column named keyField + "_" + displayField, e.g. "dept_name"; a missing
        /// column counts as not visible.
        /// </summary>
        private bool IsVisibledColumn(string keyField, string displayField)
        {
            Column c = FindColumn(keyField + "_" + displayField);
            if (c == null) return false;
            return c.IsVisible;
        }

        private bool IsConfigSaveColumn(string keyField)
        {
            Column c = FindColumn(keyField);
            if (c == null) return false;
            return c.SaveInitConfig;
        }

        private void DoUnFrozen()
        {
            ConfigFrozenColumnCount(0);
        }

        /// <summary>
        /// Rebuilds "$type$field" from a "$" column name and maps it through baseInfoKeyFields to
        /// the key data field. For "$Dept$deptid$name" it looks up "$Dept$deptid"; non-"$" names or
        /// unknown keys give null.
        /// </summary>
        private string GetBaseInfoDataField(string columnName)
        {
            if (columnName[0] != '$') return null;
            string typeName = columnName.Split('$')[1];
            string dataField = columnName.Split('$')[2];
            string baseInfoColumnName = GetXWBaseInfoColumnName(typeName, dataField);
            if (!baseInfoKeyFields.ContainsKey(baseInfoColumnName)) return null;
            return baseInfoKeyFields.GetValue<string>(baseInfoColumnName);
        }

        internal bool IsConfigDisplayCations(string columnName)
        {
            string dataField = GetBaseInfoDataField(columnName);
            if (dataField == null) return false;
            return HasDisplayCaptions(dataField);
        }

        /// <summary>
        /// Expansion is refused when no key field is found. It is also refused when any matching
        /// info has display captions without AllowExpand set to true; matching compares against the
        /// lowercased field.
        /// </summary>
        private bool AllowBaseInfoExpand(string columnName)
        {
            string dataField = GetBaseInfoDataField(columnName);
            if (columnName[0] != '$' || dataField == null)
            {
                return false;
            }
            foreach (XWBaseInfoColumnInfo info in baseInfoColumnInfos)
            {
                if (info.DataField.Equals(dataField.ToLower()))
                {
                    if (!string.IsNullOrEmpty(info.DisplayCaptions) && info.AllowExpand != true) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares against the lowercased data field, while the IsDisplayCaptions overloads below
        /// compare the field exactly as given.
        /// </summary>
        private bool HasDisplayCaptions(string dataField)
        {
            foreach (XWBaseInfoColumnInfo info in baseInfoColumnInfos)
            {
                if (info.DataField.Equals(dataField.ToLower()))
                {
                    if (!string.IsNullOrEmpty(info.DisplayCaptions)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// displayFields is overwritten by each matching info, so without captions it ends as the
        /// last match's fields; the method returns true at the first match that has captions.
        /// </summary>
        internal bool IsDisplayCaptions(string dataField, out string displayFields)
        {
            displayFields = string.Empty;
            foreach (XWBaseInfoColumnInfo info in baseInfoColumnInfos)
            {
                if (info.DataField.Equals(dataField))
                {
                    displayFields = info.DisplayFields;
                    if (!string.IsNullOrEmpty(info.DisplayCaptions)) return true;
                }
            }
            return false;
        }

        internal bool IsDisplayCaptions(string dataField, out string displayFields, out string displayCaptions)
        {
            displayFields = string.Empty;
            displayCaptions = string.Empty;
            foreach (XWBaseInfoColumnInfo info in baseInfoColumnInfos)
            {
                if (info.DataField.Equals(dataField))
                {
                    displayFields = info.DisplayFields;
                    displayCaptions = info.DisplayCaptions;
                    if (!string.IsNullOrEmpty(info.DisplayCaptions)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the display captions of the first info whose field equals the column's key field
        /// and checks whether caption is one of its comma-separated entries.
        /// </summary>
        internal bool IsDisplayCaptions(string columnName, string caption)
        {
            string displayCaptions = string.Empty;
            string dataField = GetBaseInfoDataField(columnName);
            if (dataField == null) return false;
            if (string.IsNullOrEmpty(caption)) return false;
            foreach (XWBaseInfoColumnInfo info in baseInfoColumnInfos)
            {
                if (info.DataField.Equals(dataField))
                {
                    displayCaptions = info.DisplayCaptions;
                    break;
                }
            }
            return IsExistString(caption, displayCaptions);
        }

        /// <summary>
        /// Entries are compared exactly and untrimmed: in "A,B" the caption "B" matches, but in "A,
        /// B" the entry is " B" and does not.
        /// </summary>
        private bool IsExistString(string subString, string fullString)
        {
            if (string.IsNullOrEmpty(fullString)) return false;
            foreach (string s in fullString.Split(','))
            {
                if (s.Equals(subString)) return true;
            }
            return false;
        }

        /// <summary>
        /// Checks displayField against the column's comma-separated DisableFields list; a missing
        /// column or an empty list gives false.
        /// </summary>
        private bool IsDisableFields(string columnName, string displayField)
        {
            Column c = FindColumn(columnName);
            if (c == null) return false;
            string disableFields = (c as XWBaseInfoColumn).DisableFields;
            if (!string.IsNullOrEmpty(disableFields))
            {
                foreach (string s in disableFields.Split(','))
                {
                    if (s.Equals(displayField)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Throws AbortException when field equals, ignoring case, any data field, caption or
        /// display caption from GetColumns, or any name FindColumn resolves. When includeSelf is
        /// false, an entry matching SelectedColumn's DataField and Caption is skipped. Display
        /// captions come from Columns at the same index and only while that index is in range.
        /// </summary>
        internal void ExistsColumn(string field, bool includeSelf)
        {
            HashObject columns = GetColumns();
            List<string> dataFields = (List<string>)columns["DataField"];
            List<string> captions = (List<string>)columns["Caption"];
            for (int i = 0; i < dataFields.Count; i++)
            {
                string dataField = dataFields[i];
                string caption = captions[i];
                string displayCaption = "";
                if (i < Columns.Count) displayCaption = Columns[i].DisplayCaption;
                if (!includeSelf && SelectedColumn.DataField == dataField && SelectedColumn.Caption == caption) continue;
                if (string.Compare(field, dataField, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(field, caption, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(field, displayCaption, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    throw new AbortException(string.Format("名为'{0}'的字段已经存在了！", field));
                }
            }
            if (FindColumn(field) != null)
            {
                throw new AbortException(string.Format("名为'{0}'的字段已经存在了！", field));
            }
        }

        /// <summary>
        /// ("Dept", "deptid") becomes "$Dept$deptid", the form parsed by DoRowToggleExpanded and
        /// GetBaseInfoDataField.
        /// </summary>
        private string GetXWBaseInfoColumnName(string typeName, string dataField)
        {
            return string.Format("${0}${1}", typeName, dataField);
        }

        /// <summary>
        /// Returns null both when no column has that name and when the column found is not an
        /// XWBaseInfoColumn.
        /// </summary>
        private XWBaseInfoColumn FindXWBaseInfoColumn(string columnName)
        {
            Column c = FindColumn(columnName);
            if (c != null && c is XWBaseInfoColumn) return c as XWBaseInfoColumn;
            return null;
        }
    }
}
