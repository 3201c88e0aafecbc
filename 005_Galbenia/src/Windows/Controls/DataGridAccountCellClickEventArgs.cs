/*
 * Event data for a click on an account column cell. Rate, Total and Symbol read and write the
 * nested HashObject stored in the row under the column's DataField, so setting them changes the
 * row data itself.
 */
using Galbenia.Collections;
using Galbenia.Windows;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
	public sealed class DataGridAccountCellClickEventArgs : DataGridCellEventArgsBase
	{
		IHashObject param;
		AccountColumn col;

		internal DataGridAccountCellClickEventArgs(object rowData, int rowIndex, Column column)
			: base(rowData, rowIndex, column)
		{
			// The row must be a HashObject whose field holds a nested HashObject, and the column
			// must be an AccountColumn.
			this.param = (rowData as HashObject)[column.DataField] as HashObject;
			this.col = column as AccountColumn;
		}

		public decimal Rate 
		{ 
			// Reads go through ToString and decimal.Parse, so a stored 1.5 reads back as 1.5m and
			// a non-numeric value throws.
			get { return decimal.Parse(this.param[col.RateField].ToString()); } 
			set { this.param[col.RateField] = value; } 
		}

		public decimal Total 
		{ 
			get { return decimal.Parse(this.param[col.TotalField].ToString()); } 
			set { this.param[col.TotalField] = value; } 
		}

		public string Symbol
		{
			get { return this.param[col.SymbolField].ToString(); }
			set { this.param[col.SymbolField] = value; }
		}
	}
}
