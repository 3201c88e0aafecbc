using System;
using System.Collections.Generic;
using Galbenia.Data.SqlStatementEvaluator;

namespace Galbenia.Data
{
	/// <summary>
	/// A filtered and sorted view of a table's rows. RowFilter is a where text whose values are
	/// parameters, such as "Price >= @0 AND Name LIKE @1" with RowFilterParameters
	/// { 10, "A%" }; Sort is an order-by text such as "Name DESC, Price". When the table is the
	/// child of a relation in the owning data set, only the rows of the current master rows are
	/// kept. Rows is worked out again on every read.
	/// </summary>
	public class DataView
	{
		#region Data

		DataTable _table;
		string _viewName;
		string _rowFilter;
		object[] _rowFilterParameters;
		string _sort;

		#endregion

		#region Constructors

		public DataView(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			_table = table;
		}

		#endregion

		#region Properties

		public DataTable Table
		{
			get
			{
				return _table;
			}
		}

		public string ViewName
		{
			get
			{
				return _viewName;
			}
			set
			{
				_viewName = value;
			}
		}

		public string RowFilter
		{
			get
			{
				return _rowFilter;
			}
			set
			{
				_rowFilter = value;
			}
		}

		/// <summary>
		/// The values that RowFilter names as @0, @1 and so on.
		/// </summary>
		public object[] RowFilterParameters
		{
			get
			{
				return _rowFilterParameters;
			}
			set
			{
				_rowFilterParameters = value;
			}
		}

		public string Sort
		{
			get
			{
				return _sort;
			}
			set
			{
				_sort = value;
			}
		}

		public DataRowCollection Rows
		{
			get
			{
				bool childRowsOnly = false;
				if (MasterDataRowCollectionRequest != null)
				{
					DataSetEventArgs e = new DataSetEventArgs();
					e.DataTableName = _table.TableName;
					MasterDataRowCollectionRequest(this, e);
					if (e.Relation != null)
					{
						_table.SetChildRows(false);
						_table.ApplyDatarelationToDataTable(e.DataRowCollection, e.Relation);
						childRowsOnly = true;
					}
				}

				ExpressionTree filter = null;
				if (!string.IsNullOrEmpty(_rowFilter))
				{
					List<StringPart> parts = new StringAnalizer(_rowFilter, SqlStatementPartEnum.Where).Analize();
					int position = 0;
					filter = BuildExpressionTree(parts, ref position);
				}

				DataRowCollection rows = new DataRowCollection(null);
				foreach (DataRow dataRow in _table.Rows)
				{
					if (childRowsOnly && !dataRow.IsChildRow)
					{
						continue;
					}
					if (filter != null && !filter.Evaluate(dataRow))
					{
						continue;
					}
					rows.Add(dataRow);
				}

				if (!string.IsNullOrEmpty(_sort))
				{
					Sorter.OrderBy(rows, _sort);
				}
				return rows;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Turns the parts into nodes in the order they come, up to the closing bracket of the
		/// current level; a bracketed group becomes one leaf.
		/// </summary>
		ExpressionTree BuildExpressionTree(List<StringPart> parts, ref int position)
		{
			ExpressionTree tree = new ExpressionTree();
			while (position < parts.Count)
			{
				StringPart part = parts[position++];
				ExpressionTreeNode node;
				switch (part.Type)
				{
					case StringPartType.LeftBracket:
						node = new BracketNode(BuildExpressionTree(parts, ref position));
						break;
					case StringPartType.RightBracket:
						return tree;
					case StringPartType.And:
						node = new AndNode();
						break;
					case StringPartType.Or:
						node = new OrNode();
						break;
					case StringPartType.Not:
						node = new NotNode();
						break;
					case StringPartType.Equal:
						node = new EqualNode();
						break;
					case StringPartType.Grater:
						node = new GraterNode();
						break;
					case StringPartType.GraterOrEqual:
						node = new GraterOrEqualNode();
						break;
					case StringPartType.Less:
						node = new LessNode();
						break;
					case StringPartType.LessOrEqual:
						node = new LessOrEqualNode();
						break;
					case StringPartType.Like:
						node = new StartsWithNode();
						break;
					default:
						throw new InvalidOperationException("Unrecognized part type: " + part.Type);
				}

				if (part.ParameterIndex >= 0)
				{
					if (_rowFilterParameters == null || part.ParameterIndex >= _rowFilterParameters.Length)
					{
						throw new InvalidOperationException("Missing parameter @" + part.ParameterIndex);
					}
					part.Parameter = _rowFilterParameters[part.ParameterIndex];
				}
				node.ProcessStringPart(part);
				tree.Append(node);
			}
			return tree;
		}

		internal event EventHandler<DataSetEventArgs> MasterDataRowCollectionRequest;

		#endregion
	}
}
