namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 报表类型
    /// </summary>
    /// <remarks>样式选择(StyleSelector)按数值列出类型：0标签,2凭证,3标准,4套打,5横向分页套打</remarks>
    public enum ReportKind
    {
        /// <summary>
        /// 标签报表
        /// </summary>
        LabelReport = 0,
        /// <summary>
        /// 明细分栏报表
        /// </summary>
        DetailSpliteColumnReport = 1,
        /// <summary>
        /// 凭证报表
        /// </summary>
        AcountReport = 2,
        /// <summary>
        /// 标准报表
        /// </summary>
        StandardReport = 3,
        /// <summary>
        /// 套打报表
        /// </summary>
        OverprintReport = 4,
        /// <summary>
        /// 横向分页套打报表
        /// </summary>
        DistributingReport = 5,
        /// <summary>
        /// 分页报表
        /// </summary>
        SeparateForPageReport = 6,
        /// <summary>
        /// 列表报表
        /// </summary>
        ListReport = 7
    }
}
