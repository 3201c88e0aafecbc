/*
 * Adds to the XWGrid data grid its feature switches, its number-format pipeline and a nested
 * helper that decides which custom-column items appear in the context menu. Number formats come
 * from server settings in serverInfo ("numberConfigs", keyed by lower-cased type name) and from
 * per-field user choices in ColumnsNumberFormat. ApplyNumberConfig combines them and passes the
 * result to ConfigNumbeColumnFormat, which builds a format table and asks the owning grid to
 * redraw the column. SummaryFields, NumberFieldCaptions and HidedColumns clear and refill a shared
 * list or table on each read, so an object returned earlier changes when the property is read
 * again. Most Allow properties are plain flags, but DefaultXWGridState and AllowExport also change
 * other state when used.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.IxveRix;
using Galbenia.IxveRix.Script;
using Galbenia.IxveRix.Script.Proxy;
using System.Windows.Media.Effects;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media.Animation;

using Galbenia.Windows.Controls.IxveRix.UI;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid : DataGrid
    {
        /// <summary>
        /// 隐藏列后触发的事件
        /// </summary>
        public event EventHandler<AfterHideColumnEventArgs> AfterHideColumn
        {
            add { da += value; }
            remove { da -= value; }
        }

        /// <summary>
        /// Copies the handlers added through AfterHideColumn into a local before testing for null,
        /// so a handler removed between the test and the call cannot leave a null delegate to
        /// invoke. With no subscribers nothing is raised.
        /// </summary>
        internal void RaisAfterHideColumn(Column hiddenColumn)
        {
            EventHandler<AfterHideColumnEventArgs> handler = da;
            if (handler != null)
            {
                handler(
                    this
                    , new AfterHideColumnEventArgs(hiddenColumn)
                    );
            }
        }

        #region PRIVATE 的功能函数
        /// <summary>
        /// 当参数所指定的列为基础信息列且允许展开时，为所有与该列关联的列设置允许展开
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="allowExpand"></param>
        protected void SetBaseInfoColumnExpand(string columnName, bool allowExpand)
        {
            // Null or empty names return at once, and so does any name not starting with "$",
            // which is the base-info marker also tested by IsBaseInfoColumn and
            // NumberFieldCaptions.
            if (string.IsNullOrEmpty(columnName))
                return;

            if (!columnName.StartsWith("$"))
                return;

            // The column name is mapped to its data field because baseInfoColumnInfos entries are
            // matched on DataField. Every entry sharing that field gets the flag, so one "$"
            // column can switch several entries at once. An empty list changes nothing.
            string dataField = this.GetBaseInfoDataField(columnName);
            foreach (XWBaseInfoColumnInfo columnInfo in baseInfoColumnInfos)
            {
                if (columnInfo.DataField.Equals(dataField))
                {
                    columnInfo.AllowExpand = allowExpand;
                }
            }
        }

        /// <summary>
        /// 对DataGrid的FocusNextRowFirstColumn的代码扩展
        /// </summary>
        protected void FocusXWNextRowFirstColumn()
        {
            // After the base grid moves focus, SelectedColumn is set to the newly focused column.
            // Code that reads SelectedColumn, such as IsNumberColumn and the self-column menu
            // conditions, then sees the column the user landed on rather than the previous one.
            base.FocusNextRowFirstColumn();
            this.SelectedColumn = base.FocusedColumn;
        }
        /// <summary>
        /// 是否允许显示当前页快速查询的按钮
        /// </summary>
        /// <returns></returns>
        internal bool IsAllowCurrentPageFilterVisible()
        {
            // The button needs both the CurrenPageFilter switch and a filter reported by the base
            // grid. If either is false, the button is hidden.
            return CurrenPageFilter && base.HasGridFilter();
        }
        /// <summary>
        /// 展开设计时指定的右键菜单
        /// </summary>
        /// <param name="point"></param>
        protected void PopupMenuAt(Point point)
        {
            this.xwPopupMenu.PopupAt(point);
        }

        /// <summary>
        /// 客户机刷新数字的配置信息，刷新后会重置本地客户机的数字格式。
        /// </summary>
        internal void ReApplyNumberConfig()
        {
            // Nothing is reapplied while a distribution is in progress, so column formats stay as
            // they were when it began.
            if (isDistributing)
                return;

            // Without serverInfo there is nothing to apply. A null "numberConfigs" table is
            // ignored by ApplyNumberConfig's own null check.
            if (this.serverInfo != null)
                this.ApplyNumberConfig(serverInfo.GetValue<HashObject>("numberConfigs"));
        }
        /// <summary>
        /// 装设数字的配置信息
        /// </summary>
        /// <param name="data"></param>
        internal void ApplyNumberConfig(IHashObject data)
        {
            // A null table leaves every column as it is.
            if (data == null)
                return;

            XWNumberColumn numberColumn;
            int numberFormat;
            int digits;

            // Each XWNumberColumn is handled on its own, and other column kinds are skipped.
            // Format and digits start from the column's own settings and may be replaced by the
            // server config for its type. The format may then be replaced by the user's per-field
            // choice or by the grid default before it is applied.
            foreach (Column column in this.ColumnsItemsInternal)
            {
                if (!(column is XWNumberColumn))
                    continue;

                numberColumn = column as XWNumberColumn;
                numberFormat = (int)numberColumn.NumberFormat;
                // A DecimalDigits of zero falls back to DecimalScale. For example, DecimalDigits 0
                // with DecimalScale 4 starts with digits = 4, while DecimalDigits 2 gives 2
                // whatever the scale.
                digits = numberColumn.DecimalDigits == 0 ? numberColumn.DecimalScale : numberColumn.DecimalDigits;
                // 一定是数字类型
                if (string.IsNullOrEmpty(numberColumn.TypeName))
                {
                    // Columns without a TypeName skip every later step, including the user's
                    // per-field format and the grid default.
                    continue;
                }
                // 看看该列的类型是否在服务器设定的配置中

                bool hasColumnConfig = false;
                // Server configs are matched on the lower-cased type name. Columns whose parent is
                // an XWDynamicColumn never take the server config and keep their own format and
                // digits.
                if (data.ContainsKey(numberColumn.TypeName.ToLower())
                    && !(numberColumn.Parent is XWDynamicColumn)
                    )
                {
                    HashObject columnConfig = (HashObject)data[numberColumn.TypeName.ToLower()];
                    numberFormat = columnConfig.GetValue<int>("NumberFormat");
                    digits = columnConfig.GetValue<int>("Digits");

                    NumberRoundMode roundMode = columnConfig.GetValue<NumberRoundMode>("RoundMode", NumberRoundMode.Normal);
                    int decimalPrecision = columnConfig.GetValue<int>("DecimalPrecision");
                    // Only a positive precision overwrites the column's DecimalPrecision; zero or
                    // a negative value keeps the existing one.
                    if (decimalPrecision > 0) numberColumn.DecimalPrecision = decimalPrecision;

                    // Zero server digits turn the column into a no-decimal type. FloatForGrouping
                    // becomes FloatNoGrouping, and any other type except FloatNoGrouping becomes
                    // IntegerNoGrouping. A column that is already FloatNoGrouping, including one
                    // converted on the line above, keeps that type.
                    if (digits == 0)
                    {
                        if (numberColumn.NumberType == NumberType.FloatForGrouping)
                            numberColumn.NumberType = NumberType.FloatNoGrouping;

                        if (numberColumn.NumberType != NumberType.FloatNoGrouping)
                            numberColumn.NumberType = NumberType.IntegerNoGrouping;
                    }
                    // IsMoney and RoundMode are set only in this server branch. RoundMode is read
                    // with Normal passed as the fallback value.
                    numberColumn.IsMoney = columnConfig.GetValue<bool>("IsMoney");
                    numberColumn.RoundMode = roundMode;
                }

                // A user format stored by SaveColumnNumberFormat for this DataField replaces the
                // format chosen so far but not the digits. It also sets DisplayEmptyForZero when
                // that key is present.
                if (numberColumn.DataField != null && ColumnsNumberFormat.ContainsKey(numberColumn.DataField))
                {
                    HashObject numberFormatValue = this.ColumnsNumberFormat.GetValue<HashObject>(numberColumn.DataField,new HashObject());
                    numberFormat = numberFormatValue.GetValue<int>("NumberFormat");
                    if (numberFormatValue.ContainsKey("DisplayEmptyForZero"))
                        numberColumn.DisplayEmptyForZero = numberFormatValue.GetValue<bool>("DisplayEmptyForZero");

                    // hasColumnConfig records only a user choice, not a server config. The grid
                    // default below can therefore override a server format but never a user's.
                    hasColumnConfig = true;
                }
                // Example: UseDefaultNumberFormat is true, the server config gives Account and
                // there is no user entry, so the column ends up with defaultNumberFormat. If the
                // field has a user entry, the user's format is kept instead.
                if (UseDefaultNumberFormat && !hasColumnConfig)
                    numberFormat = (int)defaultNumberFormat;

                // Passing true asks for a content refresh, so each column's cells are redrawn with
                // its new format.
                ConfigNumbeColumnFormat(column, (XWNumberFormat)numberFormat, digits, true);
            }
        }
        /// <summary>
        /// 保存用户修改后的列数字格式信息
        /// </summary>
        /// <param name="value"></param>
        internal void SaveColumnNumberFormat(object value)
        {
            // A non-null value that is not an IHashObject makes this cast throw. A null value
            // returns without any change.
            IHashObject data = (IHashObject)value;
            if (data == null)
                return;

            // Entries are keyed by DataField, so a missing or empty field stores nothing.
            string dataField = data.GetValue<string>("DataField");
            if (string.IsNullOrEmpty(dataField))
                return;

            // An existing entry for the same field is replaced by the whole object passed in.
            // ApplyNumberConfig later reads its "NumberFormat" and "DisplayEmptyForZero" keys.
            // NotifyConfigChanged(true) then reports the new setting as a configuration change.
            ColumnsNumberFormat[dataField] = value;
            NotifyConfigChanged(true);
        }

        internal int GetNumberConfigDigits(XWNumberColumn column)
        {
            // The starting 2 is overwritten on both paths. When the type has a server config, its
            // Digits is used: TypeName "Money" with a server entry under "money" holding Digits 4
            // returns 4. Otherwise, including a null TypeName, the column's DecimalScale is
            // returned.
            int ret = 2;
            // serverInfo must be set before this is called. The TypeName is looked up
            // lower-cased, matching how server configs are keyed.
            IHashObject numberTypeInfos = this.serverInfo.GetValue<HashObject>("numberConfigs");
            if (column.TypeName != null && numberTypeInfos.ContainsKey(column.TypeName.ToLower()))
            {
                IHashObject numberConfigs = (HashObject)numberTypeInfos[column.TypeName.ToLower()];
                ret = numberConfigs.GetValue<int>("Digits");
            }
            else
            {
                ret = column.DecimalScale;
            }
            return ret;
        }

        internal void ConfigNumbeColumnFormat(Column column, XWNumberFormat format, int digits, bool isfreshContent)
        {
            // Non-number columns are ignored, so callers can pass any column.
            if (!(column is XWNumberColumn))
                return;

            XWNumberColumn numberColumn = column as XWNumberColumn;
            IHashObject numberFormat = new HashObject();

            // The format is stored on the column before the table is built. The column's
            // NumberFormat reflects it even for a format the switch below does not list, which
            // gets an empty table.
            numberColumn.NumberFormat = format;
            // Each format maps to a scale, digits and thousands separator. Normal and UpperCase
            // use (digits, 0, no separator), ZeroPostfix uses (digits, digits, no separator) and
            // Semicolon uses (digits, digits, separator). Account ignores digits and uses (2, 2,
            // separator). Example: with digits 3, ZeroPostfix gives scale 3 and digits 3, while
            // Normal gives scale 3 and digits 0.
            switch (format)
            {
                case XWNumberFormat.Normal:
                    numberFormat = GetXWNumberFormatInfo(digits, 0, false, XWNumberFormat.Normal);
                    break;
                case XWNumberFormat.Account:
                    numberFormat = GetXWNumberFormatInfo(2, 2, true, XWNumberFormat.Account);
                    break;
                case XWNumberFormat.ZeroPostfix:
                    numberFormat = GetXWNumberFormatInfo(digits, digits, false, XWNumberFormat.ZeroPostfix);
                    break;
                case XWNumberFormat.UpperCase:
                    numberFormat = GetXWNumberFormatInfo(digits, 0, false, XWNumberFormat.UpperCase);
                    break;
                case XWNumberFormat.Semicolon:
                    numberFormat = GetXWNumberFormatInfo(digits, digits, true, XWNumberFormat.Semicolon);
                    break;
            }
            // When isfreshContent is true, the owning grid redraws the column's cell contents;
            // otherwise it only calls RefreshColumnState. Both paths go through OwningGrid, which
            // must be set.
            numberColumn.ApplyNumberType(numberFormat);
            if (isfreshContent)
                numberColumn.OwningGrid.RefreshColumnContent(numberColumn);
            else
            {
                numberColumn.OwningGrid.RefreshColumnState(numberColumn);
            }
        }

        /// <summary>
        /// Builds the table handed to ApplyNumberType. NumberFormat is stored as the enum value
        /// itself, while the other three entries are the plain int and bool arguments.
        /// </summary>
        IHashObject GetXWNumberFormatInfo(int decimalScale, int decimalDigits, bool displayThousandSeperator, XWNumberFormat format)
        {
            IHashObject data = new HashObject();
            data["DecimalScale"] = decimalScale;
            data["DecimalDigits"] = decimalDigits;
            data["DisplayThousandSeperator"] = displayThousandSeperator;
            data["NumberFormat"] = format;
            return data;
        }
        #endregion


        #region 定义在XWGrid上用到的属性

        /// <summary>
        /// 当前XWGrid所允许新的系统设计用的功能
        /// </summary>
        public bool AllowXiWa
        {
            get { return allowXiWa; }
            set { allowXiWa = value; }
        }
        /// <summary>
        /// 启动计算式
        /// </summary>
        public bool AllowExpression
        {
            get { return allowExpression; }
            set { allowExpression = value; }
        }
        /// <summary>
        /// 允许分组功能
        /// </summary>
        public bool AllowGrouping
        {
            get { return allowGrouping; }
            set { allowGrouping = value; }
        }
        /// <summary>
        /// 启动分发报表功能
        /// </summary>
        public bool AllowDistributing
        {
            get { return allowDistributing; }
            set { allowDistributing = value; }
        }
        /// <summary>
        /// 允许导出
        /// </summary>
        public bool AllowExport
        {
            get
            {
                // When the client-wide setting has a value, it is ANDed into allowExport and
                // written back. A false setting therefore turns the stored flag off, and later
                // reads stay false even if the setting is cleared, until the setter assigns a new
                // value. A true setting leaves the flag as it was.
                if (XWClientSettings.GridDefaultAllowExport.HasValue)
                    allowExport = allowExport && XWClientSettings.GridDefaultAllowExport.Value;
                return allowExport;
            }
            set { allowExport = value; }
        }

        /// <summary>
        /// 该页面的权限组
        /// </summary>
        public string PermitGroupName
        {
            get { return dm; }
            set { dm = value; }
        }
        /// <summary>
        /// 允许系统设计功能
        /// </summary>
        public bool AllowConfig
        {
            get { return allowConfig; }
            set { allowConfig = value; }
        }
        /// <summary>
        /// 基础信息快速过滤开关
        /// </summary>
        public bool AllowBaseInfoFilter
        {
            get { return allowBaseInfoFilter; }
            set { allowBaseInfoFilter = value; }
        }
        /// <summary>
        /// 允许快速定位
        /// </summary>
        public bool AllowLocate
        {
            get { return allowLocate; }
            set { allowLocate = value; }
        }
        /// <summary>
        /// 快速定位时，是否只定当前页，<c>True</c>: 是，<c>False</c>:否
        /// </summary>
        public bool CurrentPageLocate
        {
            get { return currentPageLocate; }
            set { currentPageLocate = value; }
        }
        /// <summary>
        /// 启动全区摘要功能
        /// </summary>
        public bool AllowCollapse
        {
            get { return allowCollapse; }
            set { allowCollapse = value; }
        }
        /// <summary>
        /// 当前grid级的过滤功能，不包括当前页过滤功能，通过CurrenPageFilter属性来开关
        /// </summary>
        public bool AllowFilter
        {
            get { return allowFilter; }
            set { allowFilter = value; }
        }
        /// <summary>
        /// 允许当前页快速过滤
        /// </summary>
        public bool CurrenPageFilter
        {
            // IsAllowCurrentPageFilterVisible combines this switch with the base grid's filter
            // state.
            get { return dn; }
            set { dn = value; }
        }
        /// <summary>
        /// 双击XWGrid进入XWGrid的控件按钮按钮悬浮提示信息
        /// </summary>
        public string NextLayerDoubleClickHint
        {
            get { return this.nextLayerDoubleClickHint; }
            set { this.nextLayerDoubleClickHint = value; }
        }
        /// <summary>
        /// 双击后进入XWGrid控件进入按钮的可用性
        /// </summary>
        public bool NextLayerDoubleClickEnabled
        {
            get { return this.nextLayerDoubleClickEnabled; }
            set { this.nextLayerDoubleClickEnabled = value; }
        }
        /// <summary>
        /// 默认排序字段
        /// </summary>
        public string DefaultOrderField
        {
            get { return this.defaultOrderField; }
            set { this.defaultOrderField = value; }
        }
        /// <summary>
        /// 当前XWGrid的显示状态
        /// </summary>
        public XWGridState XWGridState
        {
            get { return this.gridState; }
            internal set
            {
                // Assigning the current state again does nothing. A change notifies listeners,
                // passing true when the new state is Common and false for any other state.
                if (this.gridState != value)
                {
                    this.gridState = value;
                    NotifyGridStateChanged(value == XWGridState.Common);
                }
            }
        }
        /// <summary>
        /// 允许隐藏列
        /// </summary>
        public bool AllowHideColumn
        {
            get { return allowHideColumn; }
            set { allowHideColumn = value; }
        }
        /// <summary>
        /// 允许增加列
        /// </summary>
        public bool AllowAddColumn
        {
            get { return allowAddColumn; }
            set { allowAddColumn = value; }
        }
        /// <summary>
        /// 允许修改（如参数等）
        /// </summary>
        public bool AllowModifyProcedure
        {
            get { return allowModifyProcedure; }
            set { allowModifyProcedure = value; }
        }
        /// <summary>
        /// 允许系统功能调整，如数字格式化，改变列自定义标题等等
        /// </summary>
        public bool AllowCustomization
        {
            get { return allowCustomization; }
            set { allowCustomization = value; }
        }
        /// <summary>
        /// 允许数字格式化
        /// </summary>
        public bool AllowDisplayNumberFormat
        {
            get { return allowDisplayNumberFormat; }
            set { allowDisplayNumberFormat = value; }
        }
        /// <summary>
        /// 允许添加自定义列
        /// </summary>
        public bool AllowAddSelfColumn
        {
            get { return allowAddSelfColumn; }
            set { allowAddSelfColumn = value; }
        }
        /// <summary>
        /// 允许修改自定义列
        /// </summary>
        public bool AllowModifySelfColumn
        {
            get { return allowModifySelfColumn; }
            set { allowModifySelfColumn = value; }
        }
        /// <summary>
        /// 允许删除自定义列
        /// </summary>
        public bool AllowDeleteSelfColumn
        {
            get { return allowDeleteSelfColumn; }
            set { allowDeleteSelfColumn = value; }
        }
        /// <summary>
        /// 数字的默认格式，如果使用此值，要想实例属性UseDefaultNumberFormat为<c>True</c>
        /// </summary>
        public XWNumberFormat DefaultNumberFormat
        {
            get { return defaultNumberFormat; }
            set { defaultNumberFormat = value; }
        }
        /// <summary>
        /// 启动统一数字格式的默认的DefaultNumberFormat模式，该模式表示所有数字格式的列都以指定模式装饰。默认状态为<code>False</code>
        /// </summary>
        public bool UseDefaultNumberFormat
        {
            // Read by ApplyNumberConfig. When true, number columns without a user per-field format
            // take DefaultNumberFormat in place of their own or the server's format.
            get { return dp; }
            set { dp = value; }
        }
        /// <summary>
        /// 指定默认的XWGrid显示方式
        /// </summary>
        public XWGridState DefaultXWGridState
        {
            get { return defaultXWGridState; }
            set
            {
                // A non-Common default turns off base-info filtering, grouping, collapse and
                // distributing. Setting Common later does not turn them back on, so when both are
                // set, these Allow flags must be assigned after DefaultXWGridState.
                this.defaultXWGridState = value;
                if (value != XWGridState.Common)
                {
                    allowBaseInfoFilter =
                    allowGrouping = allowCollapse = allowDistributing = false;
                }
            }
        }
        /// <summary>
        /// 排序或者分组摘要时选定的列的字段名 ,运行时使用
        /// </summary>
        public string CollapsingOrGroupingColumnName
        {
            // This property has no getter, and the value is kept in
            // collapsingOrGroupingColumnName.
            set { this.collapsingOrGroupingColumnName = value; }
        }
        /// <summary>
        /// 排序或者分组摘要时当前选定的层之上的数据的深度
        /// </summary>
        public int CollapsingOrGroupingLayer
        {
            get { return this.dq; }
            set { this.dq = value; }
        }
        /// <summary>
        /// 使用过滤面板
        /// </summary>
        public bool UseFilterPanel
        {
            get { return dr; }
            set { dr = value; }
        }

        /// <summary>
        /// 允许重置布局
        /// </summary>
        public bool AllowResetConfig
        {
            get { return allowResetConfig; }
            set { allowResetConfig = value; }
        }
        /// <summary>
        /// 允许复制当前单元格
        /// </summary>
        public bool AllowCopyCellText
        {
            get { return allowCopyCellText; }
            set { allowCopyCellText = value; }
        }
        /// <summary>
        /// 允许冻结功能
        /// </summary>
        public bool AllowFrozen
        {
            get { return allowFrozen; }
            set { allowFrozen = value; }
        }
        /// <summary>
        /// 当前是分发报表功能，用于支持分布报表功能中扩张功能下的各种问题
        /// </summary>
        public bool AllowDistributingReport
        {
            get { return allowDistributingReport; }
            set { allowDistributingReport = value; }
        }
        /// <summary>
        /// 筛选区默认分页查询每页显示数量。
        /// </summary>
        public int BaseInfoFilterDefaultPagerPageSize
        {
            get { return this.ds; }
            set { this.ds = value; }
        }
        /// <summary>
        /// 隐藏列后，是否立刻调整剩余列的DisplayIndex以让列依次向左靠紧，具有兼容效果，所以调用方要注意调用。
        /// 理论上讲，用于一个grid中不应该有多个地方隐藏列，除非特殊情况，默认隐藏列后不用调整DisplayIndex，<c>True</c>：是
        /// </summary>
        /// <value>
        /// <c>true</c> if [update col display index after hide col]; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateColDisplayIndexAfterHideCol
        {
            get { return updateColDisplayIndexAfterHideCol; }
            set { updateColDisplayIndexAfterHideCol = value; }
        }
        /// <summary>
        /// 树表状展开用的列的字段名
        /// </summary>
        public string IsExpandField
        {
            get { return isExpandField; }
            set { isExpandField = value; }
        }
        /// <summary>
        /// 按键过滤时，只能返回最后一次的过滤结果，是专门为这个属性添加的。
        /// </summary>
        /// <value>The last ex filter.</value>
        public IHashObject LastExFilter
        {
            get { return lastExFilter; }
        }
        /// <summary>
        /// 配置被重置时触发的事件
        /// </summary>
        public event EventHandler<EventArgs> ConfigResetted
        {
            add { db += value; }
            remove { db -= value; }
        }
        /// <summary>
        /// 层级的字段，程序会自动指向当前级的层级
        /// </summary>
        public string SonNumField
        {
            get { return this.sonNumField; }
            set { this.sonNumField = value; }
        }
        /// <summary>
        /// 行层段最顶层的字段，该字段指向行分类的顶层
        /// </summary>
        public string RowLevelField
        {
            get { return this.rowLevelField; }
            set { this.rowLevelField = value; }
        }
        /// <summary>
        /// 追溯时后退，进入下一级的字段
        /// </summary>
        /// <value>The type id field.</value>
        public string TypeIdField
        {
            get { return dj; }
            set { dj = value; }
        }
        /// <summary>
        /// 父级的ID名
        /// </summary>
        public string ParentIdParam
        {
            get { return dk; }
            set { dk = value; }
        }
        /// <summary>
        /// 那边的进入级的ID名
        /// </summary>
        public string IsNextParam
        {
            get { return dl; }
            set { dl = value; }
        }
        #region PRIVATE 的功能属性

        private bool HasFocus
        {
            // For example, with a pager present and DataSource null, this returns false even when
            // hasFocus is true.
            get { 
                // base.DataSource !为空的话应该是服务器分页，因此只判断服务器分页的情况
                if (!this.HasPager)
                    return this.hasFocus;
                
                return this.hasFocus && base.DataSource != null;
            }
        }
        /// <summary>
        /// 当前选择的列是否是普通数字列
        /// </summary>
        private bool IsNumberColumn
        {
            // Requires SelectedColumn to be set and its ColumnName to have at least one character.
            // A number column whose name starts with "$" counts as base-info here, not as a number
            // column.
            get { return (this.SelectedColumn is XWNumberColumn || this.SelectedColumn is NumberColumn) && this.SelectedColumn.ColumnName[0] != '$'; }
        }
        /// <summary>
        /// 当前所选择的列是否是基础信息
        /// </summary>
        /// <value><c>true</c> if this instance is base info column; otherwise, <c>false</c>.</value>
        private bool IsBaseInfoColumn
        {
            // Has the same preconditions as IsNumberColumn and uses the same "$" prefix test.
            get { return this.SelectedColumn.ColumnName[0] == '$'; }
        }
        /// <summary>
        /// 是否是内存过滤
        /// </summary>
        private bool IsMemoryPager
        {
            get
            {
                // Without a pager the data is treated as in-memory, so this returns true;
                // otherwise the pager decides.
                if (this.HasPager)
                {
                    return this.Pager.IsMemoryPager;
                }
                return true;
            }
        }
        /// <summary>
        /// 可见的列中是否有摘要
        /// </summary>
        private bool HasVisibleSummary
        {
            get
            {
                // SummaryFields rebuilds its list for every column visited. The first visible
                // column whose field is a summary field decides the result: true when the footer
                // is shown or the grid is in any non-Common state. If no such column exists, the
                // result is false.
                foreach (Column column in this.ColumnsInternal)
                {
                    if (SummaryFields.Contains(column.DataField))
                        if (column.IsVisible)
                            return this.ShowFooter || this.XWGridState != XWGridState.Common;
                }
                return false;
            }
        }
        internal bool IsDistributing
        {
            get { return isDistributing; }
            set { isDistributing = value; }
        }
        /// <summary>
        /// 获取可以摘要的字段，包括计算式的字段
        /// </summary>
        internal IList<string> SummaryFields
        {
            get
            {
                // The same list object is cleared and refilled on each read, so a list obtained
                // earlier changes when the property is read again.
                summaryFields.Clear();
                string fieldName;

                if (this.SummaryItems != null)
                {
                    foreach (string key in this.SummaryItems.Keys)
                    {
                        fieldName = key;
                        //需要手动刷新摘要栏中每一列的值，当分发报表页中摘要需要根据实现库存表摘要中得到值。经测试库存表实现的摘要为计算式子列以及对应的基础父类型列，因此只有数据类型是Number下的子列的出理逻辑下能刷新到，先确定库存表 这种情况因此剔除Number类型的判断。
                        if (!(this.Form is DistributingReportForm))
                        {
                            Column refColumn = this.FindColumn(fieldName);
                            if (refColumn == null)
                                continue;

                            if (!(refColumn is NumberColumn))
                                continue;
                        }
                        if (!summaryFields.Contains(fieldName))
                            summaryFields.Add(fieldName);
                    }
                }
                // Every expression field is added after the summary items, whether or not a column
                // exists for it. The Contains check stops duplicates.
                foreach (string key in this.ColumnExpressions.Keys)
                {
                    fieldName = key;
                    if (!summaryFields.Contains(fieldName))
                        summaryFields.Add(fieldName);
                }

                return summaryFields;
            }
        }
        /// <summary>
        /// 获取可见的可以摘要的数字列的标题
        /// </summary>
        internal IHashObject NumberFieldCaptions
        {
            get
            {
                // The table is rebuilt in place on each read, as SummaryFields is.
                numberFieldCaptions.Clear();
                string fieldName;

                foreach (Column column in this.ColumnsInternal.GetVisibleColumns())
                {
                    fieldName = column.DataField;
                    // Because && binds tighter than ||, a field qualifies when it is a summary key
                    // (with SummaryItems present) or an expression field. Only NumberColumn
                    // columns whose names do not start with "$" get a caption, and the first
                    // visible column for a field wins.
                    if (this.SummaryItems != null && this.SummaryItems.Keys.Contains(fieldName)
                        || this.ColumnExpressions.ContainsKey(fieldName))
                    {
                        if (!numberFieldCaptions.ContainsKey(fieldName))
                            if (column.ColumnName[0] != '$' && column is NumberColumn)
                                numberFieldCaptions.Add(fieldName
                                    , column.Parent != null ?
                                        string.Format("{0}_{1}", column.Parent.Caption, column.Caption)
                                        : column.Caption
                                    );
                    }
                }
                return numberFieldCaptions;
            }
        }
        /// <summary>
        /// 获取不可见的列
        /// </summary>
        internal List<Column> HidedColumns
        {
            get
            {
                // The list is rebuilt on each read. DateColumnsVisibleFields reads the same field,
                // so its result depends on when this property was last read.
                hidedColumns.Clear();
                foreach (Column column in this.ColumnsInternal)
                {
                    if (column is XWBaseInfoColumn)
                    {
                    }
                    else if (column.IsVisible)
                    {
                        if (hidedColumns.Contains(column))
                            hidedColumns.Remove(column);
                    }
                    else
                    {
                        if (hidedColumns.Contains(column))
                            continue;
                        // The ColumnName fallback is used only for the expression lookup. The
                        // final test still needs a non-null DataField, so a column without one is
                        // never listed.
                        string dataField = column.DataField ?? column.ColumnName;
                        // A hidden column is listed when it was visible at design time, saves its
                        // initial config, is an expandable base-info column, or is an expression
                        // column not under an XWDynamicColumn. Visible columns and
                        // XWBaseInfoColumn instances are never added.
                        if ((column.DesignVisible 
                            || column.SaveInitConfig 
                            || AllowBaseInfoExpand(column.ColumnName)
                            // 计算式还不能被隐去，因为计算式会进入摘要
                            // 注意，不是所有的计算式都放到摘要中去计算，只有服务器标注为摘要的的计算式才会参与摘要的运算
                            || (ColumnExpressions.ContainsKey(dataField) && !(column.Parent is XWDynamicColumn))
                            )
                            && !column.IsVisible
                            && column.DataField != null
                            )
                            hidedColumns.Add(column);
                    }
                }
                return hidedColumns;
            }
        }

        /// <summary>
        /// 服务器端定义的基础信息列对应的rootLength列，在using域下读取，用于辅助INFO域读取
        /// </summary>
        /// <value>The base column root length infos.</value>
        internal IHashObject BaseColumnRootLengthInfos
        {
            get { return baseColumnRootLengthInfos; }
            set { baseColumnRootLengthInfos = value; }
        }
        /// <summary>
        /// 最后一次快速定位的列
        /// </summary>
        /// <value>The last locate column.</value>
        internal Column LastLocateColumn
        {
            get { return lastLocateColumn; }
            set { lastLocateColumn = value; }
        }
        /// <summary>
        /// 最后一次寻找的值
        /// </summary>
        /// <value>The last search text.</value>
        internal string LastSearchValue
        {
            get { return this.lastSearchText; }
            set { this.lastSearchText = value; }
        }
        internal HashObject LastSearchItems
        {
            get { return this.lastSearchItems; }
            set { this.lastSearchItems = value; }
        }
        internal HashObject CustomDateGroup
        {
            get
            {
                // Reads its table through GetHashObjectConfigData, as ColumnsVisible,
                // CustomColumnsCatpion and ColumnsNumberFormat do, each with its own key constant.
                return GetHashObjectConfigData(cCustomDateGroupKey);
            }
        }
        /// <summary>
        /// 保存用户设定的列显示信息
        /// </summary>
        internal HashObject ColumnsVisible
        {
            get
            {
                return GetHashObjectConfigData(cColumnsVisibleKey);
            }
        }

        /// <summary>
        /// 列自定义标题
        /// </summary>
        internal HashObject CustomColumnsCatpion
        {
            get
            {
                return GetHashObjectConfigData(cCoustomColumnCaptionKey);
            }
        }
        
        /// <summary>
        /// 保存用户自定义的列顺序
        /// </summary>
        public IList<string> ColumnsDisplayOrder
        {
            get
            {
                // A new list is built on each read, so changes made to it are not stored back into
                // ConfigData. A missing key, a null value or a value that is not IEnumerable gives
                // an empty list. Each element is cast to string, and an element of another type
                // throws.
                IList<string> columnsDisplayOrder = new List<string>();
                if (!ConfigData.ContainsKey(cColumnsDisplayOrderKey))
                    return columnsDisplayOrder;

                if (ConfigData[cColumnsDisplayOrderKey] != null)
                {
                    IEnumerable columnDisplayOrder = ConfigData[cColumnsDisplayOrderKey] as IEnumerable;
                    if (columnDisplayOrder != null)
                    {
                        foreach (string _fieldName in columnDisplayOrder)
                        {
                            columnsDisplayOrder.Add(_fieldName);
                        }
                    }
                }
                return columnsDisplayOrder;
            }
        }
        /// <summary>
        /// 获取前台Column元素
        /// </summary>
        /// <value>The design columns visible.</value>
        public IHashObject DesignColumnsVisible
        {
            get { return designColumnsVisible; }
        }

        /// <summary>
        /// 保存用户设定的相应的列的数据格式
        /// </summary>
        internal HashObject ColumnsNumberFormat
        {
            get
            {
                // SaveColumnNumberFormat writes entries here keyed by DataField, and
                // ApplyNumberConfig reads them back per number column.
                return GetHashObjectConfigData(cColumnsNumberFormat);
            }
        }

        /// <summary>
        /// 基础信息的基本字段，基础信息在该程序按照：BaseInfoName: Field,Field 方式传递
        /// </summary>
        internal IHashObject BaseInfoFieldLists
        {
            get { return baseInfoFieldLists; }
            set { baseInfoFieldLists = value; }
        }

        /// <summary>
        /// 获取当前XWGrid所使用的数字类型（分发时需要使用这个）
        /// </summary>
        public IHashObject NumberTypeInfos
        {
            get
            {
                // When serverInfo or its "numberConfigs" entry is missing, a fresh empty
                // HashObject is returned, so anything added to it is not kept. A stored value that
                // is not an IHashObject comes back as null through the as cast.
                if (this.serverInfo != null && this.serverInfo.ContainsKey("numberConfigs"))
                {
                    return this.serverInfo["numberConfigs"] as IHashObject;
                }
                return new HashObject();
            }
        }

        /// <summary>
        /// 基础信息主键，大多数情况下为：代号 目前只有一个值。该值表示基本信息的主键，
        /// </summary>
        internal IHashObject BaseInfoKeyFields
        {
            get { return baseInfoKeyFields; }
            set { baseInfoKeyFields = value; }
        }
        /// <summary>
        /// 分发的列名
        /// </summary>
        internal string DistributingColumnName
        {
            get { return this.distributingColumnName; }
            set { this.distributingColumnName = value; }
        }
        /// <summary>
        /// 分发时额外带过去的数字类型设定
        /// </summary>
        internal IHashObject NumberTypeNames
        {
            get { return numberTypeNames; }
            set { numberTypeNames = value; }
        }
        /// <summary>
        /// 该页面对应基础页面的配置信息，意味着该页面也可以是基础页面。
        /// </summary>
        internal IList<XWBaseInfoColumnInfo> BaseInfoColumnInfos
        {
            get { return baseInfoColumnInfos; }
            set { baseInfoColumnInfos = value; }
        }

        /// <summary>
        /// 该页面的权限组，可以根据该页面的权限组来获取权限内的人员，获取权限内人员的标准进程是：
        /// 获取页面管理权限组中所定义的子组对应人员，如，销售部管理界面，本部门的权限作为该页面的权限组定义在页面中后，
        /// 将根据BaseInfoConfigs中的tableName所标定的表中的群组中获取基础信息表StaffInfo的群组，根据群组的diagram将权限镜像
        /// 过去，如果出现重名，则不给予进一步的定位。
        /// </summary>
        internal IList<string> PermitGroupNames
        {
            get { return permitGroupNames; }
            set { permitGroupNames = value; }
        }

        /// <summary>
        /// 分发过程中没有处理过的列的数据 
        /// </summary>
        internal List<Column> DistributingHidedColumns
        {
            get { return distributingHidedColumns; }
            set { distributingHidedColumns = value; }
        }

        /// <summary>
        /// 可分组的日期字段
        /// </summary>
        internal IList<string> DateColumnsVisibleFields
        {
            get
            {
                // Removes the data field of each column in hidedColumns from dateColumnsFields
                // itself, not from a copy. hidedColumns holds what HidedColumns last built, so
                // read HidedColumns first for a current result.
                foreach (Column column in hidedColumns)
                {
                    if(dateColumnsFields.Contains(column.DataField))
                        dateColumnsFields.Remove(column.DataField);
                }
                return dateColumnsFields;
            }
        }
        /// <summary>
        /// 服务器端定义的要启动基础信息的列
        /// </summary>
        internal HashObject BaseInfoConfigs { get { return this.serverInfo==null?null: this.serverInfo.GetValue<HashObject>("baseInfoConfigs"); } set { this.serverInfo["baseInfoConfigs"] = value; } }

        /// <summary>
        /// 分发过程中，分发但没有处理当前页的过滤结果中的所有列，分发第二页时，该列表将被初始喂0
        /// </summary>
        internal List<Column> DistributingNoCurrentPageColumns
        {
            get { return distributingNoCurrentPageColumns; }
            set { distributingNoCurrentPageColumns = value; }
        }
        /// <summary>
        /// 分发过程中，当前的页数
        /// </summary>
        internal int CurrentTransPageIndex
        {
            get { return currentTransPageIndex; }
            set { currentTransPageIndex = value; }
        }
        /// <summary>
        /// 分发过程中，传递数据的最大的页数
        /// </summary>
        internal int TransPageSize
        {
            get { return transPageSize; }
            set { transPageSize = value; }
        }
        #endregion

        #endregion


        /// <summary>
        /// XWGrid自定义列类
        /// </summary>
        public partial class SelfColumn : ICondition, IPopupMenuItem
        {
            /// <summary>
            /// 右键菜单各项的显示条件
            /// </summary>
            private Dictionary<string, ConditionDelegate> dictionaryItem = null;

            /// <summary>
            /// The grid whose columns and Allow flags the visibility checks read. As a nested
            /// class, SelfColumn can reach its private fields directly.
            /// </summary>
            private XWGrid xwGrid = null;

            /// <summary>
            /// Registers one visibility check for each of the three menu item names. Those names
            /// are the only ones DisplayCondition accepts.
            /// </summary>
            public SelfColumn(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
                
                dictionaryItem = new Dictionary<string, ConditionDelegate>();

                dictionaryItem.Add(STRING_ADD_SELFCOLUMN,
                    new ConditionDelegate(AddSelfColumnIsVisiable));

                dictionaryItem.Add(STRING_EDIT_SELFCOLUMN,
                    new ConditionDelegate(EditSelfColumnIsVisiable));

                dictionaryItem.Add(STRING_DELETE_SELFCOLUMN,
                    new ConditionDelegate(DeleteSelfColumnIsVisiable));
            }

            /// <summary>
            /// 获取自定义列菜单的各项名称
            /// </summary>
            public string[] GetControlItemsName()
            {
                // Returns the names in add, edit, delete order. They are the same keys the
                // constructor registers, so each returned name has a condition.
                return new string[] {
                    STRING_ADD_SELFCOLUMN, 
                    STRING_EDIT_SELFCOLUMN, 
                    STRING_DELETE_SELFCOLUMN  
                };
            }


            /// <summary>
            /// 获取菜单项的显示条件
            /// </summary>
            public ConditionDelegate DisplayCondition(string name)
            {
                ConditionDelegate condition;
                // An unregistered name throws NotImplementedException instead of returning null,
                // so callers should pass only names from GetControlItemsName.
                if (!dictionaryItem.TryGetValue(name, out condition))
                    throw new NotImplementedException(string.Format("未实现对项{0}的约束", name));

                return condition;
            }

            /// <summary>
            /// 添加自定义列是否可见
            /// </summary>
            private bool AddSelfColumnIsVisiable(object sender, EventArgs e)
            {
                bool hasDynamicColumn = false;
                // The add item needs an XWDynamicColumn, or a column whose parent is one, among
                // the grid's Columns. The loop stops at the first one found.
                foreach (Column column in xwGrid.Columns)
                {
                    if (column is XWDynamicColumn
                        || (column.HasParent && column.Parent is XWDynamicColumn))
                    {
                        hasDynamicColumn = true;
                        break;
                    }
                }
                
                // Without such a column, or with allowAddSelfColumn off, the item is hidden.
                // Otherwise it is shown only when GetDesignVisibleSelfColumnList puts at least one
                // entry into the scratch dictionary.
                if (!hasDynamicColumn || !xwGrid.allowAddSelfColumn)
                {
                    return false;
                }
                else
                {
                    Dictionary<string, ItemMessage> tempDictionaryItem =
                            new Dictionary<string, ItemMessage>();
                    //添加设计时可见的自定义列，当设计时不可见则此菜单项不可见
                    GetDesignVisibleSelfColumnList(tempDictionaryItem);

                    return tempDictionaryItem.Count != 0;
                }
            }

            /// <summary>
            /// 编辑自定义列是否可见
            /// </summary>
            private bool EditSelfColumnIsVisiable(object sender, EventArgs e)
            {
                // Edit is offered only when the selected column's parent is an XWDynamicColumn and
                // modifying is allowed. SelectedColumn must be set.
                if (!(xwGrid.SelectedColumn.Parent is XWDynamicColumn) || !xwGrid.allowModifySelfColumn)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 删除自定义列是否可见
            /// </summary>
            private bool DeleteSelfColumnIsVisiable(object sender, EventArgs e)
            {
                // Follows the same rule as edit but checks allowDeleteSelfColumn, and also needs
                // SelectedColumn to be set.
                if (!(xwGrid.SelectedColumn.Parent is XWDynamicColumn) || !xwGrid.allowDeleteSelfColumn)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 获取自定义列表子项
            /// </summary>
            public Dictionary<string, ItemMessage> GetItem(string name)
            {
                Dictionary<string, ItemMessage> tempDictionaryItem =
                     new Dictionary<string, ItemMessage>();

                // A null or empty name asks for the top-level items. The add item gets no handler,
                // while edit and delete are wired to their click handlers.
                if (string.IsNullOrEmpty(name))
                {
                    tempDictionaryItem.Add(STRING_ADD_SELFCOLUMN,
                        new ItemMessage() { Handler = null });

                    tempDictionaryItem.Add(STRING_EDIT_SELFCOLUMN,
                        new ItemMessage() { Handler =
                            new EventHandler(EditSelfColumnClick) });

                    tempDictionaryItem.Add(STRING_DELETE_SELFCOLUMN, 
                        new ItemMessage() { Handler =
                            new EventHandler(DeleteSelfColumnClick) });
                    return tempDictionaryItem;
                }
                // For the add item, the dictionary is filled by GetDesignVisibleSelfColumnList.
                // Any other name, including edit and delete, gets an empty dictionary.
                if (name == STRING_ADD_SELFCOLUMN)
                {
                    //添加设计时可见的自定义列
                    GetDesignVisibleSelfColumnList(tempDictionaryItem);
                }
                return tempDictionaryItem;
            }
            
        }
        
    }
}
