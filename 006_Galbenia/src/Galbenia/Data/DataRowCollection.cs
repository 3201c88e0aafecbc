using System.Collections.ObjectModel;

namespace Galbenia.Data
{
	/// <summary>
	/// The rows of a table. A collection made with a null table (a view's result or a sort
	/// buffer) only holds rows of other tables and leaves their Index alone.
	/// </summary>
	public class DataRowCollection: Collection<DataRow>
	{
		#region Data

		DataTable _table;

		#endregion

		#region Constructors

		internal DataRowCollection(DataTable table)
		{
			_table = table;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Declared here so that a row is not taken for the values of a new row.
		/// </summary>
		public new void Add(DataRow dataRow)
		{
			base.Add(dataRow);
		}

		/// <summary>
		/// Creates a row of the owning table from the values, in column order, and adds it.
		/// </summary>
		public DataRow Add(params object[] values)
		{
			DataRow dataRow = _table.NewRow();
			for (int i = 0; i < values.Length; i++)
			{
				dataRow[i] = values[i];
			}
			Add(dataRow);
			return dataRow;
		}

		protected override void InsertItem(int index, DataRow item)
		{
			base.InsertItem(index, item);
			Reindex(index);
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			Reindex(index);
		}

		void Reindex(int from)
		{
			if (_table == null)
			{
				return;
			}
			for (int i = from; i < Count; i++)
			{
				this[i].Index = i;
			}
		}

		#endregion
	}
}
