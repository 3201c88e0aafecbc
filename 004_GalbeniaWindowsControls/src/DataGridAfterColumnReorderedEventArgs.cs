/*
 * Carries the column involved in a grid column reorder to event handlers, exposed read-only.
 */
namespace Galbenia.Windows.Controls
{
	using System;


	public class DataGridAfterColumnReorderedEventArgs : System.EventArgs
	{
		private Column column;

		public DataGridAfterColumnReorderedEventArgs(Column column)
		{
			this.column = column;
		}


		public Column Column
		{
			get
			{
				return this.column;
			}
		}
	}
}
