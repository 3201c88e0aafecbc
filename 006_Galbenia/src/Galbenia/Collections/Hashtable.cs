using System.Collections.Generic;

namespace Galbenia.Collections
{
    /// <summary>
    ///     以对象为键的哈希表；键不存在时取值返回 null。
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return this.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
