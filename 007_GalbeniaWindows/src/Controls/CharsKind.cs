namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 编辑器允许输入的字符类型
    /// </summary>
    public enum CharsKind {
        /// <summary>
        /// 不限制
        /// </summary>
        All,

        /// <summary>
        /// 只允许数字
        /// </summary>
        Digit,

        /// <summary>
        /// 只允许英文字母
        /// </summary>
        Letter,

        /// <summary>
        /// 只允许数字和英文字母
        /// </summary>
        DigitLetter
    }
}
