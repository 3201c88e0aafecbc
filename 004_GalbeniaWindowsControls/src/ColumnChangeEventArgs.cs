/*
 * Carries the new and previous value of a cell after the user changes it, alongside the row data,
 * row index and column held by the base arguments. Both values are fixed once the arguments are
 * constructed.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 单元格的值被用户修改之后的参数。
    /// </summary>
    public sealed class ColumnChangeEventArgs : DataGridCellEventArgsBase
    {
        private object value;
        private object oldValue;

        internal ColumnChangeEventArgs(object rowData, int rowIndex, Column column, object value, object oldValue)
            : base(rowData, rowIndex, column)
        {
            this.value = value;
            this.oldValue = oldValue;
        }

        public object Value
        {
            get { return this.value; }
        }

        public object OldValue
        {
            get { return this.oldValue; }
        }
    }
}
