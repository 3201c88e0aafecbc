/*
 * Passes a fetched cell value to handlers together with its row and column. Value has a setter, so
 * a handler can replace it with a different value to be shown.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 取得单元格的值之后的参数；修改 Value 可以替换显示的值。
    /// </summary>
    public sealed class ColumnGetCellValueEventArgs : DataGridCellEventArgsBase
    {
        private object value;

        public ColumnGetCellValueEventArgs(object rowData, int rowIndex, Column column, object value)
            : base(rowData, rowIndex, column)
        {
            this.value = value;
        }

        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
