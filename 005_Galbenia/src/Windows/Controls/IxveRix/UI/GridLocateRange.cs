namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 表格定位范围
    /// </summary>
    internal enum GridLocateRange
    {
        /// <summary>
        /// 全部
        /// </summary>
        All,
        /// <summary>
        /// 从当前行向下
        /// </summary>
        CurrentDown,
        /// <summary>
        /// 从当前行向上
        /// </summary>
        CurrentUp,
        /// <summary>
        /// 从第一行起（不取自界面的选项）
        /// </summary>
        None
    }
}
