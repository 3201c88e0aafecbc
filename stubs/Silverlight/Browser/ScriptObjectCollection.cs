// Stand-in for Silverlight's System.Windows.Browser.ScriptObjectCollection (the browser host is
// not available here): a list of page objects, such as the elements a document query returns.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public sealed class ScriptObjectCollection : ScriptObject, IEnumerable<ScriptObject>
    {
        private readonly List<ScriptObject> items;

        internal ScriptObjectCollection(IEnumerable<ScriptObject> items)
            : base(null)
        {
            this.items = new List<ScriptObject>(items);
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        public ScriptObject this[int index]
        {
            get { return this.items[index]; }
        }

        public IEnumerator<ScriptObject> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
