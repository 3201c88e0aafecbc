namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 日期类型
    /// </summary>
    internal enum DateType
    {
        /// <summary>
        /// 日
        /// </summary>
        Day,
        /// <summary>
        /// 周
        /// </summary>
        Week,
        /// <summary>
        /// 月
        /// </summary>
        Month,
        /// <summary>
        /// 季
        /// </summary>
        Quarter,
        /// <summary>
        /// 年
        /// </summary>
        Year
    }
}
