using System.Collections.Generic;

namespace Galbenia.Collections
{
    /// <summary>
    ///     非泛型对象列表。
    /// </summary>
    public class ArrayList : List<object>
    {
        public ArrayList()
        {
        }

        public ArrayList(int capacity)
            : base(capacity)
        {
        }
    }
}
