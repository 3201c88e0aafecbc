using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
    class LessNode : ComparisonNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            DataColumn col = dataRow.Table.Columns[FieldName];

            // A null field never matches.
            if (dataRow[FieldName] == DBNull.Value)
            {
                return false;
            }

            if (Parameter == null)
            {
                throw new InvalidOperationException("Parameter cannot be null for < operation");
            }

            DataRow tempDataRow = dataRow.Table.NewRow();
            tempDataRow[FieldName] = Parameter.ToString();
            int returnValue;
            if (CompareTo(col, dataRow, tempDataRow, out returnValue))
            {
                return returnValue < 0;
            }

            return false;
        }
    }
}
