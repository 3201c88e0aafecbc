/*
 * Holds one row's values as a list of slots aligned by position with its table's columns. The
 * table keeps the slots in step through AddItem, ChangeItemType and RemoveItem as columns change.
 * Reads turn an empty slot into DBNull.Value. Writes by index or name convert to the column's
 * DataType, while writes by DataColumn store the value unchanged.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Data
{
	public class DataRow
	{
		#region Data

		List<object> _items;
		int _index;
		DataTable _table;

		bool _isChildRow = false;

		#endregion

		#region Constructors

		DataRow()
		{
			_items = new List<object>();
		}

		internal DataRow(DataTable table): this()
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			_table = table;

			for (int i = 0; i < _table.Columns.Count; i++)
			{
				AddItem(i);
			}
		}

		#endregion

		#region Destructor

		~DataRow()
		{
			_items = null;
			_table = null;
		}

		#endregion

		#region Properties

		internal int Index
		{
			get
			{
				return _index;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				_index = value;
			}
		}

		internal bool IsChildRow
		{
			get
			{
				return _isChildRow;
			}
			set
			{
				_isChildRow = value;
			}
		}

		public object[] ItemArray
		{
			get
			{
				return _items.ToArray();
			}
		}

		public DataTable Table
		{
			get
			{
				return _table;
			}
		}

		public object this[int columnIndex]
		{
			get
			{
				object value = _items[columnIndex];
				return value ?? DBNull.Value;
			}
			set
			{
				DataColumn dataColumn = _table.Columns[columnIndex];
				// Null is stored as DBNull.Value; other values go through Convert.ChangeType, so a
				// string "5" written to an int column is stored as 5.
				_items[columnIndex] = value != null ? Convert.ChangeType(value, dataColumn.DataType, null) : DBNull.Value;
			}
		}

		public object this[string columnName]
		{
			get
			{
				DataColumn dataColumn = _table.Columns[columnName];
				return this[dataColumn.Index];
			}
			set
			{
				DataColumn dataColumn = _table.Columns[columnName];
				this[dataColumn.Index] = value;
			}
		}

		public object this[DataColumn dataColumn]
		{
			get
			{
				return _items[dataColumn.Index] ?? DBNull.Value;
			}
			set
			{
				_items[dataColumn.Index] = value;
			}
		}

		#endregion

		#region Methods

		internal void Copy(DataTable table)
		{
			DataRow dataRow = table.NewRow();
			// Slots are copied by position, so the target table needs at least as many columns as
			// this row.
			for (int i = 0; i < _items.Count; i++)
			{
				dataRow._items[i] = _items[i];
			}
			table.Rows.Add(dataRow);
		}

		public T GetValue<T>(string columnName)
		{
			if (string.IsNullOrEmpty(columnName))
			{
				throw new ArgumentNullException("columnName");
			}

			object _item = this[columnName];

			// A missing value gives string.Empty for string and default(T) otherwise, e.g. 0 for
			// int.
			if (_item == null || _item == DBNull.Value)
			{
				if (typeof(T) == typeof(string))
				{
					_item = string.Empty;
					return (T)_item;
				}
				else
				{
					return default(T);
				}
			}
			else
			{
				// A value that already is a T (for example IComparable) is returned as it is.
				return _item is T ? (T)_item : (T)Convert.ChangeType(_item, typeof(T), null);
			}
		}

		internal void AddItem(int index)
		{
			// An index equal to the count appends; a smaller one inserts and shifts later slots
			// right.
			if (index > _items.Count)
			{
				throw new InvalidOperationException();
			}
			if (index == _items.Count)
			{
				_items.Add(null);
			}
			else
			{
				_items.Insert(index, null);
			}
		}

		internal void ChangeItemType(DataColumn dataColumn, Type newType)
		{
			// Existing values are converted to the new type; empty slots stay as they are.
			if (_items[dataColumn.Index] != null && _items[dataColumn.Index] != DBNull.Value)
			{
				_items[dataColumn.Index] = Convert.ChangeType(_items[dataColumn.Index], newType, null);
			}
		}

		internal void RemoveItem(DataColumn dataColumn)
		{
			// Uses the column's Index, so it must run before the collection renumbers its columns.
			_items.RemoveAt(dataColumn.Index);
		}

		#endregion
	}
}
