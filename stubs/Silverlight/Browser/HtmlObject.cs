// Stand-in for Silverlight's System.Windows.Browser.HtmlObject (the browser host is not
// available here): a page object whose DOM events handlers attach to. No browser raises them
// here; the handlers are kept so that detaching works.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public abstract class HtmlObject : ScriptObject
    {
        private readonly Dictionary<string, EventHandler<HtmlEventArgs>> handlers = new Dictionary<string, EventHandler<HtmlEventArgs>>();

        protected HtmlObject()
            : base(null)
        {
        }

        public bool AttachEvent(string eventName, EventHandler<HtmlEventArgs> handler)
        {
            EventHandler<HtmlEventArgs> current;
            this.handlers.TryGetValue(eventName, out current);
            this.handlers[eventName] = current + handler;
            return true;
        }

        public void DetachEvent(string eventName, EventHandler<HtmlEventArgs> handler)
        {
            EventHandler<HtmlEventArgs> current;
            if (this.handlers.TryGetValue(eventName, out current))
            {
                this.handlers[eventName] = current - handler;
            }
        }
    }
}
