using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 帮助选择内容相关属性(内部保护类)
    /// </summary>
    struct XWSelectorProperty
    {
        /// <summary>
        /// 帮助选择内容类型
        /// </summary>
        internal Type SelectorType { get; set; }
        /// <summary>
        /// EditControlHelper显示名称
        /// </summary>
        internal String DisplayName { get; set; }
        /// <summary>
        /// 帮助选择内容类型(需区分类似职员、部门)
        /// </summary>
        internal XWSelectorKind SelectorKind { get; set; }
        /// <summary>
        /// 基础信息类型名称
        /// </summary>
        internal String BaseInfoTypeName { get; set; }
        /// <summary>
        /// 帮助选择内容显示字段
        /// </summary>
        internal String DisplayField { get; set; }
    }
}
