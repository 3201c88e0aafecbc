/*
 * Event data pairing a row object and data field with a value that a handler may replace through
 * Value. RowData and DataField stay fixed after construction.
 */
using System;

namespace Galbenia.Windows.Controls
{
	public sealed class DataGridCellSumValueEventArgs : EventArgs
	{
		#region Private Members
		private object rowData, value;
		private string dataField;
		#endregion

		#region Constructor
		public DataGridCellSumValueEventArgs( object rowData, string dataField, object value )
		{
			this.rowData = rowData;
			this.dataField = dataField;
			this.value = value;
		}
		#endregion

		#region Public Properties
		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public object RowData
		{
			get { return rowData; }
		}

		public string DataField
		{
			get { return dataField; }
		}
		#endregion
	}
}
