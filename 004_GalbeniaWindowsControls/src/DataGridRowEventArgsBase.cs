/*
 * Read-only base for data grid row event arguments: derived classes pass the row's data object and
 * its page-relative index to the constructor, and handlers read them back unchanged through
 * properties.
 */
using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表格行事件参数的基类：行数据和行号。
    /// </summary>
    public abstract class DataGridRowEventArgsBase : EventArgs
    {
        private object rowData;
        private int rowIndex;

        protected DataGridRowEventArgsBase(object rowData, int rowIndex)
        {
            this.rowData = rowData;
            this.rowIndex = rowIndex;
        }

        /// <summary>
        /// 行数据。
        /// </summary>
        public object RowData
        {
            get { return this.rowData; }
        }

        /// <summary>
        /// 行号，从 0 开始，相对于当前页。
        /// </summary>
        public int RowIndex
        {
            get { return this.rowIndex; }
        }
    }
}
