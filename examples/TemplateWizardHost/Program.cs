// Plays Visual Studio's part for the Galbenia template wizard (part 008) on a solution in a
// temporary folder: a web project, then a new Silverlight project bound to it through the wizard's
// form, then a Silverlight item. Usage: mono TemplateWizardHost.exe [--screenshot file.png]
// With --screenshot, once the form shows, the screen is saved with ImageMagick's
// `import -window root` and the form's OK button is pressed (as a user would under Xvfb).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using Galbenia.VSI.Templates;
using Microsoft.VisualStudio.TemplateWizard;

namespace TemplateWizardHost
{
    /// <summary>
    /// Each run acts out three steps in order: an item added to the web project, then the App
    /// project, then an item added to App. Each step uses a fresh wizard and follows the wizard
    /// call order described below. Both projects live under one temporary solution folder, and that
    /// folder must be the start of every project path.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// This text is written as Web/Web.csproj. Its ProjectTypeGuids contain the same text as
        /// FakeProject.WebApplicationGuid, so ExtenderNames reports "WebApplication" for this
        /// project.
        /// </summary>
        private const string WebCsproj =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
            "<Project ToolsVersion=\"4.0\" DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\r\n" +
            "  <PropertyGroup>\r\n" +
            "    <ProjectGuid>{6F2E1C7A-0B1D-4E55-9C61-2A4B8D3E5F10}</ProjectGuid>\r\n" +
            "    <ProjectTypeGuids>{349c5851-65df-11da-9384-00065b846f21};{fae04ec0-301f-11d3-bf4b-00c04f79efbc}</ProjectTypeGuids>\r\n" +
            "    <OutputType>Library</OutputType>\r\n" +
            "    <RootNamespace>Web</RootNamespace>\r\n" +
            "    <AssemblyName>Web</AssemblyName>\r\n" +
            "  </PropertyGroup>\r\n" +
            "  <Import Project=\"$(MSBuildBinPath)\\Microsoft.CSharp.targets\" />\r\n" +
            "  <ProjectExtensions>\r\n" +
            "  </ProjectExtensions>\r\n" +
            "</Project>\r\n";

        /// <summary>
        /// This file is written next to Web.csproj before the web project is loaded, with an empty
        /// assemblies list under galbenia.web.
        /// </summary>
        private const string WebConfig =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
            "<configuration>\r\n" +
            "  <galbenia.web>\r\n" +
            "    <assemblies>\r\n" +
            "    </assemblies>\r\n" +
            "  </galbenia.web>\r\n" +
            "</configuration>\r\n";

        /// <summary>
        /// This text is written only after RunStarted for the new project. Its ProjectTypeGuids
        /// contain FakeProject.SilverlightGuid, so ExtenderNames gives "SilverlightProject".
        /// </summary>
        private const string AppCsproj =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
            "<Project ToolsVersion=\"4.0\" DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\r\n" +
            "  <PropertyGroup>\r\n" +
            "    <ProjectGuid>{0C3D5B8E-7A21-4F9E-8D4C-1B2A3E4F5D60}</ProjectGuid>\r\n" +
            "    <ProjectTypeGuids>{A1591282-1198-4647-A2B1-27E5FF5F6F3B};{fae04ec0-301f-11d3-bf4b-00c04f79efbc}</ProjectTypeGuids>\r\n" +
            "    <OutputType>Library</OutputType>\r\n" +
            "    <RootNamespace>App</RootNamespace>\r\n" +
            "    <AssemblyName>App</AssemblyName>\r\n" +
            "  </PropertyGroup>\r\n" +
            "</Project>\r\n";

        // An item template's own file, which the wizard then rewrites.
        private const string TemplateItem = "<Form xmlns=\"Galbenia.Windows.Controls\" />\r\n";

        [STAThread]
        private static int Main(string[] args)
        {
            // Any other argument list, such as no arguments or a bare "--screenshot", leaves
            // screenshot null, so nothing waits for the form or presses OK.
            string screenshot = args.Length == 2 && args[0] == "--screenshot" ? Path.GetFullPath(args[1]) : null;

            // The "N" format gives 32 hex digits with no dashes, and their first 8 make a new
            // folder name on each run. The folder is not deleted afterwards.
            string folder = Path.Combine(Path.GetTempPath(), "GalbeniaWizardExample-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Path.Combine(folder, "Web"));
            File.WriteAllText(Path.Combine(folder, "Web", "Web.csproj"), WebCsproj);
            File.WriteAllText(Path.Combine(folder, "Web", "Web.config"), WebConfig);
            Console.WriteLine("solution folder: " + folder);

            // FakeProject.UniqueName cuts Folder.Length + 1 characters off each project path, so
            // every project file must lie under this folder.
            FakeDte dte = new FakeDte(folder);
            dte.Log = Console.Out;
            // The project is loaded through the DTE proxy, as the wizard sees it. Web becomes the
            // first entry of ProjectList, which the next lookup relies on.
            dte.Proxy.Solution.AddFromFile(Path.Combine(folder, "Web", "Web.csproj"), false);

            // 1. Add New Item "Default.gspx" (web page template) to the web project.
            Console.WriteLine("1. new web item Default.gspx in Web");
            FakeProject web = dte.ProjectList[0];
            // No custom parameters are passed here, so unlike step 3 there is no
            // SilverlightProjectItem key.
            AddItem(dte, web, "Default.gspx", new Dictionary<string, string>());

            // 2. New Project "App" (Silverlight application template), added to the solution.
            Console.WriteLine("2. new Silverlight project App");
            IWizard wizard = new GalbeniaWizard();
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            replacements["$projectname$"] = "App";
            replacements["$safeprojectname$"] = "App";
            // The destination directory is the same App folder that appDir names below.
            replacements["$destinationdirectory$"] = Path.Combine(folder, "App");
            replacements["$solutiondirectory$"] = folder;
            // RunStarted runs before App.csproj or any App file exists on disk.
            wizard.RunStarted(dte.Proxy, replacements, WizardRunKind.AsNewProject, new object[0]);
            string appDir = Path.Combine(folder, "App");
            // An empty bin folder is created on disk; it is added to App's items below, next to
            // Main.gaml.
            Directory.CreateDirectory(Path.Combine(appDir, "bin"));
            File.WriteAllText(Path.Combine(appDir, "App.csproj"), AppCsproj);
            if (wizard.ShouldAddProjectItem(Path.Combine(appDir, "Main.gaml")))
            {
                File.WriteAllText(Path.Combine(appDir, "Main.gaml"), TemplateItem);
            }
            // App.csproj must already be on disk here, because FakeProject.ExtenderNames reads the
            // file whenever it is asked.
            dte.Proxy.Solution.AddFromFile(Path.Combine(appDir, "App.csproj"), false);
            // Single throws if no project, or more than one, is named App.
            FakeProject app = dte.ProjectList.Single(p => p.Name == "App");
            // Items.Add logs nothing, unlike AddFromFile, which is the call the wizard would make.
            app.Items.Add(Path.Combine(appDir, "Main.gaml"));
            app.Items.Add(Path.Combine(appDir, "bin"));
            if (screenshot != null)
            {
                // The timer is armed before ProjectFinishedGenerating. Its Tick only fires while a
                // message loop runs, such as a modal form's, because Main never calls
                // Application.Run.
                PressOkWhenShown(screenshot);
            }
            // The wizard gets App's project proxy, and then RunFinished ends this run.
            wizard.ProjectFinishedGenerating(app.Proxy);
            wizard.RunFinished();

            // 3. Add New Item "Orders.gaml" (Silverlight form template) to the Silverlight project.
            Console.WriteLine("3. new Silverlight item Orders.gaml in App");
            // AddItem copies this key into the replacements it gives RunStarted.
            Dictionary<string, string> custom = new Dictionary<string, string>();
            custom["SilverlightProjectItem"] = "true";
            AddItem(dte, app, "Orders.gaml", custom);

            Console.WriteLine("files:");
            // Ordinal sorting keeps the listing in the same order whatever the culture.
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                // Cutting folder.Length + 1 characters drops the folder and its separator, e.g.
                // ".../GalbeniaWizardExample-1a2b3c4d/App/Main.gaml" becomes "App/Main.gaml".
                Console.WriteLine("  " + file.Substring(folder.Length + 1) + " (" + new FileInfo(file).Length + " bytes)");
            }
            // The method reaches this line only when no call above has thrown; any exception ends
            // the program without it.
            return 0;
        }

        /// <summary>What Visual Studio does for an item template with this wizard, in its order.</summary>
        private static void AddItem(FakeDte dte, FakeProject project, string fileName, Dictionary<string, string> customParameters)
        {
            // Each item gets its own wizard, so no state carries over from an earlier run.
            IWizard wizard = new GalbeniaWizard();
            // The custom parameters are copied, so the caller's dictionary stays unchanged. The
            // three keys set below override any key of the same name. For "Orders.gaml" in App:
            // $rootname$ is "Orders.gaml", $safeitemname$ is "Orders" and $rootnamespace$ is
            // "App".
            Dictionary<string, string> replacements = new Dictionary<string, string>(customParameters);
            replacements["$rootname$"] = fileName;
            replacements["$safeitemname$"] = Path.GetFileNameWithoutExtension(fileName);
            replacements["$rootnamespace$"] = project.Name;
            wizard.RunStarted(dte.Proxy, replacements, WizardRunKind.AsNewItem, new object[0]);

            // The item goes next to the project file, e.g. <folder>/Web/Default.gspx.
            string path = Path.Combine(Path.GetDirectoryName(project.FileName), fileName);
            // If the wizard declines, no file is written and no item is added.
            // ProjectItemFinishedGenerating and BeforeOpeningFile are skipped, but RunFinished is
            // still called.
            if (wizard.ShouldAddProjectItem(path))
            {
                File.WriteAllText(path, TemplateItem);
                // The wizard gets the proxy of the FakeProjectItem, not the model object itself.
                ProjectItem item = project.Items.Add(path).Proxy;
                wizard.ProjectItemFinishedGenerating(item);
                wizard.BeforeOpeningFile(item);
            }
            wizard.RunFinished();
        }

        /// <summary>Under Xvfb: saves the screen once the wizard's form shows, lists what it shows, then presses its OK button.</summary>
        private static void PressOkWhenShown(string screenshot)
        {
            // This is the Windows Forms timer, so Tick runs on the UI thread, inside whatever
            // message loop the form runs.
            Timer timer = new Timer();
            // The timer polls once a second until a form is visible.
            timer.Interval = 1000;
            timer.Tick += delegate
            {
                // When no open form is visible yet, the handler returns and waits for the next
                // tick.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // The timer stops before the slow work below, so the form is handled only once.
                timer.Stop();
                Console.WriteLine("  [user] form \"" + form.Text + "\" shows:");
                // Only the form's direct children are listed; controls nested inside containers
                // are not.
                foreach (Control control in form.Controls)
                {
                    ComboBox combo = control as ComboBox;
                    Console.WriteLine("    " + control.GetType().Name + " " + control.Name + " \"" + control.Text + "\""
                        + (combo != null ? " items: " + String.Join(", ", combo.Items.Cast<object>()) : ""));
                }
                // WaitForExit blocks the UI thread until import is done, so the screen is captured
                // before OK is pressed. If "import" cannot be started, Process.Start throws.
                System.Diagnostics.Process.Start("import", "-window root \"" + screenshot + "\"").WaitForExit();
                Console.WriteLine("  [user] screenshot " + screenshot + "; presses OK");
                ((Button)form.Controls.Find("btnOk", false)[0]).PerformClick();
            };
            timer.Start();
        }
    }
}
