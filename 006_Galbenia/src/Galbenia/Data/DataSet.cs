using System;

namespace Galbenia.Data
{
	/// <summary>
	/// Holds the tables, the relations between them and the views over them. A view of a child
	/// table asks for its master rows through the view collection, and the data set answers with
	/// the rows of the parent table's view, or of the parent table when it has no view here.
	/// </summary>
	public class DataSet
	{
		#region Data

		DataTableCollection _tables = new DataTableCollection();
		DataRelationCollection _relations = new DataRelationCollection();
		DataViewCollection _views = new DataViewCollection();

		#endregion

		#region Constructors

		public DataSet()
		{
			_views.MasterDataRowCollectionRequest += new EventHandler<DataSetEventArgs>(Views_MasterDataRowCollectionRequest);
		}

		#endregion

		#region Properties

		public DataTableCollection Tables
		{
			get
			{
				return _tables;
			}
		}

		internal DataRelationCollection Relations
		{
			get
			{
				return _relations;
			}
		}

		internal DataViewCollection Views
		{
			get
			{
				return _views;
			}
		}

		#endregion

		#region Methods

		void Views_MasterDataRowCollectionRequest(object sender, DataSetEventArgs e)
		{
			foreach (DataRelation relation in _relations)
			{
				if (relation.ChildTable.TableName == e.DataTableName)
				{
					e.Relation = relation;
					DataRowCollection masterRows = relation.ParentTable.Rows;
					foreach (DataView view in _views)
					{
						if (view.Table == relation.ParentTable)
						{
							masterRows = view.Rows;
							break;
						}
					}
					e.DataRowCollection = masterRows;
					return;
				}
			}
		}

		#endregion
	}
}
