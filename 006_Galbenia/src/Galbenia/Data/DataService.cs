/*
 * Forwards database calls to a scripted ActiveX object created in the hosting browser page. Each
 * method invokes the script method of the same name with its arguments and converts the result.
 * Integers go through Convert.ToInt32, and other results are cast directly. CreateInstance hands
 * out a test IDataService when one has been set, so callers get a substitute without touching the
 * browser.
 */
namespace Galbenia.Data
{
    using System;
    using System.Windows.Browser;

    /// <summary>
    ///     数据库操作的服务提供者。
    /// </summary>
    internal class DataService : IDataService
    {
        /// <summary>
        /// Script handle for the ActiveX object; every call goes through it.
        /// </summary>
        private ScriptObject dataService;

        /// <summary>
        /// Shared by all callers of CreateInstance. Setting it back to null makes CreateInstance
        /// build real instances again.
        /// </summary>
        private static IDataService testDataService;

        public DataService()
        {
            // Without a browser window there is nothing to create the object in, so construction
            // fails with InvalidOperationException.
            if (HtmlPage.Window == null) { throw new InvalidOperationException(); }

            // Creates the script object through the page's ActiveXObject constructor; if the
            // browser cannot create it, the error comes from this call.
            this.dataService = (ScriptObject)HtmlPage.Window.CreateInstance("ActiveXObject", "GalbeniaDb.DataService");
        }

        /// <summary>
        ///     设置测试用 DataService。单元测试使用，禁止在主程序中使用。
        /// </summary>
        internal static void SetTestDataService(IDataService value)
        {
            testDataService = value;
        }

        /// <summary>
        ///     获取一个 IDataService 实例。
        /// </summary>
        internal static IDataService CreateInstance()
        {
            // When no test service is set, each call builds a new DataService and so a new script
            // object.
            return testDataService ?? new DataService();
        }

        /// <summary>
        ///     连接到指定的数据库。
        /// </summary>
        public void Open(string database)
        {
            this.dataService.Invoke("Open", database);
        }

        /// <summary>
        ///     断开数据库连接。
        /// </summary>
        public void Close()
        {
            this.dataService.Invoke("Close");
        }

        /// <summary>
        ///     执行 sql 语句，并返回受影响的行数。该语句不是查询语句。
        /// </summary>
        public int ExecuteNonQuerySQL(string sql)
        {
            return GetIntResult(this.dataService.Invoke("ExecuteNonQuerySQL", sql));
        }

        /// <summary>
        /// Convert.ToInt32 accepts whatever numeric type the script bridge returns: a double 3.0
        /// becomes 3, and a null result becomes 0.
        /// </summary>
        private static int GetIntResult(object result)
        {
            return Convert.ToInt32(result);
        }

        /// <summary>
        ///     开始事务。
        /// </summary>
        public void BeginTransaction()
        {
            this.dataService.Invoke("BeginTransaction");
        }

        /// <summary>
        ///     提交事务。
        /// </summary>
        public void CommitTransaction()
        {
            this.dataService.Invoke("CommitTransaction");
        }

        /// <summary>
        ///     回滚事务。
        /// </summary>
        public void RollbackTransaction()
        {
            this.dataService.Invoke("RollbackTransaction");
        }

        /// <summary>
        ///     执行 sql 语句，并返回受影响的行数。
        /// </summary>
        public int ExecuteSQL(string sql)
        {
            return GetIntResult(this.dataService.Invoke("ExecuteSQL", sql));
        }

        /// <summary>
        ///     获取字段数。
        /// </summary>
        public int GetFieldCount()
        {
            return GetIntResult(this.dataService.Invoke("GetFieldCount"));
        }

        /// <summary>
        ///     获取指定顺序字段的字段名称。
        /// </summary>
        public string GetFieldName(int fieldIndex)
        {
            // This cast and the casts in the readers below are direct, so a script result of any
            // other type throws InvalidCastException instead of being converted.
            return (string)this.dataService.Invoke("GetFieldName", fieldIndex);
        }

        /// <summary>
        ///     获取指定顺序字段的字段类型。
        /// </summary>
        public int GetFieldType(int fieldIndex)
        {
            return GetIntResult(this.dataService.Invoke("GetFieldType", fieldIndex));
        }

        /// <summary>
        ///     获取指定顺序字段的字段句柄。
        /// </summary>
        public int GetFieldHandle(int fieldIndex)
        {
            // The value readers below take a field handle as their argument, and this method
            // returns that handle for a given field index.
            return GetIntResult(this.dataService.Invoke("GetFieldHandle", fieldIndex));
        }

        /// <summary>
        ///     当前读取位置是否已到达记录集。
        /// </summary>
        public bool IsEof()
        {
            return (bool)this.dataService.Invoke("IsEof");
        }

        /// <summary>
        ///     向下读取一行。
        /// </summary>
        public void Next()
        {
            this.dataService.Invoke("Next");
        }

        /// <summary>
        ///     断开查询，释放相关资源。
        /// </summary>
        public void CloseQuery()
        {
            this.dataService.Invoke("CloseQuery");
        }

        /// <summary>
        ///     获取指定字段是否为空值。
        /// </summary>
        public bool GetIsNull(int fieldHandle)
        {
            return (bool)this.dataService.Invoke("GetIsNull", fieldHandle);
        }

        /// <summary>
        ///     读取指定字段的数据为 string 类型。
        /// </summary>
        public string GetString(int fieldHandle)
        {
            return (string)this.dataService.Invoke("GetString", fieldHandle);
        }

        /// <summary>
        ///     读取指定字段的数据为 int 类型。
        /// </summary>
        public int GetInteger(int fieldHandle)
        {
            return GetIntResult(this.dataService.Invoke("GetInteger", fieldHandle));
        }

        /// <summary>
        ///     读取指定字段的数据为 double 类型。
        /// </summary>
        public double GetDouble(int fieldHandle)
        {
            return (double)this.dataService.Invoke("GetDouble", fieldHandle);
        }

        /// <summary>
        ///     读取指定字段的数据为 DateTime 类型。
        /// </summary>
        public double GetDateTime(int fieldHandle)
        {
            // Returns the raw double from the script object; no conversion to DateTime is done
            // here.
            return (double)this.dataService.Invoke("GetDateTime", fieldHandle);
        }

        /// <summary>
        ///     读取指定字段的数据为 bool 类型。
        /// </summary>
        public bool GetBoolean(int fieldHandle)
        {
            return (bool)this.dataService.Invoke("GetBoolean", fieldHandle);
        }

        /// <summary>
        ///     处理所有排队中的事件，以便与后台交换进度数据。该方法向调用方线程公开。
        /// </summary>
        public void ProcessMessages()
        {
            this.dataService.Invoke("ProcessMessages");
        }
    }
}
