/*
 * Row rendering arguments: besides the inherited row data and index, handlers may set BackColor
 * and TextColor, which start out null.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 行显示之前的参数；设置 BackColor、TextColor（颜色字符串）可以改变整行的颜色。
    /// </summary>
    public sealed class DataGridRowRenderingEventArgs : DataGridRowEventArgsBase
    {
        internal DataGridRowRenderingEventArgs(object rowData, int rowIndex)
            : base(rowData, rowIndex)
        {
        }

        public string BackColor { get; set; }

        public string TextColor { get; set; }
    }
}
