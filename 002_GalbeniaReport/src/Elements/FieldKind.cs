namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 文本或单元格所绑定字段的类型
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
        Master = 1,
        /// <summary>
        /// 明细表字段
        /// </summary>
        Detail = 2,
        /// <summary>
        /// 系统变量
        /// </summary>
        System = 3,
        /// <summary>
        /// 总计
        /// </summary>
        Total = 4,
        /// <summary>
        /// 本页小计
        /// </summary>
        CurPageSum = 5,
        /// <summary>
        /// 至本页累计
        /// </summary>
        ToCurPageSum = 6,
        /// <summary>
        /// 分组小计
        /// </summary>
        GroupSum = 7
    }
}
