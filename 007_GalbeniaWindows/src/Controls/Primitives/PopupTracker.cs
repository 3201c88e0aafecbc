/*
 * Forwards a Popup to an optional external static Track(Popup) method found by reflection. The
 * first Track call searches the application's deployment parts for an assembly by name prefix,
 * looks up a type and method in it, and caches the method, and later calls reuse that cached
 * method. If any lookup step fails, Track does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.Primitives
{
    public class PopupTracker
    {
        static bool isInitialize;
        static MethodInfo methodTrack;

        public static void Track(Popup popup)
        {
            CheckInitialize();

            if (methodTrack != null)
            {
                methodTrack.Invoke(null, new object[] { popup });
            }
        }

        static void CheckInitialize()
        {
            if (isInitialize)
            {
                return;
            }

            // Set before the lookups so that a failed search is not repeated on later calls.
            isInitialize = true;

            var assembly = GetTrackerAssembly();
            if (assembly == null)
            {
                return;
            }

            var type = assembly.GetType("Telerik.WebUI.PopupTracker");
            if (type == null)
            {
                return;
            }

            // Matches only a public static overload taking exactly one Popup parameter.
            var methodInfo = type.GetMethod("Track", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Popup) }, null);
            if (methodInfo == null)
            {
                return;
            }

            methodTrack = methodInfo;
        }

        static Assembly GetTrackerAssembly()
        {
            foreach (Assembly assembly in GetAssemblies())
            {
                // The trailing comma makes the prefix match the simple assembly name exactly, not
                // longer names that begin the same way.
                if (assembly.FullName.StartsWith("Telerik.WebUI.PopupTracker,"))
                {
                    return assembly;
                }
            }

            return null;
        }

        static Assembly[] GetAssemblies()
        {
            List<Assembly> assemblies = new List<Assembly>();

            // Without a running application no parts are read and an empty array is returned.
            if (Application.Current != null)
            {
                foreach (AssemblyPart assemblyPart in Deployment.Current.Parts)
                {
                    AssemblyPart assemblyPart1 = new AssemblyPart();
                    // Each part's Source is resolved as a relative resource URI inside the
                    // application package, and the stream is disposed after loading.
                    Stream assemblyStream = Application.GetResourceStream(new Uri(assemblyPart.Source, UriKind.Relative)).Stream;
                    using (assemblyStream)
                    {
                        Assembly assembly = assemblyPart1.Load(assemblyStream);
                        if (assembly != null)
                        {
                            assemblies.Add(assembly);
                        }
                    }
                }
            }

            return assemblies.ToArray();
        }
    }
}
