namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 下拉编辑框的样式
    /// </summary>
    public enum DropDownStyle {
        /// <summary>
        /// 可以输入文本，文本与某项的文本相同时选中该项
        /// </summary>
        Edit,

        /// <summary>
        /// 只能从列表中选择
        /// </summary>
        List
    }
}
