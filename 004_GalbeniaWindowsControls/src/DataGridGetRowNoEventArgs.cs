/*
 * Carries a row's number text to handlers. The internal constructor seeds it from the caller,
 * RowNo lets a handler read or replace it, and the sealed type can only be created inside this
 * assembly.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 行序号相关事件的数据。
    /// </summary>
    public sealed class DataGridGetRowNoEventArgs : DataGridRowEventArgsBase
    {
        private string rowNo;

        internal DataGridGetRowNoEventArgs(object rowData, int rowIndex, string rowNo)
            : base(rowData, rowIndex)
        {
            this.rowNo = rowNo;
        }

        /// <summary>
        /// 获取或设置行号。
        /// </summary>
        public string RowNo
        {
            get
            {
                return this.rowNo;
            }
            set
            {
                this.rowNo = value;
            }
        }
    }
}
