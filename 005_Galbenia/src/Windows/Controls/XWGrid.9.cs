using System.Collections.Generic;
using Galbenia.IxveRix.Script.Proxy;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 设置数字列的显示格式并重新载入它的单元格
        /// </summary>
        internal void ConfigNumbeColumnFormat(Column column, XWNumberFormat format, int digits)
        {
            ConfigNumbeColumnFormat(column, format, digits, true);
        }

        /// <summary>
        /// 新列取代旧列后，在用户保存的列顺序中也取代旧列，并移到旧列的位置
        /// </summary>
        internal void ResetDesignColumnsDisplayOrder(Column oldColumn, Column newColumn)
        {
            IList<string> columnsDisplayOrder = ColumnsDisplayOrder;
            int index = columnsDisplayOrder.IndexOf(oldColumn.ColumnName);
            if (index < 0) return;
            columnsDisplayOrder[index] = newColumn.ColumnName;
            ConfigData[cColumnsDisplayOrderKey] = columnsDisplayOrder;
            newColumn.DisplayIndex = index;
        }
    }
}
