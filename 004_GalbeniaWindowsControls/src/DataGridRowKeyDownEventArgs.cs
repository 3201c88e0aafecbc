/*
 * Row key-press arguments that wrap the underlying KeyEventArgs: Key reads from it, and Handled
 * writes straight through to it, so marking the row event handled also marks the original key
 * event handled.
 */
using System.Windows.Input;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 在行上按键时的参数；设置 Handled 后表格不再处理该键。
    /// </summary>
    public sealed class DataGridRowKeyDownEventArgs : DataGridRowEventArgsBase
    {
        private KeyEventArgs keyEventArgs;

        internal DataGridRowKeyDownEventArgs(object rowData, int rowIndex, KeyEventArgs keyEventArgs)
            : base(rowData, rowIndex)
        {
            this.keyEventArgs = keyEventArgs;
        }

        public Key Key
        {
            get { return this.keyEventArgs.Key; }
        }

        public bool Handled
        {
            get { return this.keyEventArgs.Handled; }
            set { this.keyEventArgs.Handled = value; }
        }
    }
}
