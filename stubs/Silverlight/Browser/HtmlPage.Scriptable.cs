// Stand-in for Silverlight's HtmlPage.RegisterScriptableObject (the browser host is not
// available here): it checks the object as Silverlight does and keeps it under its script key;
// no page script is here to call it.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public static partial class HtmlPage
    {
        private static readonly Dictionary<string, object> scriptableObjects = new Dictionary<string, object>();

        public static void RegisterScriptableObject(string scriptKey, object instance)
        {
            if (string.IsNullOrEmpty(scriptKey))
            {
                throw new ArgumentNullException("scriptKey");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (!instance.GetType().IsDefined(typeof(ScriptableTypeAttribute), true))
            {
                throw new ArgumentException("The type is not scriptable: " + instance.GetType().FullName, "instance");
            }

            lock (scriptableObjects)
            {
                scriptableObjects[scriptKey] = instance;
            }
        }
    }
}
