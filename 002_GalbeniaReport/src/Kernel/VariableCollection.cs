/*
 * Keyed variable store backed by a dictionary, with one level of transaction: BeginTransaction
 * snapshots the entries, RollBackTransaction restores the snapshot and CommitTransaction discards
 * it.
 */
using System.Collections.Generic;

namespace Galbenia.Report.Kernel
{
    public class VariableCollection<TKey, TValue>
    {
        public VariableCollection()
        {
            dict = new Dictionary<TKey, TValue>();
        }

        private IDictionary<TKey, TValue> dict;

        private IDictionary<TKey, TValue> dictBackup;

        private bool inTransaction = false;

        public TValue this[TKey index]
        {
            get
            {
                // A missing key returns default(TValue) instead of throwing, for example null for
                // object values; the setter either adds the key or overwrites it.
                if (dict.TryGetValue(index, out TValue value))
                {
                    return value;
                }

                return default;
            }
            set { dict[index] = value; }
        }

        public VariableCollection<TKey, TValue> Clone()
        {
            VariableCollection<TKey, TValue> newOne = new VariableCollection<TKey, TValue>();
            // The copy starts outside any transaction, whatever state this collection is in.
            newOne.dict = CloneDictionary(dict);
            return newOne;
        }

        public void BeginTransaction()
        {
            inTransaction = true;
            // Calling this again before a commit or rollback replaces the earlier snapshot.
            dictBackup = CloneDictionary(dict);
        }

        public void RollBackTransaction()
        {
            if (inTransaction)
            {
                // When no transaction is open, rollback does nothing.
                dict = dictBackup;
                inTransaction = false;
            }
        }

        public void CommitTransaction()
        {
            inTransaction = false;
            dictBackup = null;
        }

        /// <summary>
        /// 克隆出一个新的Dictionary<TKey, TValue> 
        /// 用于事务的回滚时使用
        /// </summary>
        private static IDictionary<TKey, TValue> CloneDictionary(IDictionary<TKey, TValue> dict)
        {
            // Copies the entries one by one; keys and values are not cloned themselves, so
            // reference-type values are shared by both dictionaries.
            IDictionary<TKey, TValue> newDict = new Dictionary<TKey, TValue>();
            foreach (var kv in dict)
            {
                newDict[kv.Key] = kv.Value;
            }

            return newDict;
        }

    }
}
