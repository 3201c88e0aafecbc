/*
 * Tests whether a row's FieldName value is at least Parameter: the parameter is written as text
 * into a fresh row from the same table, and both rows go to the inherited CompareTo.
 */
using System;

namespace Galbenia.Data.SqlStatementEvaluator
{
    class GraterOrEqualNode : ComparisonNode
    {
        #region INode 成员

        public override bool Evaluate(DataRow dataRow)
        {
            DataColumn col = dataRow.Table.Columns[FieldName];
            if (col == null)
            {
                throw new InvalidOperationException("Unrecognized DataColumn: " + FieldName);
            }

            // A DBNull value never matches, and this is checked before the parameter is.
            if (dataRow[FieldName] == DBNull.Value)
            {
                return false;
            }

            DataRow tempDataRow = dataRow.Table.NewRow();

            if (Parameter == null)
            {
                throw new InvalidOperationException("Parameter cannot be null for LIKE operation");
            }

            tempDataRow[FieldName] = Parameter.ToString();
            int returnValue;
            // If CompareTo reports that it could not compare, the row is treated as not matching.
            if (CompareTo(col, dataRow, tempDataRow, out returnValue))
            {
                return returnValue >= 0;
            }
            
            return false;
        }

        #endregion
    }
}
