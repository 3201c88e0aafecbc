// Stand-in for Silverlight's System.Windows.Browser.HtmlObject (the browser host is not
// available here): a page object whose DOM events handlers attach to, with or without the
// event's data (EventHandler<HtmlEventArgs> or EventHandler). No browser raises them here; the
// handlers are kept so that detaching works.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public abstract class HtmlObject : ScriptObject
    {
        private readonly Dictionary<string, List<Delegate>> handlers = new Dictionary<string, List<Delegate>>();

        protected HtmlObject()
            : base(null)
        {
        }

        public bool AttachEvent(string eventName, EventHandler<HtmlEventArgs> handler)
        {
            return this.Attach(eventName, handler);
        }

        public bool AttachEvent(string eventName, EventHandler handler)
        {
            return this.Attach(eventName, handler);
        }

        public void DetachEvent(string eventName, EventHandler<HtmlEventArgs> handler)
        {
            this.Detach(eventName, handler);
        }

        public void DetachEvent(string eventName, EventHandler handler)
        {
            this.Detach(eventName, handler);
        }

        private bool Attach(string eventName, Delegate handler)
        {
            List<Delegate> list;
            if (!this.handlers.TryGetValue(eventName, out list))
            {
                list = new List<Delegate>();
                this.handlers[eventName] = list;
            }
            list.Add(handler);
            return true;
        }

        private void Detach(string eventName, Delegate handler)
        {
            List<Delegate> list;
            if (this.handlers.TryGetValue(eventName, out list))
            {
                int index = list.LastIndexOf(handler);
                if (index >= 0)
                {
                    list.RemoveAt(index);
                }
            }
        }
    }
}
