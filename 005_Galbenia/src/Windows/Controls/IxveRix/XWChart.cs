namespace Galbenia.Windows.Controls.IxveRix
{
    /// <summary>
    /// 分布图表。
    /// </summary>
    public static class XWChart
    {
        /// <summary>
        /// 分布图表的类型，作为页面参数 chartType 交给图表页面；0 是分布报表的图表。
        /// </summary>
        public enum XWChartType
        {
            /// <summary>
            /// 横轴为日期（日期分布报表）
            /// </summary>
            ZH_ChartXTime = 1
        }
    }
}
