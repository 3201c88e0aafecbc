namespace Galbenia.Report.Common.Expression
{
    /// <summary>
    /// 数据列的类型，记在列的 Tag 中
    /// </summary>
    public enum EColumnType
    {
        /// <summary>
        /// 普通数据列
        /// </summary>
        Normal,
        /// <summary>
        /// 表达式生成的列
        /// </summary>
        Expresion
    }
}
