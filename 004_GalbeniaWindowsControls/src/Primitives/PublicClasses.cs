/*
 * Models column filters and turns them into text. FilterItem holds the field, the filter type and
 * its values. FilterParams adds display data and renders a filter either as readable text or as a
 * SQL condition through the shared GetText, with SQL mode doubling single quotes. FilterCollection
 * is a list of FilterParams looked up by data field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 过滤参数。
    /// </summary>
    public class FilterItem
    {
        /// <summary>
        /// 过滤的字段。
        /// </summary>
        public string dataField;
        /// <summary>
        /// 过滤的值。类型为					  <see cref="F:Galbenia.Windows.Controls.Primitives.DataFilterType.Like"/>、<see cref="F:Galbenia.Windows.Controls.Primitives.DataFilterType.Equals"/>、
		/// <see cref="F:Galbenia.Windows.Controls.Primitives.DataFilterType.Expression"/> 时有效。
        /// </summary>
        public string value;
        /// <summary>
        /// 过滤的类型。
        /// </summary>
        public DataFilterType type;
        /// <summary>
        /// 过滤的值1，用在类型 <see cref="F:Galbenia.Windows.Controls.Primitives.DataFilterType.Range"/> 
        /// </summary>
        public string value1;
        /// <summary>
        /// 过滤的值2，用在类型 <see cref="F:Galbenia.Windows.Controls.Primitives.DataFilterType.Range"/> 
        /// </summary>
        public string value2;
        /// <summary>
        /// 过滤的值3，用在类型 <see cref="F:Galbenia.Windows.Controls.Primitives.DataFilterType.Range"/> 
        /// </summary>
        public string value3;
        /// <summary>
        /// 过滤为空字段的列表
        /// </summary>
        public IList nullFieldList;
        /// <summary>
        /// 过滤不为空字段的列表
        /// </summary>
        public IList notNullFieldList;
    }

    /// <summary>
    /// Lookups walk the list in order, so when two entries share a data field the first one wins.
    /// </summary>
    sealed class FilterCollection : List<FilterParams>
    {
        public FilterParams FindByDataField(string dataField)
        {
            foreach (var item in this)
            {
                if (item.dataField == dataField)
                { 
                    return item;
                }
            }
            return null;
        }

        public int IndexOfByDataField(string dataField)
        {
            var item = FindByDataField(dataField);
            // IndexOf uses List's default equality, and FilterParams does not override Equals, so
            // this finds the same instance FindByDataField returned; it gives -1 when no field
            // matches.
            return item != null ? IndexOf(item) : -1;
        }

        /// <summary>
        /// 判断是否存在某个列
        /// </summary>
        /// <param name="dataField"></param>
        /// <returns></returns>
        public bool IsDataFieldExist(string dataField)
        { 
            foreach (FilterParams item in this)
            {
                // Matches on the field name itself or on dataField appearing as a substring of
                // value, value1 or value2. For example, Price matches an entry whose value is
                // UnitPrice > 5.
                if (item.dataField == dataField || (item.value != null && item.value.IndexOf(dataField) > -1) || (item.value1 != null && item.value1.IndexOf(dataField) > -1) || (item.value2 != null && item.value2.IndexOf(dataField) > -1))
                { 
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Adds display state: isEnum makes Equals filters use displayValue instead of value, and
    /// displayText is returned unchanged for Expression filters.
    /// </summary>
    sealed class FilterParams : FilterItem
    {
        public bool isDate;
        public bool isEnum;
        public string displayValue;
        public string displayText;

        public string GetDisplayText(string fieldName)
        {
            return GetText(fieldName, false);
        }

        /// <summary>
        /// One renderer serves both outputs. isSql chooses SQL keywords or the localized words for
        /// like and and, and it turns on quote escaping.
        /// </summary>
        private string GetText(string fieldName, bool isSql)
        {
            switch (type)
            {
                case DataFilterType.Like:
                    // Example: for field Name and value O'Neil, SQL mode gives Name like
                    // 'O''Neil', while display mode leaves the quote unescaped.
                    return string.Format("{0} {2} '{1}'", fieldName, EscapeText(value, isSql), isSql ? "like" : "相似");
                case DataFilterType.Range:
                    {
                        // Each bound counts only when non-empty: value1 is the lower bound (>=),
                        // value2 the upper bound (<=) and value3 an excluded value (!=). With
                        // value1 10, value2 20 and isSql, the result is Amount>=10 and Amount<=20.
                        bool b1 = !string.IsNullOrEmpty(value1);
                        bool b2 = !string.IsNullOrEmpty(value2);
                        bool b3 = !string.IsNullOrEmpty(value3);
                        if (b1 && b2 && b3)
                        {
                            return string.Format("{0}>={1} {4} {0}<={2} {4} {0}!={3}", fieldName, FormatValue(value1, isSql), FormatValue(value2, isSql), FormatValue(value3, isSql), isSql ? "and" : "并且");
                        }
                        else if (b1 && b2)
                        {
                            return string.Format("{0}>={1} {3} {0}<={2}", fieldName, FormatValue(value1, isSql), FormatValue(value2, isSql), isSql ? "and" : "并且");
                        }
                        else if (b1 && b3)
                        {
                            return string.Format("{0}>={1} {3} {0}!={2}", fieldName, FormatValue(value1, isSql), FormatValue(value3, isSql), isSql ? "and" : "并且");
                        }
                        else if (b2 && b3)
                        { 
                            return string.Format(" {0}<={1} {3} {0}!={2}", fieldName, FormatValue(value2, isSql), FormatValue(value3, isSql), isSql ? "and" : "并且");
                        }
                        else if (b1)
                        {
                            return string.Format("{0} >= {1}", fieldName, FormatValue(value1, isSql));
                        }
                        else if (b2)
                        {
                            return string.Format("{0} <= {1}", fieldName, FormatValue(value2, isSql));
                        }
                        else
                        { 
                            // Reached when only value3 is set and also when none of the three is.
                            // In that case FormatValue gets the null or empty value and yields ''.
                            return string.Format("{0} != {1}", fieldName, FormatValue(value3, isSql));
                        }
                    }
                case DataFilterType.Equals:
                    // The value is always quoted here, even when it is numeric, unlike Range,
                    // which goes through FormatValue.
                    return string.Format("{0} = '{1}'", fieldName, EscapeText(isEnum ? displayValue : value, isSql));
                default:
                    // Expression output is the same in both modes, so displayText is also what
                    // GetSql returns; any other enum value throws.
                    if (type == DataFilterType.Expression)
                    {
                        return this.displayText;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("type");
                    }
            }
        }

        public string GetSql(string fieldName)
        {
            return GetText(fieldName, true);
        }
        /// <summary>
        /// 格式化数值，如果是decimal则不加处理，否则用'包围
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isSql"></param>
        /// <returns></returns>
        private static string FormatValue(string value, bool isSql)
        {
            decimal result;
            // decimal.TryParse follows the current culture, so 12.5 stays bare while text such as
            // abc becomes 'abc'. A null or empty value fails parsing and becomes ''.
            if (decimal.TryParse(value, out result))
            {
                return value;
            }
            else
            {
                return "'" + EscapeText(value, isSql) + "'";
            }
        }

        private static string EscapeText(string text, bool isSql)
        {
            // Doubling single quotes is the only escaping done, and only in SQL mode; null passes
            // through unchanged.
            return isSql && text != null ? text.Replace("'", "''") : text;
        }
    }
}
