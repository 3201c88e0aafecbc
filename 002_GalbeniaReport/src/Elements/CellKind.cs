namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 单元格的类型
    /// </summary>
    public enum CellKind
    {
        /// <summary>
        /// 数据(文本)单元格
        /// </summary>
        Default = 0,
        /// <summary>
        /// 同 Default：表格控件以此名判断可编辑文本的单元格
        /// </summary>
        Data = Default,
        Image = 1,
        Barcode = 2,
        /// <summary>
        /// 金额栏表头
        /// </summary>
        FiscalHeader = 3,
        /// <summary>
        /// 金额栏
        /// </summary>
        FiscalBody = 4
    }
}
