using System;
using System.Collections.Generic;

namespace Galbenia.Data
{
	/// <summary>
	/// Links the rows of a child table to the rows of its parent table: a child row belongs to a
	/// parent row when its ForeignKey values equal the parent's PrimaryKey values, by position.
	/// </summary>
	public class DataRelation
	{
		#region Data

		string _relationName;
		DataTable _parentTable;
		DataTable _childTable;
		IList<DataColumn> _primaryKey;
		IList<DataColumn> _foreignKey;

		#endregion

		#region Constructors

		public DataRelation(string relationName, DataTable parentTable, DataColumn[] primaryKey, DataTable childTable, DataColumn[] foreignKey)
		{
			if (parentTable == null) { throw new ArgumentNullException("parentTable"); }
			if (childTable == null) { throw new ArgumentNullException("childTable"); }
			if (primaryKey == null || primaryKey.Length == 0) { throw new ArgumentNullException("primaryKey"); }
			if (foreignKey == null || foreignKey.Length != primaryKey.Length)
			{
				throw new ArgumentException("The foreign key must have as many columns as the primary key.", "foreignKey");
			}

			_relationName = relationName;
			_parentTable = parentTable;
			_childTable = childTable;
			_primaryKey = Array.AsReadOnly(primaryKey);
			_foreignKey = Array.AsReadOnly(foreignKey);
		}

		#endregion

		#region Properties

		public string RelationName
		{
			get
			{
				return _relationName;
			}
		}

		public DataTable ParentTable
		{
			get
			{
				return _parentTable;
			}
		}

		public DataTable ChildTable
		{
			get
			{
				return _childTable;
			}
		}

		public IList<DataColumn> PrimaryKey
		{
			get
			{
				return _primaryKey;
			}
		}

		public IList<DataColumn> ForeignKey
		{
			get
			{
				return _foreignKey;
			}
		}

		#endregion
	}
}
