// Stand-in for Silverlight's System.Windows.Browser.HtmlWindow (the browser host is not
// available here). CreateInstance("ActiveXObject", progId) creates the stand-in object whose
// class carries that ProgId, as the page's ActiveX control would be created; an <object> element
// whose classid is the Guid of such a class gets that stand-in too (see HtmlElement). The page's
// window.showModalDialog has no user to answer it here: the dialog closes at once without a value.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System.Windows.Browser
{
    public sealed class HtmlWindow : HtmlObject
    {
        private static readonly Dictionary<string, Type> progIds = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Guid, Type> classIds = new Dictionary<Guid, Type>();

        internal HtmlWindow()
        {
        }

        /// <summary>The part of the page's address after '#'.</summary>
        public string CurrentBookmark { get; set; }

        /// <summary>
        /// Opens an address in a browser window. There is no browser here: the window is created
        /// empty and the address kept in its "location" property.
        /// </summary>
        public HtmlWindow Navigate(Uri navigateToUri, string target)
        {
            HtmlWindow window = new HtmlWindow();
            window.SetProperty("location", navigateToUri.ToString());
            window.SetProperty("name", target);
            return window;
        }

        public ScriptObject CreateInstance(string typeName, params object[] args)
        {
            if (typeName != "ActiveXObject" || args == null || args.Length == 0)
            {
                throw new InvalidOperationException("Failed to create " + typeName);
            }

            string progId = (string)args[0];
            Type type = FindProgId(progId);
            if (type == null)
            {
                throw new InvalidOperationException("Automation server can't create object: " + progId);
            }

            return new ScriptObject(Activator.CreateInstance(type));
        }

        /// <summary>
        /// window.showModalDialog(url, arguments, features) answers as a dialog the user closed
        /// without setting a returnValue: null. Other calls go to the page's script as usual.
        /// </summary>
        public override object Invoke(string name, params object[] args)
        {
            if (string.Equals(name, "showModalDialog", StringComparison.Ordinal))
            {
                return null;
            }
            return base.Invoke(name, args);
        }

        /// <summary>
        /// The registry of ProgIds: classes marked with ProgIdAttribute in the loaded assemblies.
        /// </summary>
        private static Type FindProgId(string progId)
        {
            lock (progIds)
            {
                Type type;
                if (!progIds.TryGetValue(progId, out type))
                {
                    LoadRegistry();
                    progIds.TryGetValue(progId, out type);
                }
                return type;
            }
        }

        /// <summary>
        /// The same registry by class id: the GuidAttribute of a class with a ProgId; null when no
        /// stand-in has that class id (the control is not installed).
        /// </summary>
        internal static Type FindClassId(Guid classId)
        {
            lock (progIds)
            {
                Type type;
                if (!classIds.TryGetValue(classId, out type))
                {
                    LoadRegistry();
                    classIds.TryGetValue(classId, out type);
                }
                return type;
            }
        }

        private static void LoadRegistry()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || assembly.GlobalAssemblyCache)
                {
                    continue;
                }

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }

                foreach (Type candidate in types)
                {
                    if (candidate == null)
                    {
                        continue;
                    }

                    object[] attributes;
                    try
                    {
                        attributes = candidate.GetCustomAttributes(typeof(ProgIdAttribute), false);
                    }
                    catch (Exception)
                    {
                        // A type whose attributes need an assembly that is not here (WPF under
                        // Mono) is no ActiveX stand-in.
                        continue;
                    }
                    if (attributes.Length > 0)
                    {
                        progIds[((ProgIdAttribute)attributes[0]).Value] = candidate;
                        object[] guids = candidate.GetCustomAttributes(typeof(GuidAttribute), false);
                        if (guids.Length > 0)
                        {
                            classIds[new Guid(((GuidAttribute)guids[0]).Value)] = candidate;
                        }
                    }
                }
            }
        }
    }
}
