using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示一个列合并项。
    /// </summary>
    internal sealed class RowCellMergeItem
    {
        /// <summary>
        /// 获取或设置要合并的原列。
        /// </summary>
        public Column FromColumn;

        /// <summary>
        /// 获取或设置要合并到的目标列。
        /// </summary>
        public Column ToColumn;

        /// <summary>
        /// 获取或设置要合并的宽度。
        /// </summary>
        public double MergeWidth;

        /// <summary>
        /// 获取或设置显示列的索引。
        /// </summary>
        /// <remarks>注：该索引是包含展开列的。</remarks>
        public int DisplayColumnIndex;

        /// <summary>
        /// 获取或设置文本水平对齐方式。
        /// </summary>
        public HorizontalAlignment TextAlign;

        /// <summary>
        /// 获取或设置背景色。
        /// </summary>
        public string BackColor;
    }
}
