/*
 * Collects per-field statistics (sum, count, average, max, min) over a list of rows. The rows are
 * either passed in directly or saved from an XWGrid, whose column-expression keys then serve as
 * the fields. Construction builds a case-insensitive dictionary of FieldStatData and feeds each
 * row's value for each field into that field's accumulator. The public two-key indexer then reads
 * one named statistic. Cells that are missing, null, DBNull or not parseable as double count as
 * 0.0, so they still raise the count and can set min or max.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Galbenia.Collections;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 构建XWGrid的数据统计信息
    /// </summary>
    public class XWBusinessStatData
    {
        /// <summary>
        /// Value used for any missing, null, DBNull or unparseable cell.
        /// </summary>
        const double DBL_DefaultValue = 0.0;
        /// <summary>
        /// Keyed by field name without regard to case; created in InitStatData.
        /// </summary>
        private IDictionary<string, FieldStatData> dict;


        private XWBusinessStatData()
        {
        }

        /// <summary>
        /// 构建XWGrid的数据统计信息
        /// </summary>
        /// <param name="xwGrid"></param>
        public XWBusinessStatData(XWGrid xwGrid)
            : this(xwGrid == null ? new Galbenia.Collections.ArrayList() : xwGrid.SaveData(), GetFields(xwGrid))
        {

        }

        /// <summary>
        /// 构建数据统计信息
        /// </summary>
        /// <param name="list"></param>
        /// <param name="fields"></param>
        public XWBusinessStatData(IList list, IList<string> fields)
        {
            // A null list is replaced by an empty one, so the dictionary is still created and
            // lookups return zeros.
            if (list == null)
            {
                list = new HashObjectList();
            }
            InitStatData(list, fields);
        }

        /// <summary>
        /// Fields are the keys of the grid's ColumnExpressions in enumeration order; a null grid
        /// yields no fields.
        /// </summary>
        private static IList<string> GetFields(XWGrid xwGrid)
        {
            if (xwGrid == null)
            {
                return new List<string>();
            }

            IList<string> __fields = new List<string>();

            foreach (var kvv in xwGrid.ColumnExpressions)
            {
                __fields.Add(kvv.Key);
            }

            return __fields;
        }

        private FieldStatData this[string fieldName]
        {
            get
            {
                FieldStatData __value;
                // An unknown name gets a new empty accumulator stored under it, so its statistics
                // read as zero rather than failing.
                if (dict.TryGetValue(fieldName, out __value))
                {
                    return __value;
                }
                else
                {
                    __value = new FieldStatData();
                    dict.Add(fieldName, __value);
                    return __value;
                }
            }
        }

        /// <summary>
        /// 统计的值
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="functionName"></param>
        /// <returns></returns>
        public double this[string fieldName, string functionName]
        {
            get
            {
                // An unknown field gives zeros, but an unknown functionName throws
                // InvalidOperationException from FieldStatData's indexer.
                FieldStatData __sd = this[fieldName];
                return __sd[functionName];
            }
        }

        #region 初始化

        /// <summary>
        /// 初始化统计信息
        /// </summary>
        /// <param name="list"></param>
        /// <param name="fields"></param>
        private void InitStatData(IList list, IList<string> fields)
        {
            // Ignoring case makes "Amount" and "amount" share one accumulator.
            dict = new Dictionary<string, FieldStatData>
            (StringComparer.OrdinalIgnoreCase);

            if (list == null || list.Count == 0)
            {
                return;
            }

            // Each item is cast to IHashObject by the foreach, so an item of any other type throws
            // InvalidCastException.
            foreach (IHashObject item in list)
            {
                InitStatData(fields, item);
            }
        }

        /// <summary>
        /// 初始化统计信息
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="row"></param>
        private void InitStatData(IList<string> fields, Galbenia.Collections.IHashObject row)
        {
            foreach (string field in fields)
            {
                // Uses the creating indexer, so the first row registers each field.
                FieldStatData sd = this[field];
                sd.Update(GetValue(row, field));
            }
        }

        private static double GetValue(IHashObject ho, string field)
        {
            if (!ho.ContainsKey(field))
            {
                return DBL_DefaultValue;
            }

            object value = ho[field];

            if (value == null || value == DBNull.Value)
            {
                return DBL_DefaultValue;
            }

            double __value;

            // Parses the value's string form, so a cell holding "12.5" gives 12.5 and one holding
            // "abc" gives 0.0.
            if (double.TryParse(value.ToString(), out __value))
            {
                return __value;
            }

            return DBL_DefaultValue;
        }
        #endregion

        /// <summary>
        /// Running accumulator for one field, updated once per row.
        /// </summary>
        private class FieldStatData
        {
            const string STR_Total = "sum";
            const string STR_Count = "count";
            const string STR_Average = "average";
            const string STR_Max = "max";
            const string STR_Min = "min";
            double total;
            int count;
            double max;
            double min;

            internal double this[string keyName]
            {
                get
                {
                    // Function names are matched ignoring case against sum, count, average, max
                    // and min; any other name throws.
                    if (IgnoreCaseCompare(keyName, STR_Total))
                    {
                        return total;
                    }
                    else if (IgnoreCaseCompare(keyName, STR_Count))
                    {
                        return count;
                    }
                    else if (IgnoreCaseCompare(keyName, STR_Average))
                    {
                        return Average;
                    }
                    else if (IgnoreCaseCompare(keyName, STR_Max))
                    {
                        return max;
                    }
                    else if (IgnoreCaseCompare(keyName, STR_Min))
                    {
                        return min;
                    }

                    throw new InvalidOperationException();
                }
            }
            internal double Total
            {
                get
                {
                    return total;
                }
            }
            internal double Count
            {
                get
                {
                    return count;
                }
            }
            internal double Average
            {
                get
                {
                    // The count is zero only before any Update, so average reads 0 instead of
                    // dividing by zero.
                    if (count == 0.0)
                    {
                        return 0.0;
                    }

                    return total / count;
                }
            }
            internal double Max
            {
                get
                {
                    return max;
                }
            }
            internal double Min
            {
                get
                {
                    return min;
                }
            }

            internal void Update(double value)
            {
                total += value;
                count++;

                // The first value seeds both max and min, since their initial 0 would otherwise
                // win. Example: for values -3 then -1, max and min start at -3, then max becomes
                // -1; total is -4, count 2, average -2.
                if (count == 1 || value > max)
                {
                    max = value;
                }

                if (count == 1 || value < min)
                {
                    min = value;
                }
            }

            private static bool IgnoreCaseCompare(string strA, string strB)
            {
                return 0 == string.Compare(strA, strB, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
