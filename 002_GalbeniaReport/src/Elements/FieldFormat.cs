namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 字段显示格式
    /// </summary>
    /// <remarks>编辑界面的格式单选按数值取值，RetainDotPosition 为 5</remarks>
    public enum FieldFormat
    {
        /// <summary>
        /// 不转换
        /// </summary>
        NotChange = 0,
        /// <summary>
        /// 数字转大写
        /// </summary>
        NumToUpper = 1,
        /// <summary>
        /// 金额转大写
        /// </summary>
        MoneyToUpper = 2,
        /// <summary>
        /// 日期转中文
        /// </summary>
        DateToChn = 3,
        /// <summary>
        /// 会计格式
        /// </summary>
        AccountFormat = 4,
        /// <summary>
        /// 保留小数位
        /// </summary>
        RetainDotPosition = 5,
        /// <summary>
        /// 显示千分位
        /// </summary>
        DisplayThousandSeperator = 6
    }
}
