namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 日期控件的值的类型
    /// </summary>
    public enum ValueType {
        /// <summary>
        /// DateTime
        /// </summary>
        Default,

        /// <summary>
        /// 日期文字
        /// </summary>
        String
    }
}
