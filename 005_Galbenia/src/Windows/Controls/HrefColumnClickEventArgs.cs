/*
 * Passes the data object of a clicked row to event handlers; it is set once in the constructor and
 * is read-only afterwards.
 */
namespace Galbenia.Windows.Controls
{
    using System;

    public class HrefColumnClickEventArgs : EventArgs
    {
        private object rowData;

        public HrefColumnClickEventArgs(object rowData)
        {
            this.rowData = rowData;
        }

        public object RowData
        {
            get
            {
                return this.rowData;
            }
        }
    }
}
