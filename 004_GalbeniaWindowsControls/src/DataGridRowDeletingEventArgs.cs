namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Arguments for RowDeleting event of the DataGrid.
    /// Allows cancel deleting of a selected row.
    /// </summary>
    public class DataGridRowDeletingEventArgs : DataGridRowEventArgsBase
    {
        /// <summary>
        /// Defaults to false; a handler sets it to true to keep the row from being deleted.
        /// </summary>
        public bool Cancel { get; set; }

        internal DataGridRowDeletingEventArgs(object rowData, int rowIndex)
            : base(rowData, rowIndex)
        { }
    }
}
