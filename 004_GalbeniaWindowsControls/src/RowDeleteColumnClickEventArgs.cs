/*
 * Passes the row data, row index and column of a delete-column click to handlers, which can set
 * Cancel to stop the delete.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public sealed class RowDeleteColumnClickEventArgs : DataGridCellEventArgsBase
    {
        /// <summary>
        /// Internal, so instances are created only inside this assembly.
        /// </summary>
        internal RowDeleteColumnClickEventArgs(object rowData, int rowIndex, Column column)
            : base(rowData, rowIndex, column)
        { }

        /// <summary>
        /// 获取或设置是否取消删除
        /// </summary>
        public bool Cancel { get; set; }
    }
}
