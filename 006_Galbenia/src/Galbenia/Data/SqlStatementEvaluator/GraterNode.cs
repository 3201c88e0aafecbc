using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
	/// <summary>
	/// True only when the row's value is greater than the parameter. A null or DBNull value gives
	/// false instead of throwing.
	/// </summary>
	internal class GraterNode: ComparisonNode
	{
		#region Methods

		public override bool Evaluate(DataRow dataRow)
		{
			DataColumn dataColumn = dataRow.Table.Columns[this.FieldName];
			if (dataColumn == null)
			{
				throw new InvalidOperationException("Unrecognized DataColumn: " + this.FieldName);
			}

			// When the current field has null value for this DataColumn
			if (dataRow[this.FieldName] == null || dataRow[this.FieldName] == DBNull.Value)
			{
				return false;
			}

			DataRow dataRow2 = dataRow.Table.NewRow();

			if (this.Parameter == null)
			{
				throw new InvalidOperationException("Parameter cannot be null for LIKE operation");
			}
			// The parameter is passed as text through a scratch row, so the row indexer converts
			// it to the column type before the comparison.
			dataRow2[this.FieldName] = Parameter.ToString();

			// In next line we need CompareTo(IComparable) method, GetValue<T>(string, out T) method cannot be used here
			// because we don't know datacolumn type
			int compareToResult;
			if (CompareTo(dataColumn, dataRow, dataRow2, out compareToResult))
			{
				return compareToResult > 0;
			}

			return false;
		}

		#endregion
	}
}
