/*
 * Arguments raised as a cell starts editing. A handler sets IsReadOnly to true to keep that one
 * cell read-only.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 单元格开始编辑时的参数；设置 IsReadOnly 可以让该单元格只读。
    /// </summary>
    public sealed class ColumnInitEditEventArgs : DataGridCellEventArgsBase
    {
        internal ColumnInitEditEventArgs(object rowData, int rowIndex, Column column)
            : base(rowData, rowIndex, column)
        {
        }

        public bool IsReadOnly { get; set; }
    }
}
