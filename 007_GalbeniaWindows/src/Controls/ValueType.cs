namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 控件值的类型
    /// </summary>
    public enum ValueType {
        /// <summary>
        /// 控件自己的类型（日期控件为日期）
        /// </summary>
        Default,

        /// <summary>
        /// 日期
        /// </summary>
        Date,

        /// <summary>
        /// 字符串
        /// </summary>
        String
    }
}
