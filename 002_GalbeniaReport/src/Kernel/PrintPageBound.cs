namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 打印范围
    /// </summary>
    public enum PrintPageBound
    {
        /// <summary>
        /// 全部页
        /// </summary>
        All = 0,
        /// <summary>
        /// 起止页
        /// </summary>
        Bound = 1,
        /// <summary>
        /// 指定页
        /// </summary>
        Pages = 2,
        /// <summary>
        /// 起止表
        /// </summary>
        TableBound = 3,
        /// <summary>
        /// 指定表
        /// </summary>
        Tables = 4
    }
}
