namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 列内相邻行合并的单元格信息：每一组中第一行的 Span 是组的行数，其余行的 Span 为 0，
    /// GroupIndex 是行在组内的序号，FirstItem 指向组的第一行。
    /// </summary>
    internal sealed class ColumnCellMergeItem
    {
        public int Span;
        public int GroupIndex;
        public ColumnCellMergeItem FirstItem;
    }

    /// <summary>
    /// 一列中所有行的合并信息，Items 与行号一一对应。
    /// </summary>
    internal sealed class ColumnCellMergeInfo
    {
        public ColumnCellMergeItem[] Items;
    }
}
