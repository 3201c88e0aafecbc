namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 数值编辑框的显示格式。值按此顺序编号，数值配置里以整数保存。
    /// </summary>
    public enum XWNumberFormatForNE {
        /// <summary>
        /// 普通格式
        /// </summary>
        Normal,

        /// <summary>
        /// 会计格式
        /// </summary>
        Account,

        /// <summary>
        /// 末位补零式
        /// </summary>
        ZeroPostfix,

        /// <summary>
        /// 大写式
        /// </summary>
        UpperCase,

        /// <summary>
        /// 千分号格式
        /// </summary>
        Semicolon
    }
}
