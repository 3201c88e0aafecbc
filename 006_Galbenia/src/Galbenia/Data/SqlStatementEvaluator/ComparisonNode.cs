/*
 * A leaf condition that takes its field name and parameter from a parsed StringPart and compares
 * two rows' values in that field. GraterNode uses it this way, comparing the row with a scratch
 * row that holds the parameter.
 */
using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
	internal class ComparisonNode: LeafNode
	{
		#region Data

		string _fieldName;
		object _parameter;

		#endregion

		#region Properties

		public string FieldName
		{
			get
			{
				return _fieldName;
			}
			set
			{
				_fieldName = value;
			}
		}

		public object Parameter
		{
			get
			{
				return _parameter;
			}
			set
			{
				_parameter = value;
			}
		}

		#endregion

		#region Methods

		public override void ProcessStringPart(StringPart stringPart)
		{
			_fieldName = stringPart.FieldName;
			_parameter = stringPart.Parameter;
			base.ProcessStringPart(stringPart);
		}

		protected bool CompareTo(DataColumn dataColumn, DataRow dataRow, DataRow newDataRow, out int result)
		{
			Type dataColumnType = dataColumn.DataType;

			// Only these column types are compared; any other gives false with result 0, and the
			// sign of the result follows IComparable.CompareTo.
			if (dataColumnType == typeof(DateTime) || dataColumnType == typeof(decimal) ||
				dataColumnType == typeof(double) || dataColumnType == typeof(int) ||
				dataColumnType == typeof(long))
			{
				IComparable dataRowValue = dataRow.GetValue<IComparable>(FieldName);
				IComparable newDataRowValue = newDataRow.GetValue<IComparable>(FieldName);
				result = dataRowValue.CompareTo(newDataRowValue);
				return true;
			}
			else
				result = 0;

			return false;
		}

		#endregion
	}
}
