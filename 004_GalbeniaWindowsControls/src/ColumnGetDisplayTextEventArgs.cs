/*
 * Gives handlers both the underlying cell value and the text produced for it. Value is read-only
 * while Text can be reassigned, so a handler can change what is displayed without touching the
 * data.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 取得单元格的显示文本之后的参数；修改 Text 可以替换显示的文本。
    /// </summary>
    public sealed class ColumnGetDisplayTextEventArgs : DataGridCellEventArgsBase
    {
        private object value;
        private string text;

        internal ColumnGetDisplayTextEventArgs(object rowData, int rowIndex, Column column, object value, string text)
            : base(rowData, rowIndex, column)
        {
            this.value = value;
            this.text = text;
        }

        public object Value
        {
            get { return this.value; }
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
    }
}
