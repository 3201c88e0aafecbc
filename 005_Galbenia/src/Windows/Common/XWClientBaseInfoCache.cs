/*
 * Caches base-info records per process, keyed case-insensitively by type name and then by the
 * key's string form. UpdateCache asks the server, synchronously through XWDataServiceProxy, only
 * for keys not yet cached, and merges what comes back. GetRecord reads only from the cache and
 * never calls the server, so callers must run UpdateCache for the keys they will show before
 * reading them. The static dictionary is shared by every caller in the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.IxveRix.Script.Proxy;
using ArrayList = Galbenia.Collections.ArrayList;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 客户端的基本信息缓存：按基本信息类型和主键缓存服务器返回的记录，
    /// 表格显示基本信息字段列时从中取值
    /// </summary>
    public static class XWClientBaseInfoCache
    {
        /// <summary>
        /// 基本信息类型 => (主键 => 记录)
        /// </summary>
        private static IDictionary<string, IHashObject> caches = new Dictionary<string, IHashObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 向服务器取得尚未缓存的主键的记录
        /// </summary>
        /// <param name="typeName">基本信息类型</param>
        /// <param name="keyField">行中存放主键的字段</param>
        /// <param name="keyValues">主键</param>
        public static void UpdateCache(string typeName, string keyField, object[] keyValues)
        {
            IHashObject cache;
            // The type's entry is created on first use, even if no keys end up being fetched.
            if (!caches.TryGetValue(typeName, out cache))
            {
                cache = new HashObject();
                caches.Add(typeName, cache);
            }
            IList newKeys = new ArrayList();
            foreach (object key in keyValues)
            {
                // Null keys are skipped, and keys are matched by ToString, so 5 and "5" count as
                // the same key.
                if (key != null && !cache.ContainsKey(key.ToString())) newKeys.Add(key);
            }
            // No request is sent when keyValues is empty, holds only nulls, or is already fully
            // cached.
            if (newKeys.Count == 0) return;

            // 同步取得，随后刷新的单元格即可从缓存中取值
            IHashObject records = new XWDataServiceProxy().GetCache(typeName, newKeys);
            if (records == null) return;
            foreach (KeyValuePair<string, object> record in records)
            {
                // Returned records overwrite entries with the same key. Keys the server does not
                // return stay uncached and are asked for again on the next call.
                cache[record.Key] = record.Value;
            }
        }

        /// <summary>
        /// 缓存中的记录，没有时为空
        /// </summary>
        public static IHashObject GetRecord(string typeName, object key)
        {
            IHashObject cache;
            // A null key or a type that was never updated gives null.
            if (key == null || !caches.TryGetValue(typeName, out cache)) return null;
            return cache.GetValue<IHashObject>(key.ToString());
        }
    }
}
