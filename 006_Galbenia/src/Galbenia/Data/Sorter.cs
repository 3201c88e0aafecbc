/*
 * Sorts a row collection in place by an ORDER BY clause. The clause is parsed into StringPart
 * entries, rows are moved one by one into a scratch collection by insertion sort, then moved back
 * in the resulting order. Compare applies each part's direction, so a result of -1 always means
 * the incoming row belongs earlier. Null, DBNull and empty strings sort first ascending and last
 * descending.
 */
using System;
using System.Collections.Generic;
using Galbenia.Data.SqlStatementEvaluator;

namespace Galbenia.Data
{
    internal static class Sorter
    {
        public static void OrderBy(DataRowCollection rows, string orderByClosure)
        {
            if (rows.Count < 2)
            {
                //已经是排序的
                return;
            }

            var analizer = new StringAnalizer(orderByClosure, SqlStatementPartEnum.OrderBy);
            var stringParts = analizer.Analize();
            if (stringParts.Count == 0)
            {
                return;
            }

            var theOtherRows = new DataRowCollection(null);
            // Rows are taken from the end and inserted before the first scratch row they precede,
            // so the scratch collection stays sorted; each row is removed from rows before it is
            // placed.
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                DataRow row = rows[i];
                rows.Remove(row);
                bool added = false;
                for (int j = 0; j < theOtherRows.Count; j++)
                {
                    DataRow theOtherRow = theOtherRows[j];
                    // Sort fields are tried in clause order: -1 places the row here, 1 moves on to
                    // the next scratch row, and 0 falls through to the next field, so a row equal
                    // on every field passes over the scratch rows it ties with.
                    foreach (StringPart stringPart in stringParts)
                    {
                        switch (Compare(row[stringPart.FieldName], theOtherRow[stringPart.FieldName], stringPart.Type))
                        {
                            case -1:
                                {
                                    if (stringPart.Type == StringPartType.Asc)
                                    {
                                        theOtherRows.Insert(j, row);
                                        added = true;
                                    }
                                    else
                                    {
                                        theOtherRows.Insert(j, row);
                                        added = true;
                                    }
                                    break;
                                }

                            case 1:
                                {
                                    break;
                                }

                            case 0:
                                {
                                    continue;
                                }
                        }

                        break;
                    }

                    if (added)
                    {
                        break;
                    }
                }

                // A row that precedes no scratch row goes to the end.
                if (!added)
                {
                    theOtherRows.Add(row);
                }
            }

            // Walking backwards and inserting each row at position 0 rebuilds rows in the same
            // order as the scratch collection.
            for (int i = theOtherRows.Count - 1; i >= 0; i--)
            {
                DataRow row = theOtherRows[i];
                theOtherRows.Remove(row);
                rows.Insert(0, row);
            }
        }

        private static bool ValueIsNull(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return true;
            }
            // An empty string counts as null, so it sorts together with the nulls.
            if (value.GetType() == typeof(string) && string.IsNullOrEmpty((string)value))
            {
                return true;
            }

            return false;
        }

        private static int Compare(object value1, object value2, StringPartType stringPartType)
        {
            bool value1IsNull = ValueIsNull(value1);
            bool value2IsNull = ValueIsNull(value2);
            if (value1IsNull && value2IsNull)
            {
                return 0;
            }
            if (value1IsNull)
            {
                if (stringPartType == StringPartType.Asc)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            if (value2IsNull)
            {
                if (stringPartType == StringPartType.Asc)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }

            // Both values are cast to IComparable and compared directly, so their types must
            // compare with each other; the sign is flipped for descending order, e.g. 3 against 7
            // gives -1 ascending and 1 descending.
            int temp = Math.Sign(((IComparable)value1).CompareTo((IComparable)value2));
            return stringPartType == StringPartType.Asc ? temp : -temp;
        }
    }
}
