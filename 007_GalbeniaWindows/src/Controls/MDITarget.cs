namespace Galbenia.Windows.Controls {
    /// <summary>
    /// MDI 页面打开的位置
    /// </summary>
    public enum MDITarget {
        /// <summary>
        /// 新开一页
        /// </summary>
        Blank,

        /// <summary>
        /// 默认页
        /// </summary>
        Default
    }
}
