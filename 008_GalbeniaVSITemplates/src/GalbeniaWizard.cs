/*
 * Expands Visual Studio item and project templates into working Galbenia pages by writing
 * companion source files, adding them to the project and setting their build properties.
 * RunStarted runs first and records the base file name and the template kind in instance fields.
 * ProjectItemFinishedGenerating then uses those fields to pick one of three generators: a plain
 * web page (.gspx, .js, .cs), a database query page, or a Silverlight form (.gaml, .cs) with an
 * optional web service. ProjectFinishedGenerating handles whole Silverlight projects and binds
 * them to a chosen web project by editing its project file, .user file and Web.config. All
 * generated text goes through SaveCodeToFile, which picks the encoding from the file extension.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TemplateWizard;
using EnvDTE;
using VSLangProj;

namespace Galbenia.VSI.Templates
{
    /// <summary>
    /// One instance serves one template run, and the fields set in RunStarted steer the later
    /// callbacks, so the order of the IWizard calls matters.
    /// </summary>
    public class GalbeniaWizard : IWizard
    {

        #region 调试帮助方法

        /// <summary>调试信息输出，当前为空实现</summary>
        private static void DebugMsg(string message)
        {
        }

        #endregion

        #region 字段及常量

        /// <summary>
        /// Base name for every generated file and class, taken from $rootname$ without its
        /// extension; it stays "Default" when the template supplies no root name.
        /// </summary>
        private string inputFilename = String.Empty;
        /// <summary>
        /// At most one of these two flags is set: RunStarted returns as soon as the database flag
        /// is set, so the Silverlight check only runs when that parameter is absent. When neither
        /// is set, the plain web generator runs.
        /// </summary>
        private bool isWebDbProjectItem = false;
        private bool isSilverlightProjectItem = false;

        // 文件扩展名常量
        private const string cGspx = ".gspx";
        /// <summary>
        /// Each extension is appended to the base name to build file paths; cGaml and cUser also
        /// decide the encoding in SaveCodeToFile.
        /// </summary>
        private const string cGaml = ".gaml";
        private const string cCs = ".cs";
        private const string cJs = ".js";
        private const string cUser = ".user";

        #endregion

        #region 公用代码文件操作方法

        // 保存文本文件
        private static void SaveCodeToFile(string fileName, string code)
        {
            // 对于 .gaml 文件 和 .user 文件采用 UTF-8 编码，其他采用 gb2312 编码
            Encoding encoding = Encoding.GetEncoding(!(fileName.EndsWith(cGaml) || fileName.EndsWith(cUser)) ? "gb2312" : "utf-8");
            // Passing false for append overwrites any existing file, and the using block flushes
            // and closes it. .gaml and .user files are written as UTF-8 and every other file as
            // gb2312, which matches the gb2312 declaration in the generated .gspx headers.
            // EndsWith is case-sensitive, so a file ending in ".GAML" would get gb2312.
            using (StreamWriter writer = new StreamWriter(fileName, false, encoding))
            {
                writer.Write(code);
            }
        }

        // 修改该文件的生成操作为嵌入的资源
        private static void ResetWebBuildAction(ProjectItem projectItem)
        {
            // 获取文件的属性集合
            Property prop = projectItem.Properties.Item("BuildAction");
            // Used for .gspx and .js items only; the .cs files keep their default build action, so
            // they still compile.
            prop.Value = prjBuildAction.prjBuildActionEmbeddedResource;
        }

        /// <summary>设置 Silverlight 项目的项类型</summary>
        private static void ResetSilverlightBuildAction(ProjectItem projectItem)
        {
            // 获取文件的属性集合
            Property prop = projectItem.Properties.Item("ItemType");
            // The null checks let the method run on items that lack either property. When both
            // exist, the item is marked as a Form and given the FormCompilePass1 custom tool.
            if (prop != null)
            {
                prop.Value = "Form";
            }
            prop = projectItem.Properties.Item("CustomTool");
            if (prop != null)
            {
                prop.Value = "MSBuild:FormCompilePass1";
            }
        }
        /// <summary>获得项所在的命名空间</summary>
        private static string GetItemNamespace(string rootNameSpace, string projectPath, string itemPath)
        {
            // Turns the item's folder below the project into dotted namespace parts. Example: root
            // "Web", projectPath "C:\p", itemPath "C:\p\Pages\Admin" gives Substring(5, 11) =
            // "Pages\Admin", so the result is "Web.Pages.Admin". itemPath must start with
            // projectPath plus one separator, and Equals is ordinal, so both paths need the same
            // casing. Folder names are used verbatim.
            return projectPath.Equals(itemPath)
                ? rootNameSpace
                : rootNameSpace + "." + itemPath.Substring(projectPath.Length + 1, itemPath.Length - 1 - projectPath.Length).Replace("\\", ".");
        }

        /// <summary>获取项所在层次</summary>
        private int GetItemDirDepth(string projectPath, string itemPath)
        {
            // Counts folder levels below the project. "Pages\Admin" gives 2 and the project root
            // gives 0. GetDocPath uses the count to climb back up from the page.
            if (projectPath.Equals(itemPath)) return 0;
            string itemOppositePath = itemPath.Substring(projectPath.Length + 1, itemPath.Length - 1 - projectPath.Length);
            return itemOppositePath.Split('\\').Length;
        }

        /// <summary>获取项相对于项目文件的路径</summary>
        private static string GetItemOppositePath(string projectPath, string itemPath)
        {
            // Same relative part as GetItemNamespace, but with forward slashes and a trailing
            // slash. For example, "Pages\Admin" becomes "Pages/Admin/", and the root gives "". It
            // prefixes the .js file name in the page's ActionType.
            return projectPath.Equals(itemPath)
                ? String.Empty
                : itemPath.Substring(projectPath.Length + 1, itemPath.Length - 1 - projectPath.Length).Replace("\\", "/") + "/";
        }

        /// <summary>生成带数据库查询表字段的 .gspx 文件内容</summary>
        private static void GenerateWebQueryGspxFile(string fileName, string ns, string className, string itemOppositePath, string tableName, string fieldNames)
        {
            // Each comma-separated name becomes one column. Names are not trimmed, so "a, b"
            // yields " b". An empty string still yields one column with an empty name, because
            // Split returns a single empty element.
            string[] fieldList = fieldNames.Split(',');

            // Example: ns "Web.Pages", className "Orders" and path "Pages/" give
            // ActionType="Web.Pages.OrdersAction, Pages/Orders.js". This is the same class name
            // the .js file registers. The table name becomes the page Title without XML escaping.
            string da = "<?xml version=\"1.0\" encoding=\"gb2312\" ?>\r\n"
                        + "<Page xmlns=\"Galbenia.UI\" Title=\"{0}\" ActionType=\"{1}.{2}Action, {3}{2}.js\">\r\n".Replace("{0}", tableName).Replace("{1}", ns).Replace("{2}", className).Replace("{3}", itemOppositePath)
                        + "  <Grid ID=\"grid\" DataSource=\"${list}\" Pager=\"Bottom\">\r\n";

            for (int i = 0; i < fieldList.Length; i++)
            {
                // Caption and DataField both take the raw field name, so the grid shows database
                // column names as headers.
                da += String.Format("    <TextColumn Caption=\"{0}\" DataField=\"{0}\" />\r\n", fieldList[i]);
            }

            da += "  </Grid>\r\n</Page>\r\n";

            SaveCodeToFile(fileName, da);
        }

        #endregion

        #region ASP.NET Web 程序采用的方法

        /// <summary>生成带数据库查询模板的 Web 后台程序</summary>
        private static void GenerateWebQueryCsFile(string fileName, string ns, string className, string tableName)
        {
            // Literal braces in the template force the use of Replace. The generated page reads
            // the "GalbeniaDbConn" connection string and pages through a select on the chosen
            // table.
            string cs = "using System;\r\nusing System.Data;\r\nusing System.Configuration;\r\nusing Galbenia.Web.Script;\r\n\r\nnamespace {0}\r\n{\r\n    public class {1} : DbPage\r\n    {\r\n        public override void Initialize()\r\n        {\r\n            base.Initialize();\r\n            ConnectionString = ConfigurationManager.ConnectionStrings[\"GalbeniaDbConn\"].ConnectionString;\r\n            Context[\"list\"] = new CustomerListPagerDataSource(ConnectionString);\r\n        }\r\n\r\n        private class CustomerListPagerDataSource : DbPagerDataSource\r\n        {\r\n            public CustomerListPagerDataSource(string connectionString)\r\n                : base(connectionString)\r\n            {\r\n            }\r\n\r\n            protected override DataTable DoQuery(DbHelper dbHelper)\r\n            {\r\n                return dbHelper.ExecuteSQL(\"select * from [{2}] \");\r\n            }\r\n        }\r\n    }\r\n}\r\n";

            // The output stores its data source under Context["list"], which is the ${list} that
            // the query .gspx grid binds to. The nested data source class is always named
            // CustomerListPagerDataSource, whatever className is.
            cs = cs.Replace("{0}", ns);
            cs = cs.Replace("{1}", className);
            cs = cs.Replace("{2}", tableName);

            SaveCodeToFile(fileName, cs);
        }

        /// <summary>生成 .js 文件的内容</summary>
        private static void GenerateWebJsFile(string fileName, string ns, string parentName, int dirDepth)
        {
            // At depth 0 GetDocPath returns null, and String.Format renders null as an empty
            // string. A root page therefore references "docs/galbenia-vsdoc.js", and a page two
            // folders deep references "../../docs/galbenia-vsdoc.js".
            string docPath = GetDocPath(dirDepth);
            string js = string.Format("/// <reference path=\"{0}docs/galbenia-vsdoc.js\" />\r\n\r\n", docPath);
            // The JavaScript bodies contain literal braces, so the placeholders are filled with
            // Replace rather than String.Format. The script registers {ns}.{name}Action, derived
            // from Sys.UI.PageAction, which is the type the .gspx ActionType names.
            js += "Type.registerNamespace('{0}'); \r\n\r\n{0}.{1}Action = function() {  \r\n    {0}.{1}Action.initializeBase(this);  \r\n}\r\n\r\n{0}.{1}Action.prototype = {  \r\n    initialize: function() {  \r\n        {0}.{1}Action.callBaseMethod(this, 'initialize');  \r\n    },\r\n\r\n    dispose: function() {  \r\n        {0}.{1}Action.callBaseMethod(this, 'dispose');  \r\n    },\r\n\r\n    doButton1Click: function(sender) {\r\n        \r\n    }\r\n}\r\n{0}.{1}Action.registerClass('{0}.{1}Action', Sys.UI.PageAction);\r\n";

            js = js.Replace("{0}", ns).Replace("{1}", parentName);

            SaveCodeToFile(fileName, js);
        }

        /// <summary>根据给定目录深度获取相对于页面的文档路径</summary>
        private static string GetDocPath(int dirDepth)
        {
            // Builds one "../" per level. Appending to the null start gives "../" on the first
            // pass, so depth 3 yields "../../../". Depth 0 or below returns null, which callers
            // only pass through String.Format.
            if (dirDepth == 0) return null;
            string askew = null;
            for (int i = 0; i < dirDepth; i++)
            {
                askew += "../";
            }
            return askew;
        }

        /// <summary>生成 .cs 文件的内容</summary>
        private static void GenerateWebCsFile(string fileName, string ns, string className)
        {
            // The page class inherits Page and only overrides Initialize. Unlike the query
            // variant, it is built by concatenation, because only ns and className vary.
            string cs = "using System;\r\nusing Galbenia.Web.Script;\r\nusing Galbenia.Web.Ajax;\r\n\r\nnamespace " + ns + "\r\n{\r\n    public class " + className + " : Page\r\n    {\r\n        public override void Initialize()\r\n        {\r\n            base.Initialize();\r\n        }\r\n    }\r\n}\r\n";

            SaveCodeToFile(fileName, cs);
        }

        #endregion

        #region Silverlight 程序采用的方法

        /// <summary>生成 .cs 文件的内容</summary>
        private static void GenerateSilverlightCsFile(string fileName, string ns, string className, string webServerProxyNamespace)
        {
            // Both stay null when there is no web project, and concatenating null adds nothing. In
            // that case the output has no extra using line and only one generic argument. Example:
            // className "Main" with proxy namespace "Web.Proxy" adds "using Web.Proxy;" and gives
            // PageAction<MainForm, MainServiceProxy>.
            string webServerProxyString = null, webServiceClassString = null;
            if (webServerProxyNamespace != null)
            {
                webServerProxyString = String.Format("using {0};\r\n", webServerProxyNamespace);
                webServiceClassString = String.Format(", {0}ServiceProxy", className);
            }

            // The placeholders are replaced after concatenation, so the {1} inside the template
            // becomes className everywhere. The appended service string already contains the real
            // class name.
            string cs = "using System;\r\nusing System.Collections;\r\nusing System.ComponentModel;\r\nusing Galbenia.Collections;\r\nusing Galbenia.Common;\r\nusing Galbenia.Windows.Common;\r\nusing Galbenia.Windows.Controls;\r\n"
                + webServerProxyString
                + "\r\n"
                + "namespace {0}\r\n{\r\n    public partial class {1}Action : PageAction<{1}Form" + webServiceClassString + ">\r\n    {\r\n        public override void Initialize()\r\n        {\r\n            base.Initialize();\r\n        }\r\n    }\r\n}\r\n";

            cs = cs.Replace("{0}", ns);
            cs = cs.Replace("{1}", className);

            SaveCodeToFile(fileName, cs);
        }

        /// <summary>生成 .gspx 文件的内容</summary>
        private void GenerateWebGspxFile(string fileName, string ns, string className, string itemOppositePath)
        {
            // String.Format works here because this template has no literal braces. The three
            // arguments become the namespace, the class name and the relative folder in front of
            // the .js file.
            string gspx = "<?xml version=\"1.0\" encoding=\"gb2312\" ?>\r\n"
                        + "<Page xmlns=\"Galbenia.UI\" Title=\"标题\" ActionType=\"{0}.{1}Action, {2}{1}.js\">\r\n"
                        + "  <VPanel>\r\n"
                        + "    <Label FontSize=\"32\" BoldFont=\"true\" Text=\"我新建的 Galbenia 表单\" />\r\n"
                        + "  </VPanel>\r\n"
                        + "</Page>";
            gspx = String.Format(gspx, ns, className, itemOppositePath);

            SaveCodeToFile(fileName, gspx);
        }

        /// <summary>生成 .gaml 文件的内容</summary>
        private static void GenerateSilverlightGamlFile(string fileName, string className)
        {
            // The form's ActionType is only "{className}Action", without a namespace, unlike the
            // .gspx ActionType.
            string gaml = "<Form xmlns=\"Galbenia.Windows.Controls\" Title=\"标题\" ActionType=\"{0}Action\">\r\n"
                        + "  <VPanel>\r\n"
                        + "    <Label FontSize=\"32\" BoldFont=\"true\" Text=\"我新建的 Galbenia 表单\" />\r\n"
                        + "  </VPanel>\r\n"
                        + "</Form>";
            gaml = String.Format(gaml, className);

            SaveCodeToFile(fileName, gaml);
        }

        #endregion

        /// <summary>生成相关文件，适用于 Web 普通程序</summary>
        private void GenerateWebProjectItem(ProjectItem gspxItem, string fileName)
        {
            // Plain web flow: find the item's folder and namespace, write the three files, nest
            // the .cs and .js files under the .gspx item, then set build actions.
            Project project = gspxItem.ContainingProject;
            // 添加到项目的根目录路径
            string projectPath = Path.GetDirectoryName(project.FullName);
            // FileNames is 1-based in the automation model, so index 1 is the item's own file on
            // disk.
            string itemPath = Path.GetDirectoryName(gspxItem.get_FileNames(1));
            string ns = GetItemNamespace(project.Name, projectPath, itemPath);
            int dirDepth = GetItemDirDepth(projectPath, itemPath);

            // 建立三个文件路径
            string gspx = Path.Combine(itemPath, fileName + cGspx);
            string js = Path.Combine(itemPath, fileName + cJs);
            string cs = Path.Combine(itemPath, fileName + cCs);

            // 建立三个文件
            GenerateWebGspxFile(gspx, ns, fileName, GetItemOppositePath(projectPath, itemPath));
            // Writes fileName.gspx in the item's folder. When the template item carries that same
            // name, its content is replaced by the generated page.
            GenerateWebJsFile(js, ns, fileName, dirDepth);
            GenerateWebCsFile(cs, ns, fileName);

            // 使三个文件并列显示
            ProjectItem csProjectItem = gspxItem.ProjectItems.AddFromFile(cs);
            // Adding through gspxItem.ProjectItems nests the .cs and .js files under the .gspx
            // item in Solution Explorer instead of listing them beside it.
            ProjectItem jsProjectItem = gspxItem.ProjectItems.AddFromFile(js);

            // 修改各自文件的生成操作
            ResetWebBuildAction(gspxItem);
            // Only the .gspx and .js items become embedded resources; the .cs file stays a
            // compiled source file.
            ResetWebBuildAction(jsProjectItem);
        }

        /// <summary>生成相关文件，适用于 Silverlight 程序</summary>
        private void GenerateSilverlightProjectItem(ProjectItem gamlItem, string fileName)
        {
            // Silverlight item flow: if a web project is bound, the web service is created first,
            // because its namespace decides what the generated action class uses and derives from.
            Project project = gamlItem.ContainingProject;
            string projectPath = Path.GetDirectoryName(project.FullName);
            string itemPath = Path.GetDirectoryName(gamlItem.get_FileNames(1));

            // 获取 Silverlight 项目的根命名空间
            string ns = GetItemNamespace(project.Name, projectPath, itemPath);

            // 建立文件路径
            string gaml = Path.Combine(itemPath, fileName + cGaml);
            string cs = Path.Combine(itemPath, fileName + cCs);

            // 查找绑定的 Web 项目，如果存在则建立必须的 Web Service Proxy，并返回其命名空间
            string webProjectRootNsapce = null;
            // The helper returns the bound web project and, through the out argument, its root
            // namespace. A null project means no binding, so no service is created and the action
            // is generated without a proxy.
            Project webProject = WizardHelper.FindWebProject(gamlItem.ContainingProject, out webProjectRootNsapce);
            string webServerProxyNamespace = null;
            if (webProject != null)
            {
                webServerProxyNamespace = GenerateSilverlightWebService(projectPath, itemPath, fileName, webProject, webProjectRootNsapce);
            }

            // 建立两个文件
            GenerateSilverlightGamlFile(gaml, fileName);
            // webServerProxyNamespace is still null here when no web project was found, which
            // drops the proxy using line and generic argument.
            GenerateSilverlightCsFile(cs, ns, fileName, webServerProxyNamespace);

            // 使文件并列显示
            gamlItem.ProjectItems.AddFromFile(cs);

            // 修改各自文件的生成操作
            ResetSilverlightBuildAction(gamlItem);

            // 编译项目以消除所有错误
            WizardHelper.BuildProject(gamlItem.ContainingProject);
        }

        // 根据 Silverlight 所在项目返回其绑定的 Web 项目的根命名空间
        private static string GenerateSilverlightWebService(string projectPath, string itemPath, string fileName, Project webProject, string webRootNamespace)
        {
            // Starts from the web project's root namespace and extends it with the Silverlight
            // item's folders, so the service mirrors the client's folder layout.
            string ns = webRootNamespace;

            // 路径是类的命名层次空间
            string askew = GetItemOppositePath(projectPath, itemPath).Replace('/', '\\');
            // Example: askew "Pages\Admin\" loses its trailing backslash and becomes
            // ".Pages.Admin", so "Web" turns into "Web.Pages.Admin". At the project root askew is
            // "", and appending null leaves ns unchanged.
            ns += String.IsNullOrEmpty(askew) ? null : String.Concat('.', askew.Substring(0, askew.Length - 1).Replace('\\', '.'));

            // 建立服务文件目录
            string webProjectDir = Path.GetDirectoryName(webProject.FileName);
            // Combining with an empty askew yields the web project folder itself, so root-level
            // items put their service at the web root.
            string serviceDir = Path.Combine(webProjectDir, askew);

            // 为生成的文件建立目录
            if (!Directory.Exists(serviceDir))
            {
                // CreateDirectory also creates any missing parent folders, so a deep item path
                // works in one call.
                Directory.CreateDirectory(serviceDir);
            }

            // 建立 cs 文件
            string serviceFileName = fileName + "Service";
            string csFileName = Path.Combine(serviceDir, serviceFileName + cCs);
            // The service class is named fileName + "Service". The Silverlight action refers to
            // fileName + "ServiceProxy" in the namespace returned below.
            GenerateSilverlightWebServiceCsFile(csFileName, ns, serviceFileName);

            // 添加文件项到项目中
            webProject.ProjectItems.AddFromFile(csFileName);

            // 自动生成代码需要自动编译以起作用
            WizardHelper.BuildProject(webProject);

            // Example: "Web.Pages.Admin" returns "Web.Pages.Admin.Proxy", which
            // GenerateSilverlightCsFile turns into a using line.
            return ns + ".Proxy";
        }

        // 生成 Silverlight 的 Web 服务包装 .cs 文件内容
        private static void GenerateSilverlightWebServiceCsFile(string filename, string ns, string className)
        {
            // The service class derives from PageService and only overrides Initialize; ns already
            // includes the folder parts.
            string cs = "using System;\r\nusing System.Data;\r\nusing Galbenia.Web.Script;\r\nusing Galbenia.Web.Ajax;\r\n\r\nnamespace " + ns + "\r\n{\r\n    public class " + className + " : PageService\r\n    {\r\n        public override void Initialize()\r\n        {\r\n            base.Initialize();\r\n        }\r\n    }\r\n}\r\n";

            SaveCodeToFile(filename, cs);
        }

        // 生成数据库相关文件
        private void GenerateWebDbProjectItem(ProjectItem gspxItem, string fileName)
        {
            // Database flow: the dialog must save a configuration before any file is written.
            // Otherwise the item the template added is removed again.
            Project project = gspxItem.ContainingProject;

            // 获取项所在路径
            string itemPath = Path.GetDirectoryName(gspxItem.get_FileNames(1));
            // 项目文件夹路径
            string projectPath = Path.GetDirectoryName(project.FullName);

            // 需要建立四个文件
            string gspx = Path.Combine(itemPath, fileName + cGspx);
            string cs = Path.Combine(itemPath, fileName + cCs);
            string js = Path.Combine(itemPath, fileName + cJs);
            // web.config is expected at the project root; the dialog reads its existing connection
            // settings from there.
            string webConfigFile = projectPath + "\\web.config";

            // 命名空间
            string ns = GetItemNamespace(project.Name, projectPath, itemPath);

            // 文件所在目录相对于 Web 目录的深度
            int dirDepth = GetItemDirDepth(projectPath, itemPath);

            // ShowDialog blocks until the user closes the form. TableName and FieldNames are read
            // from the form afterwards.
            GalbeniaDbWizardForm dbWizardForm = new GalbeniaDbWizardForm();
            dbWizardForm.LoadParamsFromFile(webConfigFile);
            dbWizardForm.ShowDialog();

            if (dbWizardForm.IsConfigSaved)
            {
                // 生成 .js 文件
                GenerateWebJsFile(js, ns, fileName, dirDepth);

                // 生成 .cs 文件
                GenerateWebQueryCsFile(cs, ns, fileName, dbWizardForm.TableName);

                // 生成 .gspx 文件
                GenerateWebQueryGspxFile(gspx, ns, fileName, GetItemOppositePath(projectPath, itemPath), dbWizardForm.TableName, dbWizardForm.FieldNames);

                // If no item was passed in, the written .gspx file is added at the project root,
                // so the nesting below has a parent.
                if (gspxItem == null)
                {
                    gspxItem = project.ProjectItems.AddFromFile(gspx);
                }

                // 使三个文件并列显示
                ProjectItem csProjectItem = gspxItem.ProjectItems.AddFromFile(cs);
                // The .cs and .js files are nested under the .gspx item, as in the plain web flow.
                ProjectItem jsProjectItem = gspxItem.ProjectItems.AddFromFile(js);

                // 修改各自文件的生成操作
                ResetWebBuildAction(gspxItem);
                ResetWebBuildAction(jsProjectItem);
            }
            else // 数据库未设置
            {
                // 删除当前添加的项
                if (gspxItem != null)
                {
                    // Cancelling removes the template item from the project and deletes the .gspx
                    // file, so no half-built page is left behind.
                    gspxItem.Remove();
                }
                // 删除当前添加的文件
                if (File.Exists(gspx))
                {
                    File.Delete(gspx);
                }
            }
        }

        /// <summary>建立 Silverlight 程序</summary>
        private static void GenerateSilverlightProject(Project silverlightProject)
        {
            // Whole-project flow for Silverlight. The web project stays null unless the user picks
            // one and confirms with OK.
            Project webProject = null;

            // 选择绑定 Web 工程的窗口
            Solution sln = silverlightProject.DTE.Solution;
            Galbenia.VSI.Templates.Wizard.GalbeniaSilverlightWizardForm wizardForm = new Galbenia.VSI.Templates.Wizard.GalbeniaSilverlightWizardForm(sln);
            // Any result other than OK, or a null selection, skips all the web-side steps below.
            if (wizardForm.ShowDialog() == DialogResult.OK)
            {
                string selectedProjectUniqueName = wizardForm.SelectedProjectUniqueName;
                if (selectedProjectUniqueName != null)
                {
                    // Projects.Item is looked up by the unique name the dialog returns.
                    webProject = sln.Projects.Item(selectedProjectUniqueName);
                }
            }

            // Without a chosen web project the main action is still generated, only without a
            // service proxy.

            string itemName = "Main";
            // The project template is expected to contain Main.gaml at its root; "Main" is also
            // the class and file base name used below.
            ProjectItem gamlItem = silverlightProject.ProjectItems.Item(itemName + cGaml);

            string projectPath = Path.GetDirectoryName(silverlightProject.FileName);
            string ns = silverlightProject.Name;

            string cs = Path.Combine(projectPath, itemName + cCs);

            string binPath = Path.Combine(projectPath, "bin");
            string webServerProxyNamespace = null;

            // 项目是和 Web 项目一起创建的
            if (webProject != null)
            {
                // 将 Silverlight 项目的 XAP 文件输出到 Web 工程中
                string webProjectPath = Path.GetDirectoryName(webProject.FileName);
                // The web project's ClientBin folder becomes the Silverlight output folder, and
                // the test page loads its .xap file from there.
                string clientBinPath = Path.Combine(webProjectPath, "ClientBin");

                // 将当前项目的生成路径指定到绑到的 Web 工程目录下
                WizardHelper.ModifyOutputPath(silverlightProject, clientBinPath);

                // 清理项目在 bin 目录下生成的文件
                WizardHelper.MoveFiles(binPath, clientBinPath);

                // 调整 Web 项目文档，添加相关节点
                webProject = ModifyWebProjectForSilverlight(webProject, silverlightProject);
                // ModifyWebProjectForSilverlight reloads the web project and returns a new object.
                // Later steps must use the returned one, which is why it is reassigned.
                string webProjectRootNamespace = webProject.Name;

                // 生成绑定的 Web Service 文档
                webServerProxyNamespace = GenerateSilverlightWebService(projectPath, projectPath, itemName, webProject, webProjectRootNamespace);

                // 添加对代理的客户端包的引用
                string webServerProxyAssemblyLocation = Path.Combine(clientBinPath, "Proxy." + webProjectRootNamespace + ".dll");
                // Passing projectPath as both paths above puts the service at the web root, so the
                // proxy namespace is "{webName}.Proxy". The referenced file is
                // "ClientBin/Proxy.{webName}.dll", named from the web project.
                WizardHelper.AddReference(silverlightProject, webServerProxyAssemblyLocation);

                // 刷新项目，让引用及时生效
                WizardHelper.RefreshProject(silverlightProject);
            }

            // 创建 cs 文件
            GenerateSilverlightCsFile(cs, ns, itemName, webServerProxyNamespace);

            // 添加项到项目中
            gamlItem.ProjectItems.AddFromFile(cs);

            // 设置 Gaml 程序的构建操作
            ResetSilverlightBuildAction(gamlItem);

            // 保存项目修改
            silverlightProject.Save(silverlightProject.FileName);

            // The project is saved before this build, so the build sees the changed output path
            // and the new reference.
            WizardHelper.BuildProject(silverlightProject);
        }

        // 根据 Silverlight 项目对 Web 工程进行修改，包括静态的委托配置项、生成操作委托类
        private static Project ModifyWebProjectForSilverlight(Project webProject, Project silverlightProject)
        {
            // With no resolver, loading the project file does not fetch external DTDs or entities.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(webProject.FileName);

            System.Xml.XmlNamespaceManager xmlNsMgr = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
            System.Xml.XmlElement root = xmlDoc.DocumentElement;

            // 声明命名空间
            string ns = root.NamespaceURI;
            // MSBuild elements live in a default namespace, so XPath needs a prefix ("b") bound to
            // it; unprefixed names would match nothing.
            xmlNsMgr.AddNamespace("b", ns);

            // 配置静态的委托配置项
            System.Xml.XmlNode propGroup = root.SelectSingleNode("/b:Project/b:PropertyGroup", xmlNsMgr);

            // SelectSingleNode returns the first PropertyGroup, and the Silverlight list is placed
            // only there.
            if (propGroup != null)
            {
                // 取得客户端项目相对于 Web 工程的路径
                string relativeClientPath = WizardHelper.MakeRelativePath(silverlightProject.FileName, Path.GetDirectoryName(webProject.FileName));

                // 取得客户端项目的 GUID
                string silverlightGuid = WizardHelper.GetProjectGuid(silverlightProject);

                // Four pipe-separated fields: the client project GUID, the client project path
                // relative to the web folder, "ClientBin" (matching the output path the caller
                // sets), and a literal False.
                string silverlightApplicationList = String.Format("{0}|{1}|ClientBin|False", silverlightGuid, relativeClientPath);

                // 添加属性配置项
                System.Xml.XmlNode list = propGroup.SelectSingleNode("b:SilverlightApplicationList", xmlNsMgr);
                // An existing list entry is overwritten rather than appended to, so afterwards it
                // names only this Silverlight project.
                if (list == null)
                {
                    list = xmlDoc.CreateElement("SilverlightApplicationList", ns);
                    list.AppendChild(xmlDoc.CreateTextNode(silverlightApplicationList));
                    propGroup.AppendChild(list);
                }
                else
                {
                    list.FirstChild.Value = silverlightApplicationList;
                }
            }

            // 创建构建后生成 Silverlight 委托的操作
            System.Xml.XmlNode target = root.SelectSingleNode("/b:Project/b:Target/b:WebServiceClientProxyGeneratorTask", xmlNsMgr);

            // 没有配置才对之
            if (target == null)
            {
                // 第一节点
                System.Xml.XmlNode usingTask = xmlDoc.CreateElement("UsingTask", ns);
                // The UsingTask element registers the proxy generator task from an assembly under
                // the MSBuild extensions path. It is only added when no such task invocation
                // exists yet, so a second run does not duplicate it.
                SetAttribute(xmlDoc, usingTask, "TaskName", "Galbenia.VSI.Tasks.WebServiceClientProxyGeneratorTask");
                SetAttribute(xmlDoc, usingTask, "AssemblyFile", "$(MSBuildExtensionsPath)\\Microsoft\\Silverlight\\v3.0\\Galbenia.VSI.WebService.Tasks.dll");

                // 第二节点
                System.Xml.XmlNode propTarget = xmlDoc.CreateElement("Target", ns);
                // The task runs in an AfterBuild target and gets $(TargetPath), the web project's
                // own built assembly, as its input.
                SetAttribute(xmlDoc, propTarget, "Name", "AfterBuild");

                target = xmlDoc.CreateElement("WebServiceClientProxyGeneratorTask", ns);
                SetAttribute(xmlDoc, target, "AssemblyFile", "$(TargetPath)");
                propTarget.AppendChild(target);

                // 合成的委托服务结点必须在 ProjectExtensions 结点之前，否则 VS 会无法打开项目
                System.Xml.XmlNode projExtension = propGroup.SelectSingleNode("/b:Project/b:ProjectExtensions", xmlNsMgr);

                if (projExtension != null)
                {
                    // Inserting Target first and then UsingTask before it gives the order
                    // UsingTask, Target, ProjectExtensions.
                    root.InsertBefore(propTarget, projExtension);
                    root.InsertBefore(usingTask, propTarget);
                }
                else
                {
                    // Without ProjectExtensions, both elements are appended to the end of the root
                    // in the same order.
                    root.AppendChild(usingTask);
                    root.AppendChild(propTarget);
                }
            }

            // 保存文件
            string webFileName = webProject.FileName;
            // This overwrites the project file on disk while it is open, which is why the project
            // is reloaded after the .user file is written.
            xmlDoc.Save(webFileName);

            // 添加用户状态
            // 获取 Web 启动页名称
            string startPageName = silverlightProject.Name.Replace(".", String.Empty) + cGspx;
            // Dots are removed from the Silverlight project name, so "My.App" gives "MyApp.gspx".
            // That is the same name the test page gets in GenerateTestPageForSilverlightProject.
            AddWebProjectUserFileForSilverlight(webFileName, startPageName);

            // 添加 Silverlight 的测试文件到 Web 工程中，返回新的文档
            webProject = WizardHelper.ReloadProject(webProject);
            // The reloaded project object replaces the stale one, and the test page is added to
            // the reloaded project.
            GenerateTestPageForSilverlightProject(webProject, silverlightProject);

            return webProject;
        }

        // 添加 Web 工程的用户配置文件内容，适用于 Silverlight 命令项目
        private static void AddWebProjectUserFileForSilverlight(string webProjectFilename, string startPageName)
        {
            // 建立的项目的默认 .user 文件内容
            string user = "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\r\n" +
                        "  <PropertyGroup>\r\n" +
                        "    <ProjectView>ProjectFiles</ProjectView>\r\n" +
                        "  </PropertyGroup>\r\n" +
                        "  <ProjectExtensions>\r\n" +
                        "    <VisualStudio>\r\n" +
                        "      <FlavorProperties GUID=\"{349c5851-65df-11da-9384-00065b846f21}\">\r\n" +
                        "        <WebProjectProperties>\r\n" +
                        "          <StartPageUrl>{0}</StartPageUrl>\r\n" +
                        "          <StartAction>SpecificPage</StartAction>\r\n" +
                        "          <AspNetDebugging>True</AspNetDebugging>\r\n" +
                        "          <SilverlightDebugging>True</SilverlightDebugging>\r\n" +
                        "          <NativeDebugging>False</NativeDebugging>\r\n" +
                        "          <SQLDebugging>False</SQLDebugging>\r\n" +
                        "          <PublishCopyOption>RunFiles</PublishCopyOption>\r\n" +
                        "          <PublishTargetLocation>\r\n" +
                        "          </PublishTargetLocation>\r\n" +
                        "          <PublishDeleteAllFiles>False</PublishDeleteAllFiles>\r\n" +
                        "          <PublishCopyAppData>True</PublishCopyAppData>\r\n" +
                        "          <ExternalProgram>\r\n" +
                        "          </ExternalProgram>\r\n" +
                        "          <StartExternalURL>\r\n" +
                        "          </StartExternalURL>\r\n" +
                        "          <StartCmdLineArguments>\r\n" +
                        "          </StartCmdLineArguments>\r\n" +
                        "          <StartWorkingDirectory>\r\n" +
                        "          </StartWorkingDirectory>\r\n" +
                        "          <EnableENC>False</EnableENC>\r\n" +
                        "          <AlwaysStartWebServerOnDebug>True</AlwaysStartWebServerOnDebug>\r\n" +
                        "          <EnableWcfTestClientForSVC>False</EnableWcfTestClientForSVC>\r\n" +
                        "        </WebProjectProperties>\r\n" +
                        "      </FlavorProperties>\r\n" +
                        "    </VisualStudio>\r\n" +
                        "  </ProjectExtensions>\r\n" +
                        "</Project>";

            // 用户配置文件的名称
            string userFileName = webProjectFilename + cUser;

            // 设置 Web 启动页
            user = user.Replace("{0}", startPageName);

            // The file name is the project file path plus ".user", and it is written as UTF-8,
            // replacing any existing user settings. Replace is used instead of String.Format
            // because the FlavorProperties GUID attribute contains literal braces.
            SaveCodeToFile(userFileName, user);
        }

        /// <summary>生成 Silverlight 工程的 Web 测试方案</summary>
        private static void GenerateTestPageForSilverlightProject(Project webProject, Project silverlightProject)
        {
            // 获取绑定的 Web 项目的根命名空间
            string ns = webProject.Name;
            // 获取 Silverlight Assembly 名称
            string assemblyName = silverlightProject.Name.Replace(".", String.Empty);

            //创建 .gspx 文件的内容
            string gspx = "<?xml version=\"1.0\" encoding=\"gb2312\" ?>\r\n"
                        + "<Page xmlns=\"Galbenia.UI\" Title=\"{1}\" FullWindow=\"true\" ActionType=\"{0}.{1}Action, {1}.js\">\r\n"
                        + "  <Silverlight Xap=\"ClientBin/{1}.xap\" />\r\n"
                        + "</Page>";

            // The web root namespace and the dot-free assembly name fill the ActionType. The
            // assembly name is also used for the title and for the ClientBin/{name}.xap file that
            // the page hosts.
            gspx = String.Format(gspx, ns, assemblyName);

            string projectPath = Path.GetDirectoryName(webProject.FileName);
            // Web 测试页面文件的路径
            string gspxPath = Path.Combine(projectPath, assemblyName + cGspx);
            string csPath = Path.Combine(projectPath, assemblyName + cCs);
            string jsPath = Path.Combine(projectPath, assemblyName + cJs);
            // 生成 Web 工程的测试页面文件和后台程序文件，并设置其构建操作
            SaveCodeToFile(gspxPath, gspx);
            // Depth 0 because the test page sits at the web project root, so its script reference
            // is "docs/galbenia-vsdoc.js".
            GenerateWebJsFile(jsPath, ns, assemblyName, 0);
            GenerateWebCsFile(csPath, ns, assemblyName);

            // The test page files are nested and given build actions in the same way as in
            // GenerateWebProjectItem.
            ProjectItem gspxItem = webProject.ProjectItems.AddFromFile(gspxPath);
            ProjectItem csProjectItem = gspxItem.ProjectItems.AddFromFile(csPath);
            ProjectItem jsProjectItem = gspxItem.ProjectItems.AddFromFile(jsPath);

            ResetWebBuildAction(gspxItem);
            ResetWebBuildAction(jsProjectItem);

            // 获取 Web.config 文件
            string webServiceFileName = Path.Combine(projectPath, "Web.config");
            System.Xml.XmlDocument webServiceDoc = new System.Xml.XmlDocument();
            webServiceDoc.XmlResolver = null;
            // Web.config is looked up by that exact name in the web project folder.
            webServiceDoc.Load(webServiceFileName);

            // Web.config is edited only when a galbenia.web/assemblies section exists. An add node
            // with the same assembly name is updated in place rather than duplicated.
            System.Xml.XmlNode srcNode = webServiceDoc.SelectSingleNode("//galbenia.web/assemblies");
            if (srcNode != null)
            {
                // 获取和 Web 项目相对于 .xap 的相对路径
                string xapPathRelativeWeb = WizardHelper.MakeRelativePath(Path.GetDirectoryName(silverlightProject.FileName), Path.GetDirectoryName(webProject.FileName));

                // 检查现有的重复节点
                System.Xml.XmlNode assemblyNode = srcNode.SelectSingleNode(String.Format("add[@assembly='{0}']", assemblyName));
                // The assembly name is quoted inside the XPath; it has no dots because they were
                // stripped above.
                if (assemblyNode != null)
                {
                    // 节点已经存在则只修改资源路径
                    assemblyNode.Attributes["resourcePath"].Value = xapPathRelativeWeb;
                }
                else
                {
                    // 添加程序集节点
                    assemblyNode = webServiceDoc.CreateElement("add");

                    // The add element is created without a namespace, which matches the unprefixed
                    // XPath used to find existing entries.
                    SetAttribute(webServiceDoc, assemblyNode, "assembly", assemblyName);
                    SetAttribute(webServiceDoc, assemblyNode, "resourcePath", xapPathRelativeWeb);

                    srcNode.AppendChild(assemblyNode);
                }

                // 保存修改
                webServiceDoc.Save(webServiceFileName);
            }
        }

        /// <summary>给 XML 节点添加属性</summary>
        private static void SetAttribute(System.Xml.XmlDocument doc, System.Xml.XmlNode node, string name, string value)
        {
            // Appending an attribute whose name already exists on the node replaces the old one,
            // so repeated calls do not duplicate it.
            System.Xml.XmlAttribute attr = doc.CreateAttribute(name);
            attr.Value = value;
            node.Attributes.Append(attr);
        }

        #region Implementation of IWizard

        /// <summary>
        /// Must run before the other callbacks, because it sets inputFilename and the template-kind
        /// flags they read.
        /// </summary>
        void IWizard.RunStarted(Object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
            // DebugMsg has an empty body, so these calls produce no output.
            DebugMsg("RunStarted");

            // 取得输入的文件名，并去除其扩展名
            if (!replacementsDictionary.ContainsKey("$rootname$"))
            {
                inputFilename = "Default";
            }
            else
            {
                // The name is taken up to the first dot, so "a.b.gspx" gives "a". A name without a
                // dot is used whole.
                string rootName = replacementsDictionary["$rootname$"];
                int dotIndex = rootName.IndexOf(".");
                inputFilename = dotIndex < 0 ? rootName : rootName.Substring(0, dotIndex);
            }

            // 检查是否是数据库模板
            if (HasCustomParameter(replacementsDictionary, "WebDbProjectItem"))
            {
                // Returning here keeps the Silverlight flag false, so the database generator wins
                // if a template declares both parameters.
                isWebDbProjectItem = true;
                return;
            }

            // 检查是否是 Silverlight 模板
            if (HasCustomParameter(replacementsDictionary, "SilverlightProjectItem"))
            {
                isSilverlightProjectItem = true;
            }
        }

        /// <summary>检查当前参数值</summary>
        private bool HasCustomParameter(Dictionary<string, string> replacementsDictionary, string name)
        {
            // 这里的参数值指的是 .vstemplate 文件的 CustomParameters 结点定义的元素
            return replacementsDictionary.TryGetValue(name, out name) && String.Equals(name, "true", StringComparison.OrdinalIgnoreCase);
        }

        bool IWizard.ShouldAddProjectItem(string filePath)
        {
            DebugMsg("ShouldAddProjectItem");
            // Every file listed by the template is added; the wizard only adds its extra files
            // afterwards.
            return true;
        }

        /// <summary>为 ASP.NET Web 应用程序添加相关项</summary>
        void IWizard.ProjectItemFinishedGenerating(EnvDTE.ProjectItem projectItem)
        {
            DebugMsg("ProjectItemFinishedGenerating");

            // Dispatches on the flags from RunStarted, with the plain web page as the default when
            // neither flag is set.
            if (isWebDbProjectItem)
            {
                GenerateWebDbProjectItem(projectItem, inputFilename);
            }
            else if (isSilverlightProjectItem)
            {
                GenerateSilverlightProjectItem(projectItem, inputFilename);
            }
            else
            {
                GenerateWebProjectItem(projectItem, inputFilename);
            }
        }

        void IWizard.ProjectFinishedGenerating(EnvDTE.Project project)
        {
            DebugMsg("ProjectFinishedGenerating");

            // 删除默认建立的 bin 目录
            ProjectItem binFolder = null;
            // A missing "bin" item is reported as an ArgumentException, which is caught so that
            // binFolder stays null and nothing is removed.
            try
            {
                binFolder = project.ProjectItems.Item("bin");
            }
            catch (ArgumentException) { }
            if (binFolder != null)
            {
                binFolder.Remove();
            }

            // 如果是 Silverlight 项目
            if (WizardHelper.IsSilverlightProject(project))
            {
                // Binding to a web project, the service and the build only happen for projects the
                // helper identifies as Silverlight projects.
                GenerateSilverlightProject(project);
            }
        }

        void IWizard.BeforeOpeningFile(ProjectItem projectItem)
        {
            // Makes no changes; the generated files are complete before this callback runs.
            DebugMsg("BeforeOpeningFile");
        }

        void IWizard.RunFinished()
        {
            // Makes no changes; all the work is done in the earlier callbacks.
            DebugMsg("RunFinished");
        }

        #endregion

    }
}
