/*
 * Wraps an IDataService connection to one named database, which CheckOpen opens lazily; every
 * public data method calls CheckOpen before it touches the service. Select drives the reading: it
 * runs the SQL, caches each column's name, type code and handle, then walks the cursor row by row,
 * turning each row into a HashObject through GetFieldValue. The other query, insert, update and
 * delete helpers build SQL through SqlHelper and funnel into Select or ExecuteNonQuerySQL.
 */
using System;
using Galbenia.Common;
using Galbenia.Collections;
using System.Collections.Generic;

namespace Galbenia.Data
{
    public sealed class ClientDb : IDisposable
    {
        /// <summary>
        /// Only stores the name; no connection is made until the first data call. An empty name is
        /// rejected the same way as null.
        /// </summary>
        public ClientDb(string database)
        {
            if (string.IsNullOrEmpty(database))
            {
                throw new ArgumentNullException("database");
            }
            this.database = database;
        }

        /// <summary>
        /// Creates the service at most once and opens it once; if Open throws, isOpen stays false,
        /// so the next call retries Open on the same service instance.
        /// </summary>
        private void CheckOpen()
        {
            if (isOpen)
            {
                return;
            }

            if (service == null)
            {
                service = DataService.CreateInstance();
            }

            service.Open(database);
            isOpen = true;
        }

        /// <summary>
        /// Like the other transaction calls, this opens the connection first if needed, so a
        /// transaction can be the very first operation.
        /// </summary>
        public void BeginTransaction()
        {
            CheckOpen();
            service.BeginTransaction();
        }

        public void CommitTransaction()
        {
            CheckOpen();
            service.CommitTransaction();
        }

        public void RollbackTransaction()
        {
            CheckOpen();
            service.RollbackTransaction();
        }

        public int ExecuteNonQuerySQL(string sql)
        {
            CheckOpen();
            return service.ExecuteNonQuerySQL(sql);
        }
                
        private bool isOpen;
        private string database;
        private IDataService service;
        
        /// <summary>
        /// Epoch for the day counts read from DateTime columns; ConvertToDateTime adds whole days
        /// and fractions of a day to it.
        /// </summary>
        private static readonly DateTime DelphiMinDate = new DateTime(1899, 12, 30);
        private bool fieldNameToLower = true;

        public bool FieldNameToLower
        {
            get { return fieldNameToLower; }
            set { fieldNameToLower = value; }
        }

        public IHashObjectList Select(string sql)
        {
            CheckOpen();
            int recordCount = service.ExecuteSQL(sql);

            if (recordCount == 0)
            {
                return new HashObjectList();
            }

            var objectList = new HashObjectList(recordCount);
            int fieldCount = service.GetFieldCount();
            string[] names = new string[fieldCount];
            InternalFieldType[] types = new InternalFieldType[fieldCount];
            int[] handles = new int[fieldCount];
            // Column metadata is read once up front, so the row loop below only fetches values by
            // handle.
            for (int i = 0; i < fieldCount; i++)
            {
                string fieldName = service.GetFieldName(i);

                if (FieldNameToLower)
                {
                    fieldName = fieldName.ToLower();
                }

                names[i] = fieldName;
                // The service's integer type code maps by position onto InternalFieldType, so code
                // 2 is read as Double.
                types[i] = (InternalFieldType)service.GetFieldType(i);
                handles[i] = service.GetFieldHandle(i);
            }

            // Reads rows until the cursor reports end of file, advancing with Next after each row
            // is stored, then closes the query.
            while (!service.IsEof())
            {
                var hashObject = new HashObject();
                for (int i = 0; i < fieldCount; i++)
                {
                    string name = names[i];
                    InternalFieldType type = types[i];
                    object value = GetFieldValue(type, handles[i]);
                    hashObject[name] = value;
                }

                objectList.Add(hashObject);
                service.Next();
            }

            service.CloseQuery();
            return objectList;
        }

        private object GetFieldValue(InternalFieldType fieldType, int fieldHandle)
        {
            object value;
            // The null check comes first, so a null column yields null whatever its type.
            if (service.GetIsNull(fieldHandle))
            {
                value = null;
            }
            else switch (fieldType)
            {
                case InternalFieldType.String:
                    value = service.GetString(fieldHandle);
                    break;
                case InternalFieldType.Integer:
                    value = service.GetInteger(fieldHandle);
                    break;
                case InternalFieldType.Double:
                    // Doubles are handed back as decimal; Convert.ToDecimal throws
                    // OverflowException for values outside decimal's range, NaN or infinity.
                    value = Convert.ToDecimal(service.GetDouble(fieldHandle));
                    break;
                case InternalFieldType.DateTime:
                    value = ConvertToDateTime(service.GetDateTime(fieldHandle));
                    break;
                case InternalFieldType.Boolean:
                    value = service.GetBoolean(fieldHandle);
                    break;
                default: throw new InvalidOperationException();
            }

            return value;
        }

        /// <summary>
        /// Member order matters: each member's position must match the type code the service
        /// returns.
        /// </summary>
        private enum InternalFieldType
        {
            String,
            Integer,
            Double,
            DateTime,
            Boolean
        }

        /// <summary>
        /// Fractions of a day become time of day: 2.25 gives the epoch plus two days and six hours,
        /// and negative values fall before the epoch.
        /// </summary>
        private static DateTime ConvertToDateTime(double value)
        {
            return DelphiMinDate.Add(TimeSpan.FromDays(value));
        }

        public IHashObjectList Select(string sql, IHashObject queryParams)
        {
            return Select(SqlHelper.ReplaceSql(sql, queryParams));
        }

        public IHashObject SelectFirstRow(string sql)
        {
            return SelectFirstRow(sql, null);
        }

        public IHashObject SelectFirstRow(string sql, IHashObject queryParams)
        {
            // The full result is read even though only the first row is returned; an empty result
            // gives null.
            IHashObjectList list = Select(sql, queryParams);
            return list.Count > 0 ? list[0] : null;
        }

        public IHashObject SelectSingleRow(string sql)
        {
            return SelectSingleRow(sql, null);
        }

        public IHashObject SelectSingleRow(string sql, IHashObject queryParams)
        {
            IHashObjectList list = Select(sql, queryParams);
            int count = list.Count;
            // Zero rows and two or more rows both throw InvalidOperationException with the SQL and
            // the actual count in the message.
            if (count != 1)
            {
                throw new InvalidOperationException(string.Format("执行SQL“{0}”时期待返回一行，现在返回了 {1} 行", sql, count));
            }

            return list[0];
        }

        public int Insert(string tableName, string[] fieldNames, IHashObject data)
        {
            string sql = SqlHelper.BuildInsertSql(tableName, fieldNames, data);
            return ExecuteNonQuerySQL(sql);
        }

        public int Insert(string tableName, IHashObject data)
        {
            var fieldNames = new string[data.Count];
            data.Keys.CopyTo(fieldNames, 0);
            return Insert(tableName, fieldNames, data);
        }

        public int Update(string tableName, string[] fieldNames, IHashObject data)
        {
            string sql = SqlHelper.BuildUpdateSql(tableName, fieldNames, data);
            return ExecuteNonQuerySQL(sql);
        }

        public int Update(string tableName, string keyField, IHashObject data)
        {
            // The key field is placed first, followed by the other keys of data in enumeration
            // order.
            var fieldNames = new string[data.Count];
            fieldNames[0] = keyField;
            int i = 1;
            foreach (string fieldName in data.Keys)
            {
                if (fieldName != keyField)
                {
                    fieldNames[i] = fieldName;
                    i++;
                }
            }

            return Update(tableName, fieldNames, data);
        }

        public int Delete(string tableName, string keyField, object keyValue)
        {
            string sql = SqlHelper.BuildDeleteSql(tableName, keyField, keyValue);
            return ExecuteNonQuerySQL(sql);
        }

        public int BatchImport(string tableName, System.IO.Stream data)
        {
            return BatchImport(tableName, data, null);
        }

        public int BatchImport(string tableName, System.IO.Stream data, IProgressor progressor)
        {
            var importer = new BatchImporter(this, progressor);
            return importer.Import(tableName, data);
        }

        public void Dispose()
        {
            // Closing is skipped when no call ever created the service, and any exception from
            // Close is swallowed so Dispose does not throw.
            if (service != null)
            {
                try
                {
                    service.Close();
                }
                catch (Exception)
                {
                }
            }

            GC.SuppressFinalize(this);
        }

        internal void ProcessMessages()
        {
            // Unlike the public methods this does not call CheckOpen, so the service must already
            // have been created by an earlier call.
            service.ProcessMessages();
        }
    }
}
