/*
 * A named table of columns and rows that listens to its column collection and keeps every row's
 * slots aligned with it. An added column inserts an empty slot at its Index in each row, a type
 * change converts each row's value, and a removed column drops that slot. The table also marks
 * rows as children of a relation and lazily creates one default view.
 */
using System;

namespace Galbenia.Data
{
	public class DataTable: IDataSource
	{
		#region Data

		DataColumnCollection _columns;
		string tableName;
		DataRowCollection _rows;
		DataView defaultView;

		#endregion

		#region Constructors

		public DataTable()
		{
			_columns = new DataColumnCollection();
			_columns.SchemaChanged += new EventHandler<DataSetEventArgs>(DataColumnCollection_SchemaChanged);
			_rows = new DataRowCollection(this);
		}

		public DataTable(string tableName): this()
		{
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException("tableName");
			}
			RenameSchema(tableName);
		}

		#endregion

		#region Properties

		public DataColumnCollection Columns
		{
			get
			{
				return _columns;
			}
		}

		public string Name
		{
			get
			{
				return TableName;
			}
		}

		public DataRowCollection Rows
		{
			get
			{
				return _rows;
			}
		}

		public string TableName
		{
			get
			{
				return tableName;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("value");
				}

				RenameSchema(value);
			}
		}

		#endregion

		#region Methods

		internal void ApplyDatarelationToDataTable(DataRowCollection masterDataRows, DataRelation dataRelation)
		{
			if (masterDataRows == null)
			{
				// Without master rows, nothing is marked.
				return;
			}

			// We know that dataRelation has single PK and single FK
			foreach (DataRow childDataRow in _rows)
			{
				foreach (DataRow masterDataRow in masterDataRows)
				{
					int pkMatches = 0;

					for (int i = 0; i < dataRelation.PrimaryKey.Count; i++)
					{
						// Values match through object.Equals on boxed values, so an int 5 and a
						// long 5 do not count as equal.
						if (masterDataRow[dataRelation.PrimaryKey[i].ColumnName].Equals(childDataRow[dataRelation.ForeignKey[i].ColumnName]))
						{
							pkMatches++;
						}
					}

					// A row is marked only when every key column matches, e.g. master Id 5 and
					// child MasterId 5 with one key column; rows are not unmarked here, which
					// SetChildRows can do.
					if (pkMatches == dataRelation.PrimaryKey.Count)
					{
						childDataRow.IsChildRow = true;
					}

				}
			}
		}

		public DataRow NewRow()
		{
			return new DataRow(this);
		}

		private void RenameSchema(string tableName)
		{
			this.tableName = tableName;
		}

		internal void SetChildRows(bool value)
		{
			for (int i = 0; i < _rows.Count; i++)
			{
				_rows[i].IsChildRow = value;
			}
		}

		void DataColumnCollection_SchemaChanged(object sender, DataSetEventArgs e)
		{
			switch (e.Command)
			{
				case "Add":
					int i = 0;
					while (i < _rows.Count)
					{
						_rows[i].AddItem(e.Column.Index);
						i++;
					}
					break;
				case "ChangeType":
					i = 0;
					while (i < _rows.Count)
					{
						// ProposedValue must hold the new Type for this command.
						_rows[i].ChangeItemType(e.Column, (Type)e.ProposedValue);
						i++;
					}
					break;
				case "Remove":
					i = 0;
					while (i < _rows.Count)
					{
						_rows[i].RemoveItem(e.Column);
						i++;
					}
					break;
			}
		}

		public DataView DefaultView
		{
			get
			{
				if (defaultView == null)
				{
					defaultView = new DataView(this);
				}
				return defaultView;
			}
		}

		#endregion
	}


}
