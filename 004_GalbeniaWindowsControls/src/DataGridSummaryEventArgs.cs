using System;
using System.Collections;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示 DataGrid 数据统计事件的参数
    /// </summary>
    public class DataGridSummaryEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化 DataGridSummaryEventArgs 类的新实例
        /// </summary>
        public DataGridSummaryEventArgs(IList<string> dataFields, IDictionary<string, decimal> summaryValues, IList data)
        {
            // The three values are stored as passed, with no null check or copy, so a handler sees
            // the caller's own collections.
            DataFields = dataFields;
            SummaryValues = summaryValues;
            Data = data;
        }

        /// <summary>
        /// 获取统计的列的数据字段
        /// </summary>
        public IList<string> DataFields { get; private set; }

        /// <summary>
        /// 获取统计的数据
        /// </summary>
        public IDictionary<string, decimal> SummaryValues { get; private set; }

        /// <summary>
        /// 获取数据统计的数据源
        /// </summary>
        public IList Data { get; private set; }
    }
}
