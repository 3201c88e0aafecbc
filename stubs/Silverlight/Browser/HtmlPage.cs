// Stand-in for Silverlight's System.Windows.Browser.HtmlPage (the browser host is not
// available here): the page's window, through which script objects are created, and the page's
// document, which gives the page's address, and the managed objects registered for page script.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public static partial class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();
        private static readonly HtmlDocument document = new HtmlDocument();
        private static readonly BrowserInformation browserInformation = new BrowserInformation();
        private static readonly Dictionary<string, ScriptObject> scriptableObjects = new Dictionary<string, ScriptObject>();

        public static HtmlWindow Window
        {
            get { return window; }
        }

        public static HtmlDocument Document
        {
            get { return document; }
        }

        public static BrowserInformation BrowserInformation
        {
            get { return browserInformation; }
        }

        /// <summary>
        /// Makes a managed object callable from page script under scriptKey; page script (here, a
        /// caller of ScriptableObjects) calls its members by name.
        /// </summary>
        public static void RegisterScriptableObject(string scriptKey, object instance)
        {
            if (string.IsNullOrEmpty(scriptKey)) throw new ArgumentNullException("scriptKey");
            if (instance == null) throw new ArgumentNullException("instance");
            scriptableObjects[scriptKey] = new ScriptObject(instance);
        }

        /// <summary>The objects registered for page script, by key, as the page's script sees them.</summary>
        public static IDictionary<string, ScriptObject> ScriptableObjects
        {
            get { return scriptableObjects; }
        }
    }
}
