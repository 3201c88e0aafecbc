using System.Collections.Generic;

namespace Galbenia.Collections
{
    /// <summary>
    ///     IHashObject 的列表。
    /// </summary>
    public class HashObjectList : List<IHashObject>, IHashObjectList
    {
        public HashObjectList()
        {
        }

        public HashObjectList(int capacity)
            : base(capacity)
        {
        }

        bool IHashObjectList.IsReadOnly
        {
            get { return false; }
        }

        IEnumerator<IHashObject> IHashObjectList.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
