namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 删除表格单元格的方式
    /// </summary>
    public enum CellHandle
    {
        /// <summary>右侧单元格左移</summary>
        RightMoveLeft,
        /// <summary>下方单元格上移</summary>
        BlowMoveUp,
        /// <summary>删除整行</summary>
        RemoveRow,
        /// <summary>删除整列</summary>
        RemoveColumn
    }
}
