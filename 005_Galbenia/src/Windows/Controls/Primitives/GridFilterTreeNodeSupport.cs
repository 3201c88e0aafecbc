using System.Windows;
using System.Windows.Controls;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.Primitives
{
    #region  分组类型(BaseInfoGrouping和DateGrouping)

    /// <summary>
    /// 分组类型
    /// </summary>
    public enum GroupingType
    {
        /// <summary>
        /// 自定义分组类型
        /// </summary>
        BaseInfoGrouping,
        /// <summary>
        /// 日期分组类型
        /// </summary>
        DateGrouping
    }

    #endregion

    #region 过滤条件类型定义(条件filter的类型)

    /// <summary>
    /// 条件枚举值与显示文字对应关系
    /// </summary>
    /// <remarks>
    /// 条件与伪条件的对应关系
    ///   ConditionValue       当前条件值       过渡条件值      过渡条件值显示文字
    ///   (-001,"≥和≤")       Equal          LessEqual        "≤"
    ///                                      GreaterEqual     "≥"
    ///   (-002,"＞和＜")      NotEqual       Less             "＞"
    ///                                      Greater          "＜"
    /// </remarks>
    public enum ConditionType
    {
        /// <summary>
        /// ＝
        /// </summary>
        Equal = 0,
        /// <summary>
        /// ！＝
        /// </summary>
        NotEqual,
        /// <summary>
        /// ＜
        /// </summary>
        Less,
        /// <summary>
        /// ＜＝
        /// </summary>
        LessEqual,
        /// <summary>
        /// ＞
        /// </summary>
        Greater,
        /// <summary>
        /// ＞＝
        /// </summary>
        GreaterEqual,
        /// <summary>
        /// 包含xxx
        /// </summary>
        Like,
        /// <summary>
        /// 不包含xxx
        /// </summary>
        NotLike,
        /// <summary>
        /// 为空
        /// </summary>
        IsNull,
        /// <summary>
        /// 不为空
        /// </summary>
        IsNotNull
    }

    #endregion

    #region 筛选条件类型(条件组合combination的类型)(and,or,not)

    /// <summary>
    /// 筛选条件类型(条件组合combination的类型)(and,or,not)
    /// </summary>
    public enum CombinationType
    {
        /// <summary>
        /// 逻辑与
        /// </summary>
        And,
        /// <summary>
        /// 逻辑或
        /// </summary>
        Or,
        /// <summary>
        /// 逻辑与非（与后紧跟非）
        /// </summary>
        AndNot,
        /// <summary>
        /// 逻辑或非
        /// </summary>
        OrNot
    }

    #endregion

    #region 数据类型(条件操作数operand的类型)

    /// <summary>
    /// 数据类型(条件操作数operand的类型)
    /// </summary>
    public enum FieldType
    {   
        /// <summary>
        /// 数字类型
        /// </summary>
        NumberField,
        /// <summary>
        /// 日期类型
        /// </summary>
        DateField,
        /// <summary>
        /// 包含下拉菜单的文字类型
        /// </summary>
        DropDownField,
        /// <summary>
        /// 只输入文字类型
        /// </summary>
        TextField,
        /// <summary>
        /// 其它类型
        /// </summary>
        Other        
    }

    #endregion
}
