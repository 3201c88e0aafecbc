/*
 * Arguments for toggling a row's expanded state from a cell: adds the expanded state the toggle
 * will produce to the inherited cell data, fixed at construction.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 单击单元格前的展开/折叠图标时的参数；NewValue 为展开后的状态。
    /// </summary>
    public sealed class DataGridRowToggleExpandedEventArgs : DataGridCellEventArgsBase
    {
        private bool newValue;

        internal DataGridRowToggleExpandedEventArgs(object rowData, int rowIndex, Column column, bool newValue)
            : base(rowData, rowIndex, column)
        {
            this.newValue = newValue;
        }

        public bool NewValue
        {
            get { return this.newValue; }
        }
    }
}
