/*
 * Carries the row data, row index and column of a clicked cell.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 单击单元格时的参数。
    /// </summary>
    public sealed class DataGridCellClickEventArgs : DataGridCellEventArgsBase
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates these arguments, and it
        /// passes all three values straight to the base.
        /// </summary>
        internal DataGridCellClickEventArgs(object rowData, int rowIndex, Column column)
            : base(rowData, rowIndex, column)
        {
        }
    }
}
