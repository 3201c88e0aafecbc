namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 报表区域类型
    /// </summary>
    /// <remarks>
    /// 区域集合以数值为下标(BandCollection)。报表编辑器按数值顺序自上而下遍历区域：
    /// 编辑区的五个区域依次为 0 到 4，0 到 6 为全部区域，AutoDetect 在其后
    /// </remarks>
    public enum BandKind
    {
        /// <summary>
        /// 页眉
        /// </summary>
        PageHeader = 0,
        /// <summary>
        /// 报表头
        /// </summary>
        ReportHeader = 1,
        /// <summary>
        /// 页明细
        /// </summary>
        PageDetail = 2,
        /// <summary>
        /// 报表尾
        /// </summary>
        ReportFooter = 3,
        /// <summary>
        /// 页脚
        /// </summary>
        PageFooter = 4,
        /// <summary>
        /// 表格之上的页明细部分(表头行及表格上方的元素)
        /// </summary>
        PageBodyHeader = 5,
        /// <summary>
        /// 表格之下的页明细部分(表尾行及表格下方的元素)
        /// </summary>
        PageBodyFooter = 6,
        /// <summary>
        /// 未指定，按位置确定
        /// </summary>
        AutoDetect = 7
    }
}
