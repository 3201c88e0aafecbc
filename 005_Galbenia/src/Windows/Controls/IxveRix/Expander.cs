/*
 * Generic list wrapper exposing only add, count, clear and read-only indexing; items keep
 * insertion order, and an out-of-range index throws as List<T> does.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls.IxveRix
{
    public class Expander<T>
    {
        private List<T> listItems = new List<T>();

        public void Add(T item)
        {
            listItems.Add(item);
        }

        public int Count
        {
            get
            {
                return listItems.Count;
            }
        }

        public void Clear()
        {
            listItems.Clear();
        }

        /// <summary>
        /// Read-only indexer: there is no setter and no way to remove a single item.
        /// </summary>
        public T this[int i]
        {
            get
            {
                return listItems[i];
            }
        }
    }
}
