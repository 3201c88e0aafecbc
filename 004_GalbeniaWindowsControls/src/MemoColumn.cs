using System.Windows;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 显示文本和文本编辑控件（<see cref="MemoEdit"/>）的列。
    /// </summary>
    /// <seealso cref="Column"/>
    public class MemoColumn : TextColumn {
        /// <summary>
        /// 初始化 MemoColumn 类的新实例。
        /// </summary>
        public MemoColumn() {
            // Memo columns keep line breaks in the cell text.
            Multiline = true;
        }
    }
}
