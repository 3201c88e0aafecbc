/*
 * Carries the settings of one collapsible grouping column, such as type name, data field, tree
 * layer and grouping type, and packs them into an IHashObject through GetGroupingStateInfo.
 * Constructors cover base-info trees and date trees; the remaining properties are set afterwards.
 * The date list is kept in a private field so that it is only exposed while the grouping type is
 * DateGrouping.
 */
using Galbenia.Collections;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 收缩列参数
    /// </summary>
    internal class CollapseGroupingParams
    {
        /// <summary>
        /// Backing store for DateList; it keeps its value even while the getter hides it.
        /// </summary>
        private object dateList;

        #region 属性
        /// <summary>
        /// 类型名称
        /// </summary>
        internal string TypeName { get; set; }

        /// <summary>
        /// 字段
        /// </summary>
        internal string DataField { get; set; }

        /// <summary>
        /// 显示字段
        /// </summary>
        internal string ExpandDataField { get; set; }

        /// <summary>
        /// 当前鼠标指向的树的层值
        /// </summary>
        internal int Layer { get; set; }

        /// <summary>
        /// 当前鼠标指向的日期
        /// </summary>
        internal object DateList
        {
            get
            {
                // Any grouping type other than DateGrouping reads as null, whatever was stored.
                if (GroupingType != GroupingType.DateGrouping) return null;
                return this.dateList;
            }
            set
            {
                this.dateList = value;
            }
        }

        /// <summary>
        /// 树展开标记信息
        /// </summary>
        internal object TreeExpandInfo { get; set; }

        /// <summary>
        /// 收缩分组类型
        /// </summary>
        internal GroupingType GroupingType { get; set; }

        /// <summary>
        /// 命令
        /// </summary>
        internal string Command { get; set; }

        /// <summary>
        /// 根ID的长度
        /// </summary>
        internal int RootLayerIdLength { get; set; }

        /// <summary>
        /// 选中行的父ID
        /// </summary>
        internal object SelectedRowPid { get; set; }

        /// <summary>
        /// 是否自定义字段分组
        /// </summary>
        internal bool IsCustomFieldGrouping { get; set; }
        #endregion
        /// <summary>
        /// Leaves every property at its default for callers that set them one by one.
        /// </summary>
        internal CollapseGroupingParams() { }

        /// <summary>
        /// 基础信息参数
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="dataField"></param>
        /// <param name="layer"></param>
        internal CollapseGroupingParams(string typeName, string dataField, int layer)
        {
            this.TypeName = typeName;
            this.DataField = dataField;
            this.Layer = layer;
        }

        /// <summary>
        /// 基础信息参数
        /// </summary>
        /// <param name="typeName">单据类型名称</param>
        /// <param name="dataField">字段名</param>
        /// <param name="layer">层值</param>
        /// <param name="expand">树需要展开的内容</param>
        internal CollapseGroupingParams(string typeName, string dataField, int layer,string expand)
        {
            this.TypeName = typeName;
            this.DataField = dataField;
            this.Layer = layer;
            this.ExpandDataField = expand;
        }

        /// <summary>
        /// 时间树的参数
        /// </summary>
        /// <param name="dataField"></param>
        /// <param name="dateList"></param>
        internal CollapseGroupingParams(string dataField, object dateList)
        {
            // This constructor does not set GroupingType, so DateList reads null until the caller
            // sets GroupingType to DateGrouping.
            this.DataField = dataField;
            this.DateList = dateList;
        }

        /// <summary>
        /// 获取组的状态值实体
        /// </summary>
        /// <returns></returns>
        internal IHashObject GetGroupingStateInfo()
        {
            // Keys are fixed strings, so whatever reads this state must use the same names, e.g.
            // "GroupLayer" for Layer and "PId" for SelectedRowPid.
            IHashObject stateInfo = new HashObject();
            stateInfo["TypeName"] = TypeName;
            stateInfo["DataField"] = DataField;
            stateInfo["ExpandDataField"] = ExpandDataField;
            stateInfo["GroupLayer"] = Layer;
            // Goes through the DateList getter, so the stored dates appear here only for date
            // grouping and null otherwise.
            stateInfo["DateList"] = DateList;
            stateInfo["GroupType"] = this.GroupingType;
            stateInfo["PId"] = SelectedRowPid;
            stateInfo["TreeExpandInfo"] = TreeExpandInfo;
            stateInfo["IsCustomFieldGrouping"] = IsCustomFieldGrouping;
            // RootLayerIdLength is added only for base-info grouping; for other types the key is
            // absent rather than zero.
            if (this.GroupingType == GroupingType.BaseInfoGrouping)
            {
                stateInfo["RootLayerIdLength"] = RootLayerIdLength;
            }
            return stateInfo;
        }
    }
}
