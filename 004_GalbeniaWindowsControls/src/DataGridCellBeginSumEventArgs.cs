/*
 * Event data holding a row object and a data field name, with a Cancel flag that starts false and
 * that only a handler changes.
 */
using System;

namespace Galbenia.Windows.Controls
{
	public sealed class DataGridCellBeginSumEventArgs : EventArgs
	{
		#region Private Members
		private object rowData;
		private string dataField;
		private bool cancel;
		#endregion

		#region Constructor
		public DataGridCellBeginSumEventArgs( object rowData, string dataField )
		{
			this.rowData = rowData;
			this.dataField = dataField;
		}
		#endregion

		#region Public Properties
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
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
