/*
 * Static helpers for a Visual Studio project wizard built on the EnvDTE automation model. The
 * project kind is detected from extender names, and the code finds the web project whose MSBuild
 * file lists a given Silverlight project by reading the XML of that file directly. Other helpers
 * build, reference, refresh and reload projects, set output paths, move files, and compute
 * relative paths. Methods that reload a project return a new Project object, which later calls
 * must use.
 */
using System;
using EnvDTE;
using VSLangProj;
using System.Xml;
using System.IO;

namespace Galbenia.VSI.Templates
{
    static class WizardHelper
    {
        /// <summary>
        /// Builds the project in the solution's active configuration. The final true argument waits
        /// for the build to finish. A null project is ignored.
        /// </summary>
        public static void BuildProject(Project project)
        {
            if (project == null)
            {
                return;
            }

            SolutionBuild solutionBuild = project.DTE.Solution.SolutionBuild;
            solutionBuild.BuildProject(solutionBuild.ActiveConfiguration.Name, project.UniqueName, true);
        }

        /// <summary>
        /// Returns the first other top-level project that is a web project and whose
        /// SilverlightApplicationList points at silverlightProject, or null if there is none.
        /// rootNamespace is the one read from the returned project.
        /// </summary>
        public static Project FindWebProject(Project silverlightProject, out string rootNamespace)
        {
            rootNamespace = null;
            DTE dte = silverlightProject.DTE;
            EnvDTE.Solution s = dte.Solution;

            foreach (Project prj in s.Projects)
            {
                // Exclude self
                if (prj == silverlightProject)
                {
                    continue;
                }

                if (IsWebProjectForSilverlightProject(prj, silverlightProject, out rootNamespace))
                {
                    return prj;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares the second '|'-separated field of the list, taken as a path relative to the web
        /// project's folder, with the Silverlight project's file path. For example, web project
        /// C:\S\Web\Web.csproj with field ..\Sl\Sl.csproj resolves to C:\S\Sl\Sl.csproj. The
        /// comparison ignores case.
        /// </summary>
        private static bool IsWebProjectForSilverlightProject(Project project, Project silverlightProject, out string rootNamespace)
        {
            rootNamespace = null;
            if (!IsWebProject(project))
            {
                return false;
            }

            string list = GetProjectSilverlightApplicationList(project.FileName, out rootNamespace);
            if (list != null)
            {
                string[] parts = list.Split('|');
                if (parts.Length >= 2)
                {
                    string relativePath = parts[1];
                    if (!string.IsNullOrEmpty(relativePath))
                    {
                        string dir = System.IO.Path.GetDirectoryName(project.FileName);
                        string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(dir, relativePath));

                        return string.Equals(fullPath, silverlightProject.FileName, StringComparison.OrdinalIgnoreCase);
                    }
                }
            }

            return false;
        }

        internal static bool IsWebProject(Project project)
        {
            return IsProjectOfType(project, "WebApplication");
        }

        internal static bool IsSilverlightProject(Project project)
        {
            return IsProjectOfType(project, "SilverlightProject");
        }

        /// <summary>
        /// ExtenderNames is an object. Only a string[] is examined, and the type must match one
        /// entry exactly, with case counting.
        /// </summary>
        private static bool IsProjectOfType(Project project, string type)
        {
            if (project != null)
            {
                object o = project.ExtenderNames;
                if (o != null && o is string[])
                {
                    string[] extenders = (string[])o;
                    return Array.IndexOf(extenders, type) >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Works only on projects whose automation object is a VSProject; others are left
        /// unchanged. Refresh is called after the reference is added.
        /// </summary>
        internal static void AddReference(Project project, string filename)
        {
            VSProject vsProject = project.Object as VSProject;
            if (vsProject == null)
            {
                return;
            }

            vsProject.References.Add(filename);
            vsProject.Refresh();
        }

        internal static void RefreshProject(Project project)
        {
            VSProject vsProject = project.Object as VSProject;
            if (vsProject == null)
            {
                return;
            }

            vsProject.Refresh();
        }

        /// <summary>
        /// External resources are not resolved because XmlResolver is null. MSBuild elements sit in
        /// a default namespace, so the prefix "b" is bound to the root's namespace URI for the
        /// XPath queries. Only the first PropertyGroup is searched, and the value is that element's
        /// first child text.
        /// </summary>
        private static string GetProjectSilverlightApplicationList(string filename, out string rootNamespace)
        {
            rootNamespace = null;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
            XmlElement root = doc.DocumentElement;
            namespaceManager.AddNamespace("b", root.NamespaceURI);

            XmlNode nodePropertyGroup = root.SelectSingleNode("/b:Project/b:PropertyGroup", namespaceManager);
            if (nodePropertyGroup != null)
            {
                XmlNode node = nodePropertyGroup.SelectSingleNode("b:SilverlightApplicationList", namespaceManager);

                if (node != null)
                {
                    XmlNode nodeRoot = nodePropertyGroup.SelectSingleNode("b:RootNamespace", namespaceManager);

                    if (nodeRoot != null)
                    {
                        rootNamespace = nodeRoot.FirstChild.Value;
                    }

                    return node.FirstChild.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets OutputPath on every configuration and platform row of the project, skipping any row
        /// where the property comes back null.
        /// </summary>
        public static void ModifyOutputPath(Project project, string outputPath)
        {
            foreach (Configuration config in project.ConfigurationManager)
            {
                Property prop = config.Properties.Item("OutputPath");
                if (prop != null)
                {
                    prop.Value = outputPath;
                }
            }
        }

        /// <summary>
        /// 移动源目录文件列表到目标目录
        /// </summary>
        /// <param name="fromPath">源目录</param>
        /// <param name="toPath">目标目录</param>
        public static void MoveFiles(string fromPath, string toPath)
        {
            if (!Directory.Exists(toPath))
            {
                Directory.CreateDirectory(toPath);
            }

            string[] fileList = Directory.GetFiles(fromPath, "*.*");
            foreach (string file in fileList)
            {
                string name = System.IO.Path.GetFileName(file);
                string fromFile = System.IO.Path.Combine(fromPath, name);
                string toFile = System.IO.Path.Combine(toPath, name);
                if (!System.IO.File.Exists(toFile))
                {
                    System.IO.File.Move(fromFile, toFile);
                }
                else
                {
                    System.IO.File.Delete(fromFile);
                }
            }
        }

        /// <summary>
        /// Walks basePath upward one folder at a time, adding "..\" for each step, until it is a
        /// prefix of fullPath. The match ignores case, but the remainder keeps fullPath's original
        /// casing. Example: fullPath C:\a\b\c.txt and base C:\a\d give ..\b\c.txt. With no common
        /// root, such as another drive, fullPath is returned unchanged.
        /// </summary>
        public static string MakeRelativePath(string fullPath, string basePath)
        {
            string separator = System.IO.Path.DirectorySeparatorChar.ToString();
            string path = basePath;
            string full = fullPath;
            string relative = null;

            if (!path.EndsWith(separator, StringComparison.Ordinal))
            {
                path += separator;
            }

            full = full.ToLowerInvariant();
            path = path.ToLowerInvariant();

            while (!string.IsNullOrEmpty(path)) 
            {
                if (full.StartsWith(path, StringComparison.Ordinal))
                {
                    // relative starts as null, and adding a string to null gives just that string.
                    relative += fullPath.Remove(0, path.Length);
                    if (relative == separator)
                    {
                        relative = "";
                    }
                    return relative;
                }
                path           = path.Remove(path.Length - 1);
                int separatorIdx = path.LastIndexOf(separator, StringComparison.Ordinal);
                if (-1 != separatorIdx)
                {
                    path     = path.Remove(separatorIdx + 1);
                    relative += ".." + separator;
                }
                else
                {
                    return fullPath;
                }
            }
            return fullPath;
        }

        /// <summary>
        /// Reads the first ProjectGuid in any top-level PropertyGroup from the project file on
        /// disk, or returns null if there is none.
        /// </summary>
        internal static string GetProjectGuid(Project project)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(project.FileName);

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
            XmlElement root = doc.DocumentElement;
            namespaceManager.AddNamespace("b", root.NamespaceURI);

            XmlNode node = root.SelectSingleNode("/b:Project/b:PropertyGroup/b:ProjectGuid", namespaceManager);
            return node != null ? node.FirstChild.Value : null;
        }

        /// <summary>
        /// Removes the project from the solution, adds it again from the same file, and makes it
        /// the only startup project. The old Project reference belongs to the removed project, so
        /// callers must use the returned one.
        /// </summary>
        internal static Project ReloadProject(Project project)
        {
            string filename = project.FileName;

            EnvDTE.Solution s = project.DTE.Solution;
            s.Remove(project);
            project = s.AddFromFile(filename, false);
            s.SolutionBuild.StartupProjects = new object[] { project.UniqueName };

            return project;
        }

        /// <summary>
        /// Looks for a child named name under each top-level hierarchy item and returns the first
        /// match. Item throws ArgumentException when a child is missing, so that case is caught and
        /// the search moves on; the result is null when nothing matches.
        /// </summary>
        private static UIHierarchyItem GetItem(UIHierarchy hierarchy, string name)
        {
            foreach (UIHierarchyItem item in hierarchy.UIHierarchyItems)
            {
                try
                {
                    return item.UIHierarchyItems.Item(name);
                }
                catch (ArgumentException)
                {
                }
            }

            return null;
        }
    }
}
