/*
 * GalbeniaWizard runs against a FakeDte whose solution lives in a fresh temporary folder.
 * AddProject writes a minimal .csproj with the given properties and registers it. AddItem creates
 * an empty item file and drives the wizard through the same calls Visual Studio makes for an item
 * template. The tests check the generated files' encodings and contents, the items nested under
 * the new item, and the build properties set on them. The last test checks that a new project
 * loses its bin folder item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EnvDTE;
using Galbenia.VSI.Templates;
using Microsoft.VisualStudio.TemplateWizard;
using TemplateWizardHost;
using VSLangProj;
using Xunit;

namespace Galbenia.VSI.Templates.Tests
{
    public class GalbeniaWizardTests : IDisposable
    {
        /// <summary>
        /// The project type GUID placed in ProjectTypeGuids of the web projects created below.
        /// </summary>
        private const string WebGuid = "{349c5851-65df-11da-9384-00065b846f21}";
        /// <summary>
        /// Generated page, script and C# files are read back with this encoding.
        /// </summary>
        private static readonly Encoding Gb2312 = Encoding.GetEncoding("gb2312");
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder, which
        /// Dispose deletes with all its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "galbenia-wizard-" + Guid.NewGuid().ToString("N"));
        private readonly FakeDte dte;

        public GalbeniaWizardTests()
        {
            dte = new FakeDte(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private FakeProject AddProject(string name, string properties)
        {
            string file = Path.Combine(folder, name, name + ".csproj");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The properties text is inserted unchanged into the single PropertyGroup.
            File.WriteAllText(file, "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup>" + properties + "</PropertyGroup></Project>");
            dte.Proxy.Solution.AddFromFile(file, false);
            // The last project in the list is the one AddFromFile just registered.
            return dte.ProjectList.Last();
        }

        // Visual Studio's order for an item template: RunStarted, the template's file added, ProjectItemFinishedGenerating.
        private FakeProjectItem AddItem(FakeProject project, string relativePath, Dictionary<string, string> replacements)
        {
            string path = Path.Combine(Path.GetDirectoryName(project.FileName), relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // An empty file stands where the template would write its output, so the wizard finds
            // the item on disk.
            File.WriteAllText(path, "");
            // The wizard sees the file name with its extension, such as Hello.gspx.
            replacements["$rootname$"] = Path.GetFileName(path);
            IWizard wizard = new GalbeniaWizard();
            wizard.RunStarted(dte.Proxy, replacements, WizardRunKind.AsNewItem, new object[0]);
            FakeProjectItem item = project.Items.Add(path);
            wizard.ProjectItemFinishedGenerating(item.Proxy);
            return item;
        }

        [Fact]
        public void WebItemInAFolderGetsPageScriptAndCodeInGb2312()
        {
            FakeProject web = AddProject("Web", "");

            // The item sits in the Pages folder, so the namespace and type names gain .Pages, and
            // ActionType carries the script path relative to the project.
            FakeProjectItem gspx = AddItem(web, Path.Combine("Pages", "Hello.gspx"), new Dictionary<string, string>());

            string dir = Path.Combine(folder, "Web", "Pages");
            byte[] page = File.ReadAllBytes(Path.Combine(dir, "Hello.gspx"));
            Assert.Contains("Title=\"标题\" ActionType=\"Web.Pages.HelloAction, Pages/Hello.js\"", Gb2312.GetString(page));
            // The decoded text differs from a UTF-8 decoding, which shows the page with its
            // non-ASCII title was written in GB2312.
            Assert.NotEqual(Gb2312.GetString(page), Encoding.UTF8.GetString(page));
            string js = File.ReadAllText(Path.Combine(dir, "Hello.js"), Gb2312);
            Assert.StartsWith("/// <reference path=\"../docs/galbenia-vsdoc.js\" />", js);
            Assert.Contains("Web.Pages.HelloAction.registerClass('Web.Pages.HelloAction', Sys.UI.PageAction);", js);
            string cs = File.ReadAllText(Path.Combine(dir, "Hello.cs"), Gb2312);
            Assert.Contains("namespace Web.Pages\r\n{\r\n    public class Hello : Page", cs);

            // The code and script files are nested under the page in this order. Only the page and
            // the script become embedded resources, while the code file gets no properties.
            Assert.Equal(new[] { "Hello.cs", "Hello.js" }, gspx.Items.List.Select(i => i.Name));
            Assert.Equal(prjBuildAction.prjBuildActionEmbeddedResource, gspx.PropertyList.Values["BuildAction"]);
            Assert.Equal(prjBuildAction.prjBuildActionEmbeddedResource, gspx.Items.List[1].PropertyList.Values["BuildAction"]);
            Assert.Empty(gspx.Items.List[0].PropertyList.Values);
        }

        [Fact]
        public void SilverlightItemGetsUtf8FormAndActionOnTheBoundWebProjectsService()
        {
            FakeProject app = AddProject("App", "");
            // The web project is bound to App through SilverlightApplicationList, using a relative
            // path to App.csproj, and its RootNamespace is Site.
            AddProject("Web", "<ProjectTypeGuids>" + WebGuid + "</ProjectTypeGuids><RootNamespace>Site</RootNamespace>"
                + "<SilverlightApplicationList>{0C3D5B8E-7A21-4F9E-8D4C-1B2A3E4F5D60}|" + Path.Combine("..", "App", "App.csproj") + "|ClientBin|False</SilverlightApplicationList>");

            // The SilverlightProjectItem replacement switches the wizard to the form, action and
            // service output.
            FakeProjectItem gaml = AddItem(app, "Orders.gaml", new Dictionary<string, string> { { "SilverlightProjectItem", "True" } });

            byte[] form = File.ReadAllBytes(Path.Combine(folder, "App", "Orders.gaml"));
            // The form starts with the UTF-8 byte order mark, while the code files below stay in
            // GB2312.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, form.Take(3));
            Assert.StartsWith("<Form xmlns=\"Galbenia.Windows.Controls\" Title=\"标题\" ActionType=\"OrdersAction\">", Encoding.UTF8.GetString(form, 3, form.Length - 3));
            string cs = File.ReadAllText(Path.Combine(folder, "App", "Orders.cs"), Gb2312);
            Assert.Contains("using Site.Proxy;\r\n\r\nnamespace App\r\n{\r\n    public partial class OrdersAction : PageAction<OrdersForm, OrdersServiceProxy>", cs);
            // The service is written into the bound web project and takes its RootNamespace, Site,
            // rather than the project name.
            string service = File.ReadAllText(Path.Combine(folder, "Web", "OrdersService.cs"), Gb2312);
            Assert.Contains("namespace Site\r\n{\r\n    public class OrdersService : PageService", service);

            // Only the action code is nested under the form. The service file goes to the web
            // project instead.
            Assert.Equal("Orders.cs", gaml.Items.List.Single().Name);
            Assert.Equal("Form", gaml.PropertyList.Values["ItemType"]);
            Assert.Equal("MSBuild:FormCompilePass1", gaml.PropertyList.Values["CustomTool"]);
        }

        [Fact]
        public void NewProjectLosesItsBinFolderItemAndMayHaveNone()
        {
            FakeProject web = AddProject("Web", "<ProjectTypeGuids>" + WebGuid + "</ProjectTypeGuids>");
            web.Items.Add(Path.Combine(folder, "Web", "bin"));
            web.Items.Add(Path.Combine(folder, "Web", "Default.gspx"));
            IWizard wizard = new GalbeniaWizard();

            // The second call finds no bin item and must leave the remaining item in place.
            wizard.ProjectFinishedGenerating(web.Proxy);
            wizard.ProjectFinishedGenerating(web.Proxy);

            Assert.Equal("Default.gspx", web.Items.List.Single().Name);
        }
    }
}
