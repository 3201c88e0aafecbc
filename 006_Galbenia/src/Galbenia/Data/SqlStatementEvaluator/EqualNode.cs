using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
    class EqualNode : ComparisonNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            // A null field never matches.
            if (dataRow[FieldName] == DBNull.Value)
            {
                return false;
            }

            if (Parameter == null)
            {
                throw new InvalidOperationException("Parameter cannot be null for = operation");
            }

            // The parameter is written into a scratch row so both values have the column's type.
            DataRow tempDataRow = dataRow.Table.NewRow();
            tempDataRow[FieldName] = Parameter.ToString();
            return dataRow[FieldName].Equals(tempDataRow[FieldName]);
        }
    }
}
