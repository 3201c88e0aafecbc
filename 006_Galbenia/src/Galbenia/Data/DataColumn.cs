using System;

namespace Galbenia.Data
{
	/// <summary>
	/// A column of a DataTable. Renaming it or changing its type is reported to the owning
	/// collection through SchemaChanged, so the name cache is cleared and the rows convert their
	/// values.
	/// </summary>
	public class DataColumn
	{
		#region Data

		string _columnName;
		Type _dataType = typeof(string);
		int _index;
		object _tag;

		#endregion

		#region Constructors

		public DataColumn()
		{
		}

		public DataColumn(string columnName)
		{
			_columnName = columnName;
		}

		public DataColumn(string columnName, Type dataType): this(columnName)
		{
			if (dataType == null)
			{
				throw new ArgumentNullException("dataType");
			}
			_dataType = dataType;
		}

		#endregion

		#region Properties

		public string ColumnName
		{
			get
			{
				return _columnName;
			}
			set
			{
				_columnName = value;

				DataSetEventArgs e = new DataSetEventArgs();
				e.Command = "Rename";
				e.Column = this;
				OnSchemaChanged(e);
			}
		}

		/// <summary>
		/// Defaults to string. The rows convert their values before the new type is taken.
		/// </summary>
		public Type DataType
		{
			get
			{
				return _dataType;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				DataSetEventArgs e = new DataSetEventArgs();
				e.Command = "ChangeType";
				e.Column = this;
				e.ProposedValue = value;
				OnSchemaChanged(e);

				_dataType = value;
			}
		}

		/// <summary>
		/// Position in the owning collection; each row stores its values by this index.
		/// </summary>
		internal int Index
		{
			get
			{
				return _index;
			}
			set
			{
				_index = value;
			}
		}

		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		#endregion

		#region Methods

		void OnSchemaChanged(DataSetEventArgs e)
		{
			if (SchemaChanged != null)
			{
				SchemaChanged(this, e);
			}
		}

		internal event EventHandler<DataSetEventArgs> SchemaChanged;

		#endregion
	}
}
