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
        Barcode = 1,
        /// <summary>
        /// 金额栏表头
        /// </summary>
        FiscalHeader = 2,
        /// <summary>
        /// 金额栏
        /// </summary>
        FiscalBody = 3,
        /// <summary>
        /// 图片：报表动作的图片列以 4 设置（SetTemplateTableCellKind）
        /// </summary>
        Image = 4
    }
}
