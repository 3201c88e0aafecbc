/*
 * Carries one schema or relation notification. Command names the change, such as "Add", "Remove"
 * or "ChangeType" as handled by DataTable, along with the affected column and, for a type change,
 * the new Type in ProposedValue.
 */
using System;

namespace Galbenia.Data
{
	internal class DataSetEventArgs: EventArgs
	{
		#region Data

		DataColumn _column;
		string _command;
		string _dataTableName;
		object _proposedValue;
		DataRelation _relation;
		DataRowCollection _dataRowCollection;

		#endregion

		#region Constructors

		internal DataSetEventArgs()
		{
		}

		#endregion

		#region Properties

		public DataColumn Column
		{
			get
			{
				return _column;
			}
			set
			{
				// A null column is rejected, so once Column is set, handlers can read it without a
				// check.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				_column = value;
			}
		}

		public string Command
		{
			get
			{
				return _command;
			}
			set
			{
				_command = value;
			}
		}

		public string DataTableName
		{
			get
			{
				return _dataTableName;
			}
			set
			{
				_dataTableName = value;
			}
		}

		public object ProposedValue
		{
			get
			{
				return _proposedValue;
			}
			set
			{
				_proposedValue = value;
			}
		}

		public DataRelation Relation
		{
			get
			{
				return _relation;
			}
			set
			{
				_relation = value;
			}
		}

		public DataRowCollection DataRowCollection
		{
			get
			{
				return _dataRowCollection;
			}
			set
			{
				_dataRowCollection = value;
			}
		}

		#endregion
	}
}
