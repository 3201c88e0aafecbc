/*
 * Matches rows whose FieldName text begins with Parameter, comparing invariant upper-case forms
 * ordinally so that case is ignored. ProcessStringPart takes the parameter from a pattern with a
 * trailing wildcard, and Evaluate stores it in a fresh row of the table before it reads both sides
 * back as strings.
 */
using System;
using System.Globalization;

namespace Galbenia.Data.SqlStatementEvaluator
{
    class StartsWithNode : ComparisonNode
    {
        #region INode 成员

        public override bool Evaluate(DataRow dataRow)
        {
            DataColumn col = dataRow.Table.Columns[FieldName];
            if (col == null)
            {
                throw new InvalidOperationException("Unrecognized DataColumn: " + FieldName);
            }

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
            if (dataRow.GetValue<string>(FieldName).ToUpper(CultureInfo.InvariantCulture).StartsWith(tempDataRow.GetValue<string>(FieldName).ToUpper(CultureInfo.InvariantCulture), StringComparison.Ordinal))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region IBooleanExpression 成员

        public override void ProcessStringPart(StringPart stringPart)
        {
            FieldName = stringPart.FieldName;
            string paramaterValue = stringPart.Parameter.ToString();
            // Exactly one character is dropped: AB% becomes AB, a lone % becomes empty and so
            // matches every non-null value, and an empty parameter throws
            // ArgumentOutOfRangeException.
            Parameter = paramaterValue.Substring(0, paramaterValue.Length -
                                                   1); //移出最后的%
        }

        #endregion
    }
}
