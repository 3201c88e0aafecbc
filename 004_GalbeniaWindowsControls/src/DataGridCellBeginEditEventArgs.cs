/*
 * Carries the row data, row index and column of a cell about to enter editing; a handler sets
 * Cancel to true to stop the edit.
 */
namespace Galbenia.Windows.Controls
{
	public sealed class DataGridCellBeginEditEventArgs : DataGridCellEventArgsBase
	{
		#region Private Members
		private bool cancel;
		#endregion

		#region Constructor
		internal DataGridCellBeginEditEventArgs( object rowData, int rowIndex, Column column ) : base( rowData, rowIndex, column )
		{
		}
		#endregion

		#region Public Properties
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
		#endregion
	}
}
