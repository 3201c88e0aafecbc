using System.Collections;
using System.Collections.Generic;

namespace Galbenia.Collections
{
    /// <summary>
    ///     IHashObject 的列表，同时是非泛型的 IList，可直接用作数据源。
    /// </summary>
    public interface IHashObjectList : IList<IHashObject>, IList
    {
        new IHashObject this[int index] { get; set; }

        new int Count { get; }

        new bool IsReadOnly { get; }

        new void Clear();

        new void RemoveAt(int index);

        new IEnumerator<IHashObject> GetEnumerator();
    }
}
