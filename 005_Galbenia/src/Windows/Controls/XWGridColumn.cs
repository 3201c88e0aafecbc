using System.Windows;
using Galbenia.Collections;
using Galbenia.IxveRix.Script.Proxy;
using Galbenia.Windows.Controls.IxveRix.UI;


namespace Galbenia.Windows.Controls
{
    #region editKind

    /// <summary>
    /// xiwaGrid的编辑风格
    /// </summary>
    public enum XWEditKind
    {
        /// <summary>
        /// 输入文本
        /// </summary>
        Text,
        /// <summary>
        /// 输入数字
        /// </summary>
        Number,
        /// <summary>
        /// 选择项
        /// </summary>
        Selector,
        /// <summary>
        /// 输入日期
        /// </summary>
        Date
    }

    #endregion

    #region SelectorKind

    /// <summary>
    ///选择器的类型，决定可以和那些类型的列一起出现在合同中(xiwaGrid的列Design)
    /// </summary>
    public enum XWSelectorKind
    {
        /// <summary>
        /// 只能出现在合同中
        /// </summary>
        SupportsEdit,
        /// <summary>
        /// 只能出现在表格中
        /// </summary>
        SupportsColumn,
        /// <summary>
        /// 即可出现在合同中也可出现在表格中
        /// </summary>
        SupportsBoth
    }

    #endregion
}
