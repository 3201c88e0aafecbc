namespace Galbenia.Data.SqlStatementEvaluator
{
    /// <summary>
    ///     当前属性的类型。
    /// </summary>
    internal enum CurrentPropertyEnum
    {
        /// <summary>
        ///     字段名称。
        /// </summary>
        FieldName,

        /// <summary>
        ///     比较。
        /// </summary>
        Comparison,

        /// <summary>
        ///     参数位置。
        /// </summary>
        ParameterIndex,

        /// <summary>
        ///     三种状态：-1 指定 Asc，1 指定 Desc，0 需要由系统自动判断。
        /// </summary>
        SortDirection
    }

    /// <summary>
    ///     枚举操作字段之间的关系。
    /// </summary>
    internal enum SqlStatementPartEnum
    {
        /// <summary>
        /// Names the statement clause being worked on. Members take the values 0, 1 and 2 in the
        /// order declared, so inserting or reordering one renumbers the rest for any code that
        /// stores or compares them as integers.
        /// </summary>
        OrderBy, Select, Where
    }

    /// <summary>
    ///     字符串片段类型。
    /// </summary>
    internal enum StringPartType
    {
        /// <summary>
        ///     And，' AND '
        /// </summary>
        And,

        /// <summary>
        ///     升序，' ASC'
        /// </summary>
        Asc,

        /// <summary>
        ///     降序，' DESC'
        /// </summary>
        Desc,

        /// <summary>
        ///     等于，' = '
        /// </summary>
        Equal,

        /// <summary>
        ///     大于，' > '
        /// </summary>
        Grater,

        /// <summary>
        ///     大于等于，' &gt;= '
        /// </summary>
        GraterOrEqual,

        /// <summary>
        ///     左括号(。
        /// </summary>
        LeftBracket,

        /// <summary>
        ///     小于，' &lt; '
        /// </summary>
        Less,

        /// <summary>
        ///     小于等于，' &lt;= '
        /// </summary>
        LessOrEqual,

        /// <summary>
        ///     集合 like。
        /// </summary>
        Like,

        /// <summary>
        ///     非，' NOT'
        /// </summary>
        Not,

        /// <summary>
        ///     或，' OR ';
        /// </summary>
        Or,

        /// <summary>
        ///     右括号 )
        /// </summary>
        RightBracket
    }
}
