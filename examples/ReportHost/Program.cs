// Plays the host page's part for the report program (part 002): gives the plug-in's start
// parameters through the stand-in host's setting GALBENIA_INIT_PARAMS (the page's initParams),
// creates App and runs it. Once the program has started it acts as the page's script through the
// object App registers with the page as "Facade": the printing control created as the page creates
// it, a master/detail data set, a template with a text bound to a master field and a table bound
// to detail fields, then the command the command line names.
// Usage: ReportHost.exe [design|preview|print]   (default: preview). WPF must run (Windows).
using System;
using System.Windows.Browser;
using Galbenia.Report;

namespace ReportHost
{
    internal static class Program
    {
        // Galbenia.Report.Elements.FieldKind: static text, master field, detail field.
        private const int FieldNone = 0;
        private const int FieldMaster = 2;
        private const int FieldDetail = 3;

        [STAThread]
        private static int Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "preview";
            if (command != "design" && command != "preview" && command != "print")
            {
                Console.Error.WriteLine("usage: ReportHost.exe [design|preview|print]");
                return 2;
            }

            // The host starts the program on its logo page; the script's command opens the rest.
            Environment.SetEnvironmentVariable("GALBENIA_INIT_PARAMS", "GalbeniaHostCommand=Init");
            Run(command);
            return 0;
        }

        private static void Run(string command)
        {
            App app = new App();
            app.Startup += delegate
            {
                app.Dispatcher.BeginInvoke(new Action(delegate { RunPageScript(command); }));
            };
            app.Run();
        }

        private static void RunPageScript(string command)
        {
            ScriptObject facade = HtmlPage.ScriptableObjects["Facade"];
            facade.Invoke("SetReportService", HtmlPage.Window.CreateInstance("ActiveXObject", "GalbeniaBase.BaseService"));

            // Data: two orders and their lines, related by 单号.
            facade.Invoke("ClearDataSet", 0);
            int master = Convert.ToInt32(facade.Invoke("AddDataTable", "主表"));
            facade.Invoke("AddDataColumn", master, "单号", 0);
            facade.Invoke("AddDataColumn", master, "客户", 0);
            AddRow(facade, master, "A001", "甲公司");
            AddRow(facade, master, "A002", "乙公司");
            int detail = Convert.ToInt32(facade.Invoke("AddDataTable", "明细1"));
            facade.Invoke("AddDataColumn", detail, "单号", 0);
            facade.Invoke("AddDataColumn", detail, "商品", 0);
            facade.Invoke("AddDataColumn", detail, "数量", 1);
            facade.Invoke("AddDataColumn", detail, "金额", 1);
            AddRow(facade, detail, "A001", "钢笔", "2", "30");
            AddRow(facade, detail, "A001", "墨水", "1", "8.5");
            AddRow(facade, detail, "A002", "信纸", "5", "12");
            facade.Invoke("SetMasterDetailRelation", "单号", "单号");

            // Template: one page; a table of the lines under a header row, and the customer above it.
            facade.Invoke("CreateTemplate", "示例订单", 0);
            facade.Invoke("SetTempatePageMargin", 10, 10, 10, 10);
            facade.Invoke("ClearTemplatePages", 0);
            int page = Convert.ToInt32(facade.Invoke("AddTemplatePage", 0));
            int table = Convert.ToInt32(facade.Invoke("AddTemplateTable", page));
            AddTableRow(facade, page, table, FieldNone, "商品", "数量", "金额");
            AddTableRow(facade, page, table, FieldDetail, "商品", "数量", "金额");
            int text = Convert.ToInt32(facade.Invoke("AddTemplateText", page, 10, 2, 100, 6, false));
            facade.Invoke("SetTemplateTextKind", page, text, FieldMaster, "客户");

            if (command == "design")
            {
                facade.Invoke("Design", 0);
            }
            else if (command == "preview")
            {
                facade.Invoke("Preview", 0);
            }
            else
            {
                facade.Invoke("PrintWithoutDialog", 0);
            }
        }

        private static void AddRow(ScriptObject facade, int table, params string[] values)
        {
            int row = Convert.ToInt32(facade.Invoke("AddDataRow", table));
            for (int i = 0; i < values.Length; i++)
            {
                facade.Invoke("SetRowStr", table, row, i, values[i]);
            }
        }

        private static void AddTableRow(ScriptObject facade, int page, int table, int fieldKind, params string[] texts)
        {
            int row = Convert.ToInt32(facade.Invoke("AddTemplateTableRow", page, table));
            foreach (string cellText in texts)
            {
                facade.Invoke("AddTemplateTableCell", page, table, row, cellText, fieldKind, 60);
            }
        }
    }
}
