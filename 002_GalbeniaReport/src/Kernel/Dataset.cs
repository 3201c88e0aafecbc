/*
 * Keeps report data in one data set where table 0 is the master table and every later table is a
 * detail table. The current detail table is chosen by a zero-based index that is shifted by one
 * onto the table list. Field-name queries list a table's physical columns, dropping
 * expression-typed columns, hidden key fields and, on request, byte-array columns, then append
 * expression field names registered on the engine template that are not already present.
 * GenerateExpression rebuilds and evaluates those expression columns in every table once, until
 * IsExpressionInitialize is cleared. Key-field filtering reads the engine's shared Dataset, not
 * necessarily this instance.
 */
using System.Collections.Generic;
using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Report.Common.Expression;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 内核中的数据集类
    /// </summary>
    public class Dataset
    {
        /// <summary>
        /// All tables live here, and their order carries the master/detail meaning, so the master
        /// must be added first.
        /// </summary>
        private DataSet dataset = new Galbenia.Data.DataSet();
        private DataTable masterTable = new DataTable();
        private List<DataTable> detailTables = new List<DataTable>();
        /// <summary>
        /// Zero-based among detail tables only: 0 means Tables[1]. It is changed through the
        /// DetailTableIndex setter, which range-checks it.
        /// </summary>
        private int detailTableIndex = 0;
        private IList<IList<string>> tablesColumnNames = new List<IList<string>>();
        /// <summary>
        /// Default key column names; IsAssociateDataSet needs both to be non-empty, and the column
        /// filters hide them when the engine hides key fields.
        /// </summary>
        private string masterKeyField = "masterid";
        private string detailKeyField = "detailid";
        internal Dataset()
        {
            this.detailTables.Clear();
        }

        /// <summary>
        /// 主数据集集
        /// </summary>
        internal DataSet DataSet
        {
            get { return dataset; }
        }
        /// <summary>
        /// 所有的数据表及列名
        /// </summary>
        internal IList<IList<string>> TablesColumnNames
        {
            get { return this.tablesColumnNames; }
        }

        /// <summary>
        /// 主表
        /// </summary>
        internal DataTable MasterTable
        {
            get
            {
                // With no tables there is no master, so this throws instead of returning null.
                if (dataset.Tables.Count < 1) throw new System.Exception("MasterTable不存在!");

                else return dataset.Tables[0];
            }
        }
        /// <summary>
        /// 当前明细表索引
        /// </summary>
        internal int DetailTableIndex
        {
            get { return detailTableIndex; }
            set
            {
                // Accepted values run from 0 to Tables.Count - 2, one per detail table: with a
                // master and two details (3 tables) only 0 and 1 pass and 2 throws. With only the
                // master present every value throws, including 0.
                if (value < 0)
                {
                    throw new System.Exception(string.Format("当前明细表的索引号不能为负数。", value));
                }
                else if (value >= this.DataSet.Tables.Count - 1)
                {
                    throw new System.Exception(string.Format("索引号为{0}的明细表不存在。", value));
                }
                this.detailTableIndex = value;
            }
        }

        /// <summary>
        /// 当主表与明细表以关系联接时，取值为true; 否则取值为false。
        /// </summary>
        internal bool IsAssociateDataSet
        {
            get
            {
                // Decided from row counts and key names alone; no relation between the tables is
                // checked. Both the master and the current detail table need at least two rows, so
                // a single-row master gives false.
                if (this.MasterTable.Rows.Count <= 1) return false;

                else if (string.IsNullOrEmpty(this.MasterKeyField)) return false;

                else if (string.IsNullOrEmpty(this.DetailKeyField)) return false;

                else if (this.DetailTable == null) return false;

                else if (this.DetailTable.Rows.Count <= 1) return false;

                else return true;
            }
        }

        /// <summary>
        /// 当前明细表
        /// </summary>
        internal DataTable DetailTable
        {
            // Null when the current index has no matching table, for example when the set holds
            // only the master.
            get { return this.GetDataTableDetailIndex(this.detailTableIndex); }
        }

        /// <summary>
        /// 明细表的总数
        /// </summary>
        internal int DetailTableCount
        {
            // Excludes the master; an empty data set gives -1.
            get { return this.DataSet.Tables.Count - 1; }
        }

        // 表达式列是否已填充值
        private bool isExpressionInitialize = false;

        /// <summary>
        /// 表达式列是否已填充值
        /// </summary>
        internal bool IsExpressionInitialize
        {
            get { return this.isExpressionInitialize; }
            set { this.isExpressionInitialize = value; }
        }

        internal string MasterKeyField
        {
            get { return this.masterKeyField; }
            set { this.masterKeyField = value; }
        }

        internal string DetailKeyField
        {
            get { return this.detailKeyField; }
            set { this.detailKeyField = value; }
        }

        /// <summary>
        /// 初始化并设置表达式列的值
        /// </summary>
        internal void GenerateExpression()
        {
            // Runs once: later calls do nothing until the flag is set back to false, so after the
            // template's expression fields or the data change, reset it before calling again. The
            // master table is rebuilt too, since every table is visited.
            if (!this.isExpressionInitialize)
            {
                foreach (DataTable table in this.DataSet.Tables)
                {
                    this.GenerateTable(table);
                }
                this.isExpressionInitialize = true;
            }
        }

        /// <summary>
        /// 获得主表的所有列名，包括用户自定义的表达式列
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetMasterFields()
        {
            // Physical columns come first, then template expression names not already listed. This
            // overload uses the one-argument GetTableFields, so it keeps byte-array columns and
            // hides the detail key field, not the master key field.
            return this.MeargeList<string>(this.GetTableFields(this.MasterTable), this.GetTableExpressionFields(this.MasterTable));
        }

        /// <summary>
        /// 获得主表的所有列名，包括BLOB类型, 包括用户自定义的表达式列
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetMasterFields(bool hasBlobField)
        {
            // Goes through the three-argument GetTableFields with expression columns excluded, so
            // here the master key field is the one hidden, and byte arrays appear only when
            // hasBlobField is true.
            return this.MeargeList<string>(this.GetTableFields(this.MasterTable, hasBlobField), 
                this.GetTableExpressionFields(this.MasterTable));
        }
        /// <summary>
        /// 获得主表的BLOB类型的字段列名
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetMasterBinaryFields()
        {
            return this.GetTableBinaryFields(this.MasterTable);
        }
        /// <summary>
        /// 获得当前明细表的所有列名, 包括用户自定义的表达式列
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetDetailFields()
        {
            // Same merge applied to the current detail table; if none exists both parts are empty
            // and the result is an empty list.
            return this.MeargeList<string>(this.GetTableFields(this.DetailTable), this.GetTableExpressionFields(this.DetailTable));
        }

        /// <summary>
        /// 获得当前明细表的所有列名，包括BLOB类型, 包括用户自定义的表达式列
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetDetailFields(bool hasBinaryField)
        {
            return this.MeargeList<string>(this.GetTableFields(this.DetailTable, hasBinaryField), 
                this.GetTableExpressionFields(this.DetailTable));
        }
        /// <summary>
        /// 当前明细表是否包含行号这一列
        /// </summary>
        /// <returns></returns>
        internal bool ExistRowNo()
        {
            // Byte-array and expression columns are left out before the exact-name search; a
            // missing detail table yields an empty list and so false.
            IList<string> fieldNames = this.GetTableFields(this.DetailTable, false);
            return fieldNames.IndexOf("行号") > -1;
        }

        /// <summary>
        /// 判断列与第一行的数据是否为数字类型 
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        internal bool IsNumberInFirstRowValue(string field)
        {
            // Only row 0 is inspected: a column whose first value is numeric text passes even if
            // later rows are not numeric. NumberUtils.IsDecimal judges the value's ToString form.
            if (this.DetailTable.Rows.Count == 0) return false;
            if (!this.DetailTable.Columns.Contains(field))
                return false;

           object value = this.DetailTable.Rows[0][field];
            if (value == null) return false;

            if (NumberUtils.IsDecimal(value.ToString())) return true;

            else return false;
        }

        /// <summary>
        /// 获得当前明细表的BLOB类型的字段列名
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetDetailBinaryFields()
        {
            return this.GetTableBinaryFields(this.DetailTable);
        }

        /// <summary>
        /// 数据集索引
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        internal Galbenia.Data.DataTable GetDataTableByName(string tableName)
        {
            // Names are compared with case-sensitive, ordinal string.Equals and the first match
            // wins; a missing name throws instead of returning null.
            foreach (DataTable table in dataset.Tables)
            {
                if (table.TableName.Equals(tableName))
                {
                    return table;
                }

            }
            throw new System.Exception(string.Format("表名为“{0}”的数据表没有找到。", tableName));
        }

        /// <summary>
        /// 获得明细表
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal Galbenia.Data.DataTable GetDetailTable(int index)
        {
            // index counts detail tables from 0, so index 0 returns Tables[1]; out-of-range values
            // give null rather than throwing.
            return this.GetDataTableDetailIndex(index);
        }


        /// <summary>
        /// 明细表列名
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetDetailFields(int index)
        {
            // Unlike GetDetailFields(), this does not read DetailTableIndex, so any detail table
            // can be queried without changing the current one.
            DataTable table = this.GetDataTableDetailIndex(index);
            return this.MeargeList<string>(this.GetTableFields(table), this.GetTableExpressionFields(table));
        }

        /// <summary>
        /// 获得明细表的Binary类型的列名
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetDetailBinaryFields(int index)
        {
            DataTable table = this.GetDataTableDetailIndex(index);
            return GetTableBinaryFields(table);
        }

        /// <summary>
        /// 数据表索引
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Galbenia.Data.DataTable GetDataTableByIndex(int index)
        {
            if(this.DataSet.Tables.Count<index)
            {
                throw new System.InvalidProgramException("指定索引的表不存在。");
            }
            Galbenia.Data.DataTable table = this.dataset.Tables[index];
            return table;
        }


        private Galbenia.Data.DataTable GetDataTableDetailIndex(int index)
        { 
            // Skips the master at Tables[0]. With 3 tables, index 1 becomes 2 and returns
            // Tables[2]; index 2 becomes 3, which is not less than 3, so null is returned.
            index++;
            if (this.DataSet.Tables.Count <= index)
            {
                return null;
            }

            Galbenia.Data.DataTable table = this.dataset.Tables[index];
            return table;
        }
        /// <summary>
        /// 用户自定义列名
        /// </summary>
        /// <returns></returns>
        private IList<string> GetTableExpressionFields(DataTable table)
        {
            IList<string> retu = new List<string>();

            // 若表不存在，则返回空数组
            if (table == null)
            {
                return retu;
            }

            // Names come from the engine template's expression fields keyed by this table's name,
            // returned as that call gives them.
            retu = (Engine.Instance.Template.ExpressionFields.GetFieldNames(table.TableName));

            return retu;
        }

        internal IList<string> GetTableFields(DataTable dt)
        {
            IList<string> columnNames = new System.Collections.Generic.List<string>();

            // 若表不存在，则返回空数组
            if (dt == null)
            {
                return columnNames;
            }

            // 根据判断数据集中的列名是否为内码或为表达式列
            foreach (Galbenia.Data.DataColumn column in dt.Columns)
            {
                // Skips the engine's detail key column when key fields are hidden, and skips
                // expression columns so their names reach callers only through the template list
                // merged in afterwards; byte-array columns stay in.
                if (!Engine.Instance.MasterDetailKeyFieldVisible && Engine.Instance.Dataset.DetailKeyField.Equals(column.ColumnName))
                {
                    continue;
                }
                if (ExpressionColumnUtils.GetColumnType(column) == EColumnType.Expresion)
                {
                    continue;
                }
                columnNames.Add(column.ColumnName);
            }
            return columnNames;
        }

        /// <summary>
        /// 获得表的所有列名
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetTableFields(DataTable dt, bool hasBinaryField)
        {
            return GetTableFields(dt, hasBinaryField, false);
        }

        /// <summary>
        /// 获得表的所有列名
        /// </summary>
        /// <returns></returns>
        internal IList<string> GetTableFields(DataTable dt, bool hasBinaryField, bool containExpColumn)
        {
            IList<string> columnNames = new System.Collections.Generic.List<string>();

            // 若表不存在，则返回空数组
            if (dt == null)
            {
                return columnNames;
            }

            // 根据判断数据集中的列名是否为内码或为表达式列
            foreach (Galbenia.Data.DataColumn column in dt.Columns)
            {
                // Expression columns stay only when containExpColumn is true, the engine's master
                // key column is hidden when key fields are hidden, and byte-array columns need
                // hasBinaryField. Example: with both flags false and keys hidden, a table with
                // columns masterid, name and a byte-array photo, where masterid is the engine's
                // master key, yields just name.
                if (ExpressionColumnUtils.GetColumnType(column) == EColumnType.Expresion && !containExpColumn)
                {
                    continue;
                }

                if (!Engine.Instance.MasterDetailKeyFieldVisible && Engine.Instance.Dataset.MasterKeyField.Equals(column.ColumnName))
                {
                    continue;
                }

                if (!hasBinaryField && column.DataType == typeof(byte[]))
                {
                    continue;
                }

                columnNames.Add(column.ColumnName);
            }

            return columnNames;
        }

        /// <summary>
        /// 获得表的所有数字字段名
        /// </summary>
        /// <returns></returns>
        private IList<string> GetTableDigitFields(DataTable dt)
        {
            IList<string> columnNames = new System.Collections.Generic.List<string>();

            // 若表不存在，则返回空数组
            if (dt == null)
            {
                return columnNames;
            }

            foreach (Galbenia.Data.DataColumn column in dt.Columns)
            {
                if (CheckDigitColumn(column))
                {
                    columnNames.Add(column.ColumnName);
                }
            }

            return columnNames;
        }

        /// <summary>
        /// 检查列是否为数值类型的列
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private bool CheckDigitColumn(Galbenia.Data.DataColumn column)
        {
            if (column == null)
            {
                return false;
            }

            if (column.DataType == typeof(short) ||
                column.DataType == typeof(int) ||
                column.DataType == typeof(long) ||
                column.DataType == typeof(decimal) ||
                column.DataType == typeof(float) || 
                column.DataType == typeof(double))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 取数据表BLOB类型的字段
        /// </summary>
        /// <returns></returns>
        private IList<string> GetTableBinaryFields(DataTable dt)
        {
            IList<string> columnNames = new System.Collections.Generic.List<string>();

            // 若表不存在，则返回空数组
            if (dt == null)
            {
                return columnNames;
            }

            // 根据判断数据集中的列名是否为BLOB类型
            foreach (Galbenia.Data.DataColumn column in dt.Columns)
            {
                // Only columns typed exactly byte[] count; a null table gives an empty list.
                if (column.DataType == typeof(byte[]))
                {
                    columnNames.Add(column.ColumnName);
                }
            }

            return columnNames;
        }


        /// <summary>
        /// 合并集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        private IList<T> MeargeList<T>(IList<T> list1, IList<T> list2)
        {
            // Keeps list1 entirely, duplicates included, then adds each list2 item not yet
            // present: ["A","B"] merged with ["B","C"] gives ["A","B","C"].
            IList<T> listRetu = new List<T>();

            foreach (T temp in list1)
            {
                listRetu.Add(temp);
            }

            foreach (T temp in list2)
            {
                if (!listRetu.Contains(temp))
                    listRetu.Add(temp);
            }
            return listRetu;
        }

        private void GenerateTable(DataTable table)
        {
            // 清除表已有的表达式列
            for (int i = 0; i < table.Columns.Count; i++)
            {
                Galbenia.Data.DataColumn column = table.Columns[i];
                if (ExpressionColumnUtils.GetColumnType(column) == EColumnType.Expresion)
                {
                    table.Columns.RemoveAt(i);
                    // Removing at i shifts the next column into slot i, so i steps back to examine
                    // it; without this step, two adjacent expression columns would leave the
                    // second one in place.
                    i--;
                }
            }

            // 添加表达式
            foreach (ExpressionField field in Engine.Instance.Template.ExpressionFields.GetExpressionFields(table.TableName))
            {
                // A physical column with the same name as an expression field is dropped and
                // replaced, so the expression value wins.
                if (table.Columns.Contains(field.FieldName))
                {
                    table.Columns.Remove(table.Columns[field.FieldName]);
                }
                Galbenia.Data.DataColumn column = new Galbenia.Data.DataColumn();
                column.ColumnName = field.FieldName;

                // Numberic expressions get a double column; every other return type is stored as
                // text.
                if (field.ReturnType == EReturnType.Numberic)
                {
                    column.DataType = typeof(double);
                }
                else
                {
                    column.DataType = typeof(string);
                }

                // The marker lets the removal loop above and the field-name filters recognise this
                // column as an expression column on later passes.
                ExpressionColumnUtils.SetColumnType(column, EColumnType.Expresion);
                table.Columns.Add(column);

                ColumnExpression expression = new Galbenia.Report.Common.Expression.ColumnExpression(field);

                // The column is added before the rows are filled because row[field.FieldName]
                // needs it to exist; each row is evaluated on its own.
                foreach (Galbenia.Data.DataRow row in table.Rows)
                {
                    row[field.FieldName] = expression.Evaluate(row);
                }
            }
        }


        static Dataset()
        {
            // Filled once when the type is first used; SystemFields hands out this same list.
            systemFields = new List<string>();
            systemFields.Add("时间日期");
            systemFields.Add("日期时间");
            systemFields.Add("时间");
            systemFields.Add("日期");
            systemFields.Add("年");
            systemFields.Add("月");
            systemFields.Add("日");
            systemFields.Add("分单字段");
            systemFields.Add("页码");
            systemFields.Add("总页码");
            systemFields.Add("总页");
            systemFields.Add("本页行数");
            systemFields.Add("本页页号");
            systemFields.Add("凭证当前页码");
            systemFields.Add("凭证总页码");

        }

        private static IList<string> systemFields;
        
        internal static IList<string> SystemFields
        {
            get { return Dataset.systemFields; }
        }
    }
}
