/*
 * Event data for a row, built only inside this assembly, letting a handler supply a Hint string
 * for that row.
 */
namespace Galbenia.Windows.Controls
{
    public sealed class DataGridRowMouseEnterEventArgs : DataGridRowEventArgsBase
	{
		#region Private Members
		private string hint;
		#endregion

		#region Constructor
        internal DataGridRowMouseEnterEventArgs(object rowData, int rowIndex)
			: base(rowData, rowIndex)
		{
		}
		#endregion

		#region Public Properties
		public string Hint
		{
			get { return hint; }
			set { hint = value; }
		}
		#endregion
	}
}
