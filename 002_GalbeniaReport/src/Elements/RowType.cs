namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 表格行的类型：表头行、明细行、表尾行、Dash行
    /// </summary>
    /// <remarks>
    /// BodyHeader、BodyDetail、BodyFooter 的数值 0、1、2 是 TableProducer 的行生产者下标，
    /// 也是 Engine.AddTemplateDataRow 中每组三个列表的位置，不可更改
    /// </remarks>
    public enum RowType
    {
        BodyHeader = 0,
        BodyDetail = 1,
        BodyFooter = 2,
        DashRow = 3,
        /// <summary>
        /// 新建行的默认类型，即明细行
        /// </summary>
        Detail = BodyDetail
    }
}
