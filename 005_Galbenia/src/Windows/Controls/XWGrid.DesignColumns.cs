/*
 * Grid helpers for design-time column changes: a number-format overload, keeping the saved display
 * order when one column replaces another, and a short-lived statistics snapshot for the formulas
 * of expression columns.
 */
using System.Collections.Generic;
using Galbenia.IxveRix.Script.Proxy;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 设置数字列的显示格式并重新载入它的单元格
        /// </summary>
        internal void ConfigNumbeColumnFormat(Column column, XWNumberFormat format, int digits)
        {
            // Forwards to the four-argument overload with true as the last argument.
            ConfigNumbeColumnFormat(column, format, digits, true);
        }

        /// <summary>
        /// 新列取代旧列后，在用户保存的列顺序中也取代旧列，并移到旧列的位置
        /// </summary>
        internal void ResetDesignColumnsDisplayOrder(Column oldColumn, Column newColumn)
        {
            IList<string> columnsDisplayOrder = ColumnsDisplayOrder;
            int index = columnsDisplayOrder.IndexOf(oldColumn.ColumnName);
            // A column absent from the saved order leaves both the order and DisplayIndex
            // untouched.
            if (index < 0) return;
            columnsDisplayOrder[index] = newColumn.ColumnName;
            // The order is written back to ConfigData so the replacement is kept in the stored
            // configuration.
            ConfigData[cColumnsDisplayOrderKey] = columnsDisplayOrder;
            newColumn.DisplayIndex = index;
        }

        private XWBusinessStatData businessStatData;

        /// <summary>
        /// 运算列公式中业务函数（Sum、Count...）用的数据统计：一轮求值（同一次处理中的各单元格）共用一份，
        /// 统计时不提交正在编辑的单元格；之后的求值重新统计
        /// </summary>
        internal XWBusinessStatData BusinessStatData
        {
            get
            {
                if (businessStatData == null)
                {
                    businessStatData = new XWBusinessStatData(SaveData(false), new List<string>(ColumnExpressions.Keys));
                    // The queued reset runs after the current dispatcher work, so every read in
                    // this round gets the same snapshot and a later round builds a new one.
                    Dispatcher.BeginInvoke(() => businessStatData = null);
                }
                return businessStatData;
            }
        }
    }
}
