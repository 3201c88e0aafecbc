/*
 * Extends the row event arguments with the column of the cell involved.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 单元格事件参数的基类：行数据、行号和列。
    /// </summary>
    public abstract class DataGridCellEventArgsBase : DataGridRowEventArgsBase
    {
        /// <summary>
        /// The column is set once by the constructor and exposed read-only through Column.
        /// </summary>
        private Column column;

        protected DataGridCellEventArgsBase(object rowData, int rowIndex, Column column)
            : base(rowData, rowIndex)
        {
            this.column = column;
        }

        /// <summary>
        /// 单元格所在的列。
        /// </summary>
        public Column Column
        {
            get { return this.column; }
        }
    }
}
