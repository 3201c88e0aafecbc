/*
 * Builds the sorted detail rows for one template page and, when the page groups, splits them into
 * groups. A constructor picks the rows: either a view filtered to one master key or the whole
 * detail table. Init then sets the sort, and only when grouping is on, CreateGroups walks the
 * sorted rows once. For each group it records the first and last index in GroupingIndexs and adds
 * one row to TotalTable, so entry i of each describes the same group.
 */
using System;
using System.Collections.Generic;
using Galbenia.Data;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 一个模板页要打印的明细数据：关联报表中只含当前主表行的明细行，
    /// 按分组字段和排序字段排好序；分组时记下每组的行范围和每组的合计行。
    /// </summary>
    internal class PageDetailData
    {
        private DataView dataView;
        /// <summary>
        /// Stays empty, with no columns, when the page does not group.
        /// </summary>
        private DataTable totalTable = new DataTable();
        private GroupingIndexCollection groupingIndexs = new GroupingIndexCollection();

        /// <summary>
        /// 关联报表：明细表中明细关键字段等于主表第 masterIndex 行主关键字段的行
        /// </summary>
        internal PageDetailData(Page templatePage, Dataset dataSet, int masterIndex)
        {
            dataView = new DataView(dataSet.DetailTable);
            // The key value goes in as parameter @0 rather than being written into the filter
            // text.
            dataView.RowFilter = dataSet.DetailKeyField + " = @0";
            dataView.RowFilterParameters = new object[] { dataSet.MasterTable.Rows[masterIndex][dataSet.MasterKeyField] };
            Init(templatePage);
        }

        /// <summary>
        /// 明细表的全部行
        /// </summary>
        internal PageDetailData(Page templatePage, DataTable detailTable)
        {
            dataView = new DataView(detailTable);
            Init(templatePage);
        }

        /// <summary>
        /// 要打印的明细行
        /// </summary>
        internal DataView DataView
        {
            get { return dataView; }
        }

        /// <summary>
        /// 每组一行的合计：数字列为组内之和，其它列取组内第一行的值
        /// </summary>
        internal DataTable TotalTable
        {
            get { return totalTable; }
        }

        /// <summary>
        /// 每组在明细行中的范围
        /// </summary>
        internal GroupingIndexCollection GroupingIndexs
        {
            get { return groupingIndexs; }
        }

        private void Init(Page templatePage)
        {
            bool isGrouping = templatePage.GetIsAllowGrouping();
            List<string> sorts = new List<string>();
            // 先按分组字段排序，同组的行相邻
            if (isGrouping)
            {
                sorts.Add(GetSort(templatePage.GroupingField.FieldName, templatePage.GroupingField.OrderType));
            }
            // Order fields come after the grouping field, so they only order rows within a group;
            // fields whose OrderType is None are left out.
            if (templatePage.GetIsAllowDetailOrder())
            {
                foreach (OrderField field in templatePage.OrderFields)
                {
                    if (field.OrderType != OrderType.None)
                        sorts.Add(GetSort(field.FieldName, field.OrderType));
                }
            }
            // Example: grouping on Dept descending plus an order field Name ascending gives "Dept
            // DESC,Name ASC"; with no fields the sort is empty.
            dataView.Sort = string.Join(",", sorts.ToArray());

            if (isGrouping)
            {
                // Groups are found by comparing neighbouring rows, so this has to run after the
                // sort is set.
                CreateGroups(templatePage.GroupingField.FieldName);
            }
        }

        private static string GetSort(string fieldName, OrderType orderType)
        {
            return fieldName + (orderType == OrderType.Desc ? " DESC" : " ASC");
        }

        private void CreateGroups(string groupFieldName)
        {
            DataTable table = dataView.Table;
            foreach (DataColumn column in table.Columns)
            {
                // Each column's name and type are copied in order, so column c of TotalTable
                // matches column c of the detail rows.
                totalTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
            }

            DataRowCollection rows = dataView.Rows;
            // Example: group values A, A, B give the ranges 0–1 and 2–2 and two total rows; an
            // empty view gives none. The last-row test comes first, so i + 1 is only read when it
            // exists.
            int fromIndex = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                // 下一行的分组值不同(或已是最后一行)时，本组结束
                if (i == rows.Count - 1 || !object.Equals(rows[i][groupFieldName], rows[i + 1][groupFieldName]))
                {
                    groupingIndexs.Append(fromIndex, i);
                    totalTable.Rows.Add(CreateTotalRow(rows, fromIndex, i));
                    fromIndex = i + 1;
                }
            }
        }

        private DataRow CreateTotalRow(DataRowCollection rows, int fromIndex, int toIndex)
        {
            DataRow totalRow = totalTable.NewRow();
            for (int c = 0; c < totalTable.Columns.Count; c++)
            {
                if (IsDigitColumn(totalTable.Columns[c]))
                {
                    // Null values are skipped, so 2, null, 3 sums to 5, and a group that is all
                    // null sums to 0.
                    decimal sum = 0;
                    for (int i = fromIndex; i <= toIndex; i++)
                    {
                        if (rows[i][c] != DBNull.Value)
                            sum += Convert.ToDecimal(rows[i][c]);
                    }
                    totalRow[c] = sum;
                }
                else
                {
                    // Other columns take the value from the group's first row, and a database null
                    // becomes null.
                    totalRow[c] = rows[fromIndex][c] == DBNull.Value ? null : rows[fromIndex][c];
                }
            }
            return totalRow;
        }

        private static bool IsDigitColumn(DataColumn column)
        {
            // Only these six types are summed; byte and the unsigned types count as non-numeric.
            return column.DataType == typeof(short) || column.DataType == typeof(int) || column.DataType == typeof(long)
                || column.DataType == typeof(decimal) || column.DataType == typeof(float) || column.DataType == typeof(double);
        }
    }
}
