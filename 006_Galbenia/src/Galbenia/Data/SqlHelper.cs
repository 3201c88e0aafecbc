/*
 * Builds insert, update and delete statements, and substitutes named parameters, by writing values
 * straight into the SQL text. FormatValue is the single conversion point: every value, key and
 * parameter passes through it, so its rules decide how each type appears in a statement.
 */
namespace Galbenia.Data
{
    using System;
    using System.Text;
    using Galbenia.Collections;
    using Galbenia.Common;

    /// <summary>
    ///     辅助执行 Sql。
    /// </summary>
    internal static class SqlHelper
    {
        /// <summary>
        ///     生成 Insert 语句。
        /// </summary>
        internal static string BuildInsertSql(string tableName, string[] fieldNames, IHashObject data)
        {
            var fields = new StringBuilder();
            var values = new StringBuilder();
            // Field names and values are joined in the same order, so the Nth value belongs to the
            // Nth field.
            foreach (string field in fieldNames)
            {
                if (fields.Length != 0) { fields.Append(','); }

                fields.Append(field);

                if (values.Length != 0) { values.Append(','); }
                object value = data[field];
                string formatedValue = FormatValue(value);
                values.Append(formatedValue);
            }

            var fieldsAll = fields.ToString();
            var valuesAll = values.ToString();
            return string.Format("insert into {0} ({1}) values({2})", tableName, fieldsAll, valuesAll);
        }

        /// <summary>
        /// Produces text such as "update t set a=1,b='x' where id=5", with the key value formatted
        /// like the others.
        /// </summary>
        private static string BuildUpdateSql(string tableName, string keyField, object keyValue, string[] otherFieldNames, IHashObject data)
        {
            var fieldsStr = new StringBuilder();
            foreach (var field in otherFieldNames)
            {
                if (fieldsStr.Length != 0) { fieldsStr.Append(','); }
                fieldsStr.Append(field);
                fieldsStr.Append("=");
                var value = data[field];
                var formatedValue = FormatValue(value);
                fieldsStr.Append(formatedValue);
            }

            var formatedId = FormatValue(keyValue);
            var sql = string.Format("update {0} set {1} where {2}={3}", tableName, fieldsStr.ToString(), keyField, formatedId);
            return sql;
        }

        /// <summary>
        ///     生成 Update 语句。
        /// </summary>
        public static string BuildUpdateSql(string tableName, string[] fieldNames, IHashObject data)
        {
            // The first name is taken as the key for the where clause and the rest as the columns
            // to set; for {"id","a","b"} it sets a and b on the row where id matches.
            string keyField = fieldNames[0];
            var fields = new string[fieldNames.Length - 1];
            for (int i = 1; i < fieldNames.Length; i++) { fields[i - 1] = fieldNames[i]; }

            object keyValue = data[keyField];
            string sql = BuildUpdateSql(tableName, keyField, keyValue, fields, data);
            return sql;
        }

        internal static string BuildDeleteSql(string tableName, string keyField, object keyValue)
        {
            string formatedValue = FormatValue(keyValue);
            var sql = string.Format("delete from {0} where {1}={2}", tableName, keyField, formatedValue);
            return sql;
        }

        /// <summary>
        ///     转换值为字符串。
        /// </summary>
        internal static string FormatValue(object value)
        {
            // Example results: null or DBNull gives null, "O'Neil" gives 'O''Neil', true gives 1,
            // an enum gives its integer value, and 1.5m gives 1.5.
            if (value == null || value == DBNull.Value)
            {
                return "null";
            }

            Type type = value.GetType();
            if (type == typeof(string))
            {
                return GetQuotedStr((string)value);
            }
            else if (type == typeof(DateTime))
            {
                // Only whole seconds are kept; milliseconds are dropped from the text.
                var formatedDateTime = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                return GetQuotedStr(formatedDateTime);
            }
            else if (type == typeof(char) || type == typeof(Guid))
            {
                return GetQuotedStr(value.ToString());
            }
            else
            {
                if (type == typeof(bool) || type.IsEnum)
                {
                    value = Convert.ToInt32(value);
                }

                // The invariant culture keeps the decimal separator a dot whatever the user's
                // locale.
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        ///     一般用于转换为 SQL 字符串。
        /// </summary>
        public static string GetQuotedStr(string str)
        {
            // A null string becomes the empty literal ''.
            var ret = "'";
            if (str != null) { ret += str.Replace("'", "''"); }

            ret += "'";
            return ret;
        }

        internal static string ReplaceSql(string sql, IHashObject queryParams)
        {
            if (queryParams == null || queryParams.Count == 0)
            {
                return sql;
            }

            var keys = new System.Collections.Generic.List<string>(queryParams.Count);
            foreach (var key in queryParams.Keys)
            {
                keys.Add(key);
            }

            // Keys are sorted and then replaced from last to first. Of @id and @id2, the longer
            // one sorts later and so is replaced before @id could match its prefix.
            keys.Sort();

            for (var i = keys.Count - 1; i >= 0; i--)
            {
                var key = keys[i];
                var value = queryParams[key];
                var formatedValue = FormatValue(value);
                // A leading @ is added when missing, so "id" and "@id" both replace @id in the
                // SQL; the match passes OrdinalIgnoreCase.
                if (key[0] != '@') { key = '@' + key; }

                sql = StringUtils.Replace(sql, key, formatedValue, StringComparison.OrdinalIgnoreCase);
            }

            return sql;
        }
    }
}
