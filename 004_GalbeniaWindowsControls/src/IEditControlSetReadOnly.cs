namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 可以在单元格编辑时设为只读的编辑控件（列的 InitEdit 事件设置 IsReadOnly 时使用）。
    /// </summary>
    internal interface IEditControlSetReadOnly
    {
        bool IsReadOnly { get; set; }

        /// <summary>
        /// 只读时仍然引发回车事件，以便在表格中用回车移动。
        /// </summary>
        bool AllowRaiseEnterPressIfReadOnly { get; set; }
    }
}
