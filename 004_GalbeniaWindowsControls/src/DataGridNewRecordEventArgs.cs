/*
 * Event data for a newly created grid row; it passes the row data and row index straight to the
 * shared base class.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 提供用于表示创建新行事件的数据。
    /// </summary>
    public sealed class DataGridNewRecordEventArgs : DataGridRowEventArgsBase
    {
        internal DataGridNewRecordEventArgs(object rowData, int rowIndex)
            : base(rowData, rowIndex)
        { }
    }
}
