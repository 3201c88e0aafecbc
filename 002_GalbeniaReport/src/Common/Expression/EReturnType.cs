namespace Galbenia.Report.Common.Expression
{
    /// <summary>
    /// 表达式返回值类型
    /// </summary>
    public enum EReturnType
    {
        /// <summary>
        /// 数字，结果列为 double
        /// </summary>
        Numberic,
        /// <summary>
        /// 字符串，结果列为 string
        /// </summary>
        String
    }
}
