namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 文本或单元格所绑定字段的类型；数值与报表宿主传来的字段类型（004 的 ReportFieldKind）相同
    /// </summary>
    public enum FieldKind
    {
        /// <summary>
        /// 静态文本
        /// </summary>
        None = 0,
        /// <summary>
        /// 主表(表头表尾)字段
        /// </summary>
        Master = 2,
        /// <summary>
        /// 明细表字段
        /// </summary>
        Detail = 3,
        /// <summary>
        /// 系统变量
        /// </summary>
        System = 1,
        /// <summary>
        /// 总计
        /// </summary>
        Total = 7,
        /// <summary>
        /// 本页小计
        /// </summary>
        CurPageSum = 4,
        /// <summary>
        /// 至本页累计
        /// </summary>
        ToCurPageSum = 5,
        /// <summary>
        /// 分组小计
        /// </summary>
        GroupSum = 6
    }
}
