namespace Galbenia.Data
{
    /// <summary>
    ///     数据源。
    /// </summary>
    public interface IDataSource
    {
        /// <summary>
        ///     名称。
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     包含的所有行。
        /// </summary>
        DataRowCollection Rows { get; }
    }
}
