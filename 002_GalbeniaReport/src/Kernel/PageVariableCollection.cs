/*
 * Keeps named decimal page totals that build up from numeric fields of data rows, with a flag per
 * name that tells an untouched total apart from a real zero. A name is registered the first time
 * it is read or set, or through CheckAddVarNames. UpdateDataRow then adds each registered field's
 * value to its total. BeginTrans takes a copy of the totals and RollbackTrans writes that copy
 * back. No new name can be registered while a transaction is open.
 */
using System;
using System.Collections.Generic;
using Galbenia.Data;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 页面变量集合
    /// </summary>
    class PageVariableCollection
    {
        #region 事务
        // 备份事务启动之前页面变量的值
        internal void BeginTrans()
        {
            inTrans = true;
            // Clearing the old copy keeps values from an earlier transaction from being restored
            // by this one.
            backupValues.Clear();
            foreach (KeyValuePair<string, decimal> kv in this.variables)
            {
                backupValues[kv.Key] = kv.Value;
            }
        }

        // 从备份中恢复页面变量的原先的值
        internal void RollbackTrans()
        {
            foreach (KeyValuePair<string, decimal> kv in backupValues)
            {
                this.variables[kv.Key] = kv.Value;
            }
            inTrans = false;
        }

        // 提交事务
        internal void CommitTrans()
        {
            inTrans = false;
        }
        #endregion
        internal void CheckAddVariable(string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            if (!variables.ContainsKey(name))
            {
                // A name added now would be missing from the copy, so a rollback would leave its
                // value in place.
                if (inTrans)
                {
                    throw new Exception("代码错误");
                }
                variables.Add(name, 0);
                variableNames.Add(name);
                variablesIsNull.Add(name, true);
            }
        }
        public bool IsContainsKey(string key)
        {
            return variables.ContainsKey(key);
        }


        internal void CheckAddVarNames(List<string> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                this.CheckAddVariable(list[i]);
            }
        }

        internal void UpdateDataRow(DataRow dataRow)
        {
            decimal fieldValue;

            foreach (string fieldName in variableNames)
            {
                if (string.IsNullOrEmpty(fieldName)) continue;

                try
                {
                    // If reading or parsing the field throws, the field is skipped and its total
                    // and null flag stay as they were.
                    fieldValue = decimal.Parse(dataRow[fieldName].ToString());
                    variablesIsNull[fieldName] = false;
                }
                catch
                {
                    continue;
                }

                // For example, a total of 10 and a field text of "2.5" give 12.5.
                this[fieldName] += fieldValue;
            }
        }

        internal decimal this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name)) return 0;

                // Reading a name that is unknown registers it with 0, so this getter also throws
                // inside a transaction.
                this.CheckAddVariable(name);
                return variables[name];
            }
            set
            {
                this.CheckAddVariable(name);
                variables[name] = value;
            }
        }
        internal string GetText(string name)
        {
            if (string.IsNullOrEmpty(name)) return "";
            decimal d = this[name];
            // A zero that was never filled from a row gives "", while a parsed zero gives "0".
            if (d == 0 && variablesIsNull[name]) return "";
            else if (d == 0) return "0";
            else return d.ToString();
        }
        // 页面变量键值对
        private Dictionary<string, decimal> variables = new Dictionary<string, decimal>();
        // 页面变量名称列表
        private List<string> variableNames = new List<string>();

        private bool inTrans = false;
        private Dictionary<string, decimal> backupValues = new Dictionary<string, decimal>();

        // 提供外部判断页面变量是否初始化
        public Dictionary<string, bool> variablesIsNull = new Dictionary<string, bool>();
    }
}
