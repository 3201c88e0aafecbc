namespace Galbenia.Data
{
    /// <summary>
    /// Database access contract. DataService implements it over ActiveX, and tests swap in their
    /// own implementation through DataService.SetTestDataService. To read a query, run ExecuteSQL,
    /// get handles with GetFieldHandle, and read fields by handle, not by index. Loop with IsEof
    /// and Next, then call CloseQuery.
    /// </summary>
    internal interface IDataService
    {
        /// <summary>
        ///     连接到指定的数据库。
        /// </summary>
        void Open(string database);

        /// <summary>
        ///     断开数据库连接。
        /// </summary>
        void Close();

        /// <summary>
        ///     执行 sql 语句，并返回受影响的行数。该语句不是查询语句。
        /// </summary>
        int ExecuteNonQuerySQL(string sql);

        /// <summary>
        ///     开始事务。
        /// </summary>
        void BeginTransaction();

        /// <summary>
        ///     提交事务。
        /// </summary>
        void CommitTransaction();

        /// <summary>
        ///     回滚事务。
        /// </summary>
        void RollbackTransaction();

        /// <summary>
        ///     执行 sql 语句，并返回受影响的行数。
        /// </summary>
        int ExecuteSQL(string sql);

        /// <summary>
        ///     获取字段数。
        /// </summary>
        int GetFieldCount();

        /// <summary>
        ///     获取指定顺序字段的字段名称。
        /// </summary>
        string GetFieldName(int fieldIndex);

        /// <summary>
        ///     获取指定顺序字段的字段类型。
        /// </summary>
        int GetFieldType(int fieldIndex);

        /// <summary>
        ///     获取指定顺序字段的字段句柄。
        /// </summary>
        int GetFieldHandle(int fieldIndex);

        /// <summary>
        ///     当前读取位置是否已到达记录集。
        /// </summary>
        bool IsEof();

        /// <summary>
        ///     向下读取一行。
        /// </summary>
        void Next();

        /// <summary>
        ///     断开查询，释放相关资源。
        /// </summary>
        void CloseQuery();

        /// <summary>
        ///     获取指定字段是否为空值。
        /// </summary>
        bool GetIsNull(int fieldHandle);

        /// <summary>
        ///     读取指定字段的数据为 string 类型。
        /// </summary>
        string GetString(int fieldHandle);

        /// <summary>
        ///     读取指定字段的数据为 int 类型。
        /// </summary>
        int GetInteger(int fieldHandle);

        /// <summary>
        ///     读取指定字段的数据为 double 类型。
        /// </summary>
        double GetDouble(int fieldHandle);

        /// <summary>
        ///     读取指定字段的数据为 DateTime 类型。
        /// </summary>
        double GetDateTime(int fieldHandle);

        /// <summary>
        ///     读取指定字段的数据为 bool 类型。
        /// </summary>
        bool GetBoolean(int fieldHandle);

        /// <summary>
        ///     处理所有排队中的事件，以便与后台交换进度数据。该方法向调用方线程公开。
        /// </summary>
        void ProcessMessages();
    }
}
