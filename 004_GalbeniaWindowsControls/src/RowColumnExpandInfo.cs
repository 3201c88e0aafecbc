namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示行中的一个列的展开信息。
    /// </summary>
    internal sealed class RowColumnExpandInfo
    {
        /// <summary>
        /// 获取或设置层级（从1开始）。
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 获取或设置该列是否已展开。如果为null不显示展开状态。
        /// </summary>
        public bool? IsExpanded { get; set; }
    }
}
