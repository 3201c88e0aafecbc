// Plays Visual Studio's automation objects (EnvDTE, VSLangProj) for the template wizard: a solution
// of real project files in a folder. Each model class implements, under the interface member's own
// name, only what the wizard calls; AutomationProxy hands the interface calls on to it, and any
// other member throws NotImplementedException. What Visual Studio would do (build, save, add a
// reference) is only written to Log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using EnvDTE;
using VSLangProj;

namespace TemplateWizardHost
{
    /// <summary>An EnvDTE/VSLangProj interface over a model object: calls go to its same-named public member.</summary>
    internal sealed class AutomationProxy : RealProxy
    {
        /// <summary>
        /// This is the object whose public members answer the calls. One model can stand behind
        /// several interfaces, e.g. FakeDte answers DTE, Solution, Projects and SolutionBuild.
        /// </summary>
        private readonly object model;

        private AutomationProxy(Type type, object model) : base(type)
        {
            this.model = model;
        }

        /// <summary>
        /// Each call makes a new proxy. The Proxy fields of the model classes keep one proxy per
        /// model, and FakeDte.Remove relies on that when it compares proxies.
        /// </summary>
        public static T Create<T>(object model)
        {
            return (T)new AutomationProxy(typeof(T), model).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            // The lookup uses the interface method's name and exact parameter types. A property
            // comes through as its accessor, so the model's property X answers get_X and set_X. An
            // indexed property needs a method of the accessor's own name, as with
            // get_FileNames(short).
            Type[] types = call.MethodBase.GetParameters().Select(p => p.ParameterType).ToArray();
            MethodInfo method = model.GetType().GetMethod(call.MethodName, types);
            if (method == null)
            {
                // A member the model lacks throws NotImplementedException at the caller, with a
                // message such as "DTE.get_Events".
                return new ReturnMessage(new NotImplementedException(GetProxiedType().Name + "." + call.MethodName), call);
            }
            try
            {
                // Only the return value goes back; no out or ref arguments are passed to the
                // caller.
                return new ReturnMessage(method.Invoke(model, call.Args), null, 0, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                // The wrapper is unwrapped so that the caller sees the model's own exception, e.g.
                // the ArgumentException thrown by Item.
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }

    /// <summary>DTE, with Solution, Projects and SolutionBuild over one solution model.</summary>
    internal class FakeDte
    {
        /// <summary>
        /// Log writes nowhere until a caller sets it; Program sets it to Console.Out.
        /// </summary>
        public TextWriter Log = TextWriter.Null;
        public readonly string Folder;
        /// <summary>
        /// The list keeps the load order, and nothing stops the same file from being loaded twice.
        /// </summary>
        public readonly List<FakeProject> ProjectList = new List<FakeProject>();
        public readonly DTE Proxy;
        /// <summary>
        /// The Solution proxy is made once, so Solution returns the same object each time, unlike
        /// Projects and SolutionBuild.
        /// </summary>
        private readonly Solution solution;

        public FakeDte(string folder)
        {
            Folder = folder;
            Proxy = AutomationProxy.Create<DTE>(this);
            solution = AutomationProxy.Create<Solution>(this);
        }

        // DTE
        public Solution Solution { get { return solution; } }

        // Solution and Projects
        public Projects Projects { get { return AutomationProxy.Create<Projects>(this); } }
        public SolutionBuild SolutionBuild { get { return AutomationProxy.Create<SolutionBuild>(this); } }
        /// <summary>
        /// This answers foreach over both Solution and Projects. It enumerates a copied list, so
        /// the wizard can call Remove while it iterates.
        /// </summary>
        public IEnumerator GetEnumerator() { return ProjectList.Select(p => p.Proxy).ToList().GetEnumerator(); }

        public Project Item(object index)
        {
            // The index must be a string; any other type fails the cast. It matches either
            // UniqueName, e.g. "Web/Web.csproj" with the platform's separator, or Name, e.g.
            // "Web". The first match wins.
            FakeProject project = ProjectList.FirstOrDefault(p => p.UniqueName == (string)index || p.Name == (string)index);
            if (project == null) throw new ArgumentException("no project " + index);
            return project.Proxy;
        }

        /// <summary>
        /// The exclusive argument is ignored. Nothing is read from the file at this point.
        /// </summary>
        public Project AddFromFile(string fileName, bool exclusive)
        {
            FakeProject project = new FakeProject(this, fileName);
            ProjectList.Add(project);
            Log.WriteLine("  [vs] solution: load project " + project.UniqueName);
            return project.Proxy;
        }

        /// <summary>
        /// Projects are matched by proxy identity. The unload line is logged even when nothing
        /// matched.
        /// </summary>
        public void Remove(Project proj)
        {
            ProjectList.RemoveAll(p => p.Proxy == proj);
            Log.WriteLine("  [vs] solution: unload project " + proj.UniqueName);
        }

        // SolutionBuild
        public SolutionConfiguration ActiveConfiguration { get { return new FakeConfiguration(this, "Debug", null).SolutionConfiguration; } }
        /// <summary>
        /// Only a value that is an object[] can be logged; any other value fails the cast.
        /// </summary>
        public object StartupProjects { set { Log.WriteLine("  [vs] startup projects: " + String.Join(", ", (object[])value)); } }

        /// <summary>
        /// Nothing is built, and waitForBuildToFinish is ignored.
        /// </summary>
        public void BuildProject(string solutionConfiguration, string projectUniqueName, bool waitForBuildToFinish)
        {
            Log.WriteLine("  [vs] build " + projectUniqueName + " (" + solutionConfiguration + ")");
        }
    }

    /// <summary>Project on a .csproj file, with its ConfigurationManager and VSProject (References).</summary>
    internal class FakeProject
    {
        /// <summary>
        /// Both GUIDs are matched case-insensitively, as text anywhere in the .csproj.
        /// </summary>
        private const string WebApplicationGuid = "{349c5851-65df-11da-9384-00065b846f21}";
        private const string SilverlightGuid = "{A1591282-1198-4647-A2B1-27E5FF5F6F3B}";

        private readonly FakeDte dte;
        public readonly Project Proxy;
        /// <summary>
        /// This collection holds the project's top-level items, and its log lines carry the
        /// project's Name.
        /// </summary>
        public readonly FakeProjectItems Items;

        public FakeProject(FakeDte dte, string fileName)
        {
            this.dte = dte;
            // FileName is set before Items is created, because the FakeProjectItems constructor
            // needs Name, which comes from FileName.
            FileName = Path.GetFullPath(fileName);
            Proxy = AutomationProxy.Create<Project>(this);
            Items = new FakeProjectItems(dte, this, Name);
        }

        public DTE DTE { get { return dte.Proxy; } }
        public string FileName { get; private set; }
        public string FullName { get { return FileName; } }
        public string Name { get { return Path.GetFileNameWithoutExtension(FileName); } }
        /// <summary>
        /// Example: with Folder "/tmp/GalbeniaWizardExample-1a2b3c4d", the file
        /// "/tmp/GalbeniaWizardExample-1a2b3c4d/App/App.csproj" gives "App/App.csproj". A file
        /// outside Folder gives a wrong result or throws.
        /// </summary>
        public string UniqueName { get { return FileName.Substring(dte.Folder.Length + 1); } }
        public ProjectItems ProjectItems { get { return Items.Proxy; } }

        // The project kinds come from the .csproj's ProjectTypeGuids, as Visual Studio loads them.
        public object ExtenderNames
        {
            get
            {
                // The file is read on every get, so it must exist at that moment, and later edits
                // to it show up.
                string text = File.ReadAllText(FileName);
                List<string> names = new List<string>();
                if (text.IndexOf(WebApplicationGuid, StringComparison.OrdinalIgnoreCase) >= 0) names.Add("WebApplication");
                if (text.IndexOf(SilverlightGuid, StringComparison.OrdinalIgnoreCase) >= 0) names.Add("SilverlightProject");
                // The result can hold both names, one, or none; e.g. Web.csproj gives
                // {"WebApplication"}.
                return names.ToArray();
            }
        }

        /// <summary>
        /// FakeProject itself also answers the ConfigurationManager, VSProject and References
        /// interfaces, through GetEnumerator, References, Add and Refresh below.
        /// </summary>
        public ConfigurationManager ConfigurationManager { get { return AutomationProxy.Create<ConfigurationManager>(this); } }
        public object Object { get { return AutomationProxy.Create<VSProject>(this); } }

        /// <summary>
        /// The fileName argument is ignored, and nothing is written to disk.
        /// </summary>
        public void Save(string fileName)
        {
            dte.Log.WriteLine("  [vs] save project " + UniqueName);
        }

        // ConfigurationManager
        public IEnumerator GetEnumerator()
        {
            // Each enumeration builds new Debug and Release configurations with empty properties.
            // Values set during one enumeration are not seen in the next.
            return new[] { "Debug", "Release" }.Select(n => new FakeConfiguration(dte, n, Name).Configuration).ToList().GetEnumerator();
        }

        // VSProject and References
        public References References { get { return AutomationProxy.Create<References>(this); } }

        /// <summary>
        /// The reference is only logged, and the caller gets null instead of a Reference.
        /// </summary>
        public Reference Add(string bstrPath)
        {
            dte.Log.WriteLine("  [vs] " + Name + ": add reference " + bstrPath);
            return null;
        }

        public void Refresh()
        {
            dte.Log.WriteLine("  [vs] " + Name + ": refresh");
        }
    }

    /// <summary>SolutionConfiguration and a project's Configuration (its Properties).</summary>
    internal class FakeConfiguration
    {
        /// <summary>
        /// The properties' log label is the project name plus the configuration name, e.g. "App
        /// Debug". For the solution configuration the project name is null, which gives " Debug".
        /// </summary>
        private readonly FakeProperties properties;

        public FakeConfiguration(FakeDte dte, string name, string projectName)
        {
            Name = name;
            properties = new FakeProperties(dte, projectName + " " + name);
        }

        public string Name { get; private set; }
        public Properties Properties { get { return properties.Proxy; } }
        public SolutionConfiguration SolutionConfiguration { get { return AutomationProxy.Create<SolutionConfiguration>(this); } }
        /// <summary>
        /// The same object answers both SolutionConfiguration and Configuration.
        /// </summary>
        public Configuration Configuration { get { return AutomationProxy.Create<Configuration>(this); } }
    }

    /// <summary>ProjectItems of a project or of an item (nested files).</summary>
    internal class FakeProjectItems
    {
        private readonly FakeDte dte;
        private readonly FakeProject project;
        /// <summary>
        /// The owner is used only in log lines: the project's name, or the name of the item that
        /// holds nested files.
        /// </summary>
        private readonly string owner;
        public readonly List<FakeProjectItem> List = new List<FakeProjectItem>();
        public readonly ProjectItems Proxy;

        public FakeProjectItems(FakeDte dte, FakeProject project, string owner)
        {
            this.dte = dte;
            this.project = project;
            this.owner = owner;
            Proxy = AutomationProxy.Create<ProjectItems>(this);
        }

        /// <summary>What Visual Studio itself adds (the template's files); not a call of the wizard.</summary>
        public FakeProjectItem Add(string fileName)
        {
            // Paths are stored in full. Each new item gets its own empty nested collection and
            // property set.
            FakeProjectItem item = new FakeProjectItem(dte, project, this, Path.GetFullPath(fileName));
            List.Add(item);
            return item;
        }

        /// <summary>
        /// Only the parameter type takes part in matching, so this parameter's name does not
        /// matter.
        /// </summary>
        public ProjectItem AddFromFile(string FileName)
        {
            FakeProjectItem item = Add(FileName);
            dte.Log.WriteLine("  [vs] " + owner + ": add " + item.Name);
            return item.Proxy;
        }

        public ProjectItem Item(object index)
        {
            // Matching is case-insensitive on the file name, on this level only; nested items are
            // not searched.
            FakeProjectItem item = List.FirstOrDefault(i => String.Equals(i.Name, (string)index, StringComparison.OrdinalIgnoreCase));
            if (item == null) throw new ArgumentException("no item " + index);
            return item.Proxy;
        }
    }

    /// <summary>
    /// This is one file or folder at a full path. It holds nested items and properties, and Remove
    /// takes it out of the collection that added it.
    /// </summary>
    internal class FakeProjectItem
    {
        private readonly FakeDte dte;
        private readonly FakeProject project;
        private readonly FakeProjectItems parent;
        private readonly string path;
        public readonly FakeProjectItems Items;
        public readonly FakeProperties PropertyList;
        public readonly ProjectItem Proxy;

        public FakeProjectItem(FakeDte dte, FakeProject project, FakeProjectItems parent, string path)
        {
            this.dte = dte;
            this.project = project;
            this.parent = parent;
            this.path = path;
            Items = new FakeProjectItems(dte, project, Name);
            PropertyList = new FakeProperties(dte, Name);
            Proxy = AutomationProxy.Create<ProjectItem>(this);
        }

        public string Name { get { return Path.GetFileName(path); } }
        public Project ContainingProject { get { return project.Proxy; } }
        /// <summary>
        /// This is the indexed property's accessor, written as a method. The index is ignored, and
        /// the item's one path is always returned.
        /// </summary>
        public string get_FileNames(short index) { return path; }
        public ProjectItems ProjectItems { get { return Items.Proxy; } }
        public Properties Properties { get { return PropertyList.Proxy; } }

        /// <summary>
        /// The file on disk is left as it is; only the list entry goes.
        /// </summary>
        public void Remove()
        {
            parent.List.Remove(this);
            dte.Log.WriteLine("  [vs] " + project.Name + ": remove " + Name);
        }
    }

    /// <summary>Properties of an item or a configuration; a property is made when first asked for.</summary>
    internal class FakeProperties
    {
        private readonly FakeDte dte;
        private readonly string owner;
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public readonly Properties Proxy;

        public FakeProperties(FakeDte dte, string owner)
        {
            this.dte = dte;
            this.owner = owner;
            Proxy = AutomationProxy.Create<Properties>(this);
        }

        /// <summary>
        /// Each call makes a new FakeProperty, but all of them share Values. A value set through
        /// one property object can be read through another with the same name.
        /// </summary>
        public Property Item(object index)
        {
            return AutomationProxy.Create<Property>(new FakeProperty(this, (string)index));
        }

        internal class FakeProperty
        {
            private readonly FakeProperties properties;
            private readonly string name;

            public FakeProperty(FakeProperties properties, string name)
            {
                this.properties = properties;
                this.name = name;
            }

            public object Value
            {
                // A property that was never set reads as null.
                get { object value; properties.Values.TryGetValue(name, out value); return value; }
                set
                {
                    // Each set replaces the stored value and is logged, e.g. "  [vs] App Debug:
                    // <name> = <value>".
                    properties.Values[name] = value;
                    properties.dte.Log.WriteLine("  [vs] " + properties.owner + ": " + name + " = " + value);
                }
            }
        }
    }
}
