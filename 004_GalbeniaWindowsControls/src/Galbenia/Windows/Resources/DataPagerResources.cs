/*
 * Error message texts for the data pager, returned as constant Chinese strings; the last two
 * contain composite-format placeholders that the caller fills with the property name and, for the
 * minimum check, the limit.
 */
namespace Galbenia.Windows.Resources
{
    /// <summary>
    /// 分页器的出错信息
    /// </summary>
    internal static class DataPagerResources
    {
        /// <summary>
        /// 模板中的页码按钮面板须为空
        /// </summary>
        internal static string InvalidButtonPanelContent
        {
            get { return "页码按钮面板 NumericButtonPanel 在模板中必须为空。"; }
        }

        /// <summary>
        /// {0} 为属性名，{1} 为最小值
        /// </summary>
        internal static string ValueMustBeGreaterThanOrEqualTo
        {
            get { return "{0} 的值必须大于或等于 {1}。"; }
        }

        /// <summary>
        /// {0} 为属性名
        /// </summary>
        internal static string UnderlyingPropertyIsReadOnly
        {
            get { return "属性 {0} 是只读的。"; }
        }
    }
}
