// Small working replacement for the client database OCX "GalbeniaDb.DataService" (not available
// here), on SQLite through Mono.Data.Sqlite. Same method names and result shapes as the OCX:
// field type codes 0 String, 1 Integer, 2 Double, 3 DateTime (days from 1899-12-30), 4 Boolean;
// field handles are the field positions. A relative database name is a file in the folder named
// by the GALBENIA_DATA_DIR environment variable (the current folder when it is not set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

namespace GalbeniaDb
{
    [ProgId("GalbeniaDb.DataService")]
    public class DataService
    {
        private static readonly DateTime DayZero = new DateTime(1899, 12, 30);

        private SqliteConnection connection;
        private SqliteTransaction transaction;
        private string[] fieldNames;
        private int[] fieldTypes;
        private List<object[]> rows;
        private int position;

        public void Open(string database)
        {
            string folder = Environment.GetEnvironmentVariable("GALBENIA_DATA_DIR");
            string path = Path.IsPathRooted(database) || string.IsNullOrEmpty(folder) ? database : Path.Combine(folder, database);
            this.connection = new SqliteConnection("Data Source=" + path);
            this.connection.Open();
        }

        public void Close()
        {
            this.CloseQuery();
            if (this.connection != null)
            {
                this.connection.Dispose();
                this.connection = null;
            }
        }

        public int ExecuteNonQuerySQL(string sql)
        {
            using (SqliteCommand command = this.CreateCommand(sql))
            {
                return command.ExecuteNonQuery();
            }
        }

        public void BeginTransaction()
        {
            this.transaction = this.connection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            this.transaction.Commit();
            this.transaction = null;
        }

        public void RollbackTransaction()
        {
            this.transaction.Rollback();
            this.transaction = null;
        }

        /// <summary>
        /// Runs a statement; a query's rows are read at once and their count is returned,
        /// otherwise the count of rows it changed.
        /// </summary>
        public int ExecuteSQL(string sql)
        {
            this.CloseQuery();
            using (SqliteCommand command = this.CreateCommand(sql))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                if (reader.FieldCount == 0)
                {
                    return reader.RecordsAffected;
                }

                int count = reader.FieldCount;
                this.fieldNames = new string[count];
                string[] declaredTypes = new string[count];
                for (int i = 0; i < count; i++)
                {
                    this.fieldNames[i] = reader.GetName(i);
                    declaredTypes[i] = reader.GetDataTypeName(i);
                }

                this.rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] values = new object[count];
                    reader.GetValues(values);
                    this.rows.Add(values);
                }

                this.fieldTypes = new int[count];
                for (int i = 0; i < count; i++)
                {
                    this.fieldTypes[i] = this.GetTypeCode(declaredTypes[i], i);
                }

                this.position = 0;
                return this.rows.Count;
            }
        }

        public int GetFieldCount()
        {
            return this.fieldNames.Length;
        }

        public string GetFieldName(int fieldIndex)
        {
            return this.fieldNames[fieldIndex];
        }

        public int GetFieldType(int fieldIndex)
        {
            return this.fieldTypes[fieldIndex];
        }

        public int GetFieldHandle(int fieldIndex)
        {
            return fieldIndex;
        }

        public bool IsEof()
        {
            return this.rows == null || this.position >= this.rows.Count;
        }

        public void Next()
        {
            this.position++;
        }

        public void CloseQuery()
        {
            this.rows = null;
            this.fieldNames = null;
            this.fieldTypes = null;
        }

        public bool GetIsNull(int fieldHandle)
        {
            object value = this.rows[this.position][fieldHandle];
            return value == null || value == DBNull.Value;
        }

        public string GetString(int fieldHandle)
        {
            object value = this.rows[this.position][fieldHandle];
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int GetInteger(int fieldHandle)
        {
            return Convert.ToInt32(this.rows[this.position][fieldHandle], CultureInfo.InvariantCulture);
        }

        public double GetDouble(int fieldHandle)
        {
            return Convert.ToDouble(this.rows[this.position][fieldHandle], CultureInfo.InvariantCulture);
        }

        public double GetDateTime(int fieldHandle)
        {
            object value = this.rows[this.position][fieldHandle];
            if (value is string)
            {
                value = DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            }
            if (value is DateTime)
            {
                return ((DateTime)value - DayZero).TotalDays;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int fieldHandle)
        {
            return Convert.ToBoolean(this.rows[this.position][fieldHandle], CultureInfo.InvariantCulture);
        }

        public void ProcessMessages()
        {
        }

        private SqliteCommand CreateCommand(string sql)
        {
            SqliteCommand command = this.connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = this.transaction;
            return command;
        }

        /// <summary>
        /// From the column's declared type; for a column without one (an expression), from its
        /// first value that is not null.
        /// </summary>
        private int GetTypeCode(string declaredType, int fieldIndex)
        {
            string name = (declaredType ?? string.Empty).ToUpperInvariant();
            if (name.Contains("DATE") || name.Contains("TIME")) { return 3; }
            if (name.Contains("BOOL") || name == "BIT") { return 4; }
            if (name.Contains("INT")) { return 1; }
            if (name.Contains("REAL") || name.Contains("FLOA") || name.Contains("DOUB") || name.Contains("NUM") || name.Contains("DEC") || name.Contains("MONEY")) { return 2; }
            if (name.Length > 0) { return 0; }

            foreach (object[] row in this.rows)
            {
                object value = row[fieldIndex];
                if (value is long || value is int) { return 1; }
                if (value is double || value is decimal || value is float) { return 2; }
                if (value is DateTime) { return 3; }
                if (value is bool) { return 4; }
                if (value != null && value != DBNull.Value) { return 0; }
            }
            return 0;
        }
    }
}
