namespace Galbenia.Windows.Common {
    /// <summary>
    /// 文字块所在的位置，决定用皮肤中的哪种字体
    /// </summary>
    public enum TextBlockKind {
        /// <summary>
        /// 窗体中的文字，用窗体字体
        /// </summary>
        Form,
        /// <summary>
        /// 表格单元格中的文字，用表格字体
        /// </summary>
        GridCell
    }
}
