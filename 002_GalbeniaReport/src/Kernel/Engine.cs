/*
 * Drives one report session: the template and its styles are loaded lazily from a
 * FileTemplateStore, content pages are produced for the screen or a printer, and output goes
 * through ReportService.Instance. Printing runs from Print or PrintWithoutDialog into
 * OtherPrintExecute, which may hand the job to POS or barcode printing. Otherwise DoPrint sets up
 * the printer, produces content, runs any pre-print render pass and ends in Output. The same
 * engine loads .xls workbooks into its Dataset and exports the dataset back to .xls, either for
 * the user or as a test capture. Prints and exports share one usage limit, checked by AllowPrint
 * and AllowExport, and QueryClose and CloseAll close the forms and the host.
 */
using System;
using System.Collections.Generic;
using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Report.Common;
using Galbenia.Report.Devices;
using Galbenia.Report.Elements;
using Galbenia.Report.UI;
using Galbenia.Serialization.Xml;
using System.IO;
using Galbenia.Documents.Excel;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using System.Windows.Browser;
using Galbenia.Collections;
using FontStyle = Galbenia.Report.Elements.FontStyle;
using Page = Galbenia.Report.Elements.Page;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// Holds the state of one report session. Many members go through Instance or the static
    /// instance field instead of this, so they act on the shared engine whichever object they are
    /// called on.
    /// </summary>
    internal class Engine
    {
        /// <summary>
        /// Text file that the service loads when previewing with UseGalbeniaPos. PosPreview reads
        /// the paper width from it.
        /// </summary>
        const string iniFileName = "BillPrintConfig.ini";
        /// <summary>
        /// Header suffix marking an image column. LoadDataTableFromSheet strips it and types the
        /// column as byte[]. The test export appends it to the headers of byte[] columns, so
        /// exported sheets carry the same mark the loader looks for.
        /// </summary>
        const string cImageColumnPostfix = "[IMG]";
        /// <summary>
        /// Passed unchanged to ReportService.GetScreenDpi before xls loading, user export and
        /// creation of the template store.
        /// </summary>
        const string downLoadFileDoor = "YOUR_SCREEN_DPI_KEY";

        /// <summary>
        /// Cached reports. baseTemplate is style 0 of the store and template is the current style.
        /// TemplateName clears both, so the getters reload them.
        /// </summary>
        Elements.Report template;
        Elements.Report baseTemplate;
        bool isNeedReRender;
        /// <summary>
        /// Set from the printer dialog in Print and left null when printing without the dialog.
        /// When it is null, PrinterIndex, InnerPrint and UnFixedPaperPrint fall back to the
        /// engine's own printer and content pages.
        /// </summary>
        public PrintSetting printSetting;
        /// <summary>
        /// Filled by VersionInfo on first read and kept for the rest of the process.
        /// </summary>
        static string[] versionInfo;
        /// <summary>
        /// Set by OtherPrintExecute. When true, Print and PrintWithoutDialog return, because POS or
        /// barcode printing has already taken the request.
        /// </summary>
        internal bool OtherPrintIsExecuted = false;

        internal Devices.Printer Printer
        {
            get { return printer; }
        }

        /// <summary>
        /// Column name that CalDynamicExpand leaves out of the exported column order.
        /// </summary>
        public static string SizeGroup = "_CacheDisplayList";

        internal IHashObjectList PrinterList { get; set; }

        string templateName = "测试";
        /// <summary>
        /// Assigning a name drops the template store and both cached templates. The next read of
        /// FileTemplateStore, BaseTemplate or Template then loads from the new name.
        /// </summary>
        public string TemplateName
        {
            get { return templateName; }
            set
            {
                templateName = value;
                fileTemplateStore = null;
                template = null;
                baseTemplate = null;
            }
        }

        /// <summary>
        /// Script object of the hosting page. CloseHost invokes its CloseHost method only when one
        /// has been set.
        /// </summary>
        internal static ScriptObject ReportHostService { get; set; }

        /// <summary>
        /// Compares only horizontal DPI. For example, a 600 DPI printer against a 96 DPI screen
        /// gives 6.25.
        /// </summary>
        internal double GetDpiRatio(Device device)
        {
            return device.Dpi.Width / screen.Dpi.Width;
        }

        string sitePath = string.Empty;
        public string SitePath
        {
            get { return sitePath; }
            set { sitePath = value; }
        }

        public bool IsFacadeCreate { get; set; }

        public bool IsFacadePrint { get; set; }

        public bool IsFacadePreview { get; set; }

        public bool IsFacadeDesign { get; set; }

        [DefaultValue(true)]
        public bool AllowLoadReportStyle { get; set; }

        [DefaultValue(false)]
        public bool QuickPrint { get; set; }

        [DefaultValue(false)]
        public bool IsExecute { get; set; }

        [DefaultValue(true)]
        public bool MasterDetailKeyFieldVisible { get; set; }

        /// <summary>
        /// Built on first access. Style index 0 reuses the BaseTemplate object itself, so edits to
        /// one show in the other; any other index takes the store's current style. When the shared
        /// dataset has tables, its IsAssociateDataSet flag is copied onto the template.
        /// </summary>
        internal Elements.Report Template
        {
            get
            {
                if (template == null)
                {
                    if (FileTemplateStore.TemplateInfo.CurrentStyleIndex == 0)
                    {
                        template = BaseTemplate;
                    }
                    else
                    {
                        template = FileTemplateStore.CurrentStyle;
                    }

                    if (instance.dataset.DataSet.Tables.Count > 0)
                        template.IsAssociateDataSet = instance.dataset.IsAssociateDataSet;
                }

                return template;
            }
        }

        /// <summary>
        /// 报表创建成功后，同时修改basetemplate与template
        /// </summary>
        internal void SaveBaseTemplate()
        {
            // Style 0 is written before the store is saved, so the saved file holds the new base
            // style.
            FileTemplateStore.SaveStyle(BaseTemplate, 0);
            FileTemplateStore.SaveTemplate();

            // When style 0 is also the current style, the cached template is dropped so the next
            // Template read takes the style just saved.
            if (FileTemplateStore.TemplateInfo.CurrentStyleIndex == 0)
            {
                template = null;
            }
        }

        /// <summary>
        /// Loaded once from style 0 of the store and kept until TemplateName changes.
        /// </summary>
        internal Elements.Report BaseTemplate
        {
            get
            {
                if (baseTemplate == null)
                {
                    baseTemplate = FileTemplateStore.GetStyle(0);
                }

                return baseTemplate;
            }
        }

        internal Elements.Report Content
        {
            get { return content; }
        }

        /// <summary>
        /// Serializes the produced content with a new serializer on every read, so the work is
        /// repeated per access.
        /// </summary>
        internal string ContentXml
        {
            get
            {
                XmlSerializer serializer = new XmlSerializer();
                string result = serializer.Serialize(Content);

                return result;
            }
        }

        internal Dataset Dataset
        {
            get { return dataset; }
        }


        /// <summary>
        /// Engine-owned objects. content receives produced pages, dataset holds loaded tables,
        /// printer is reconfigured by InitPrinter before each print, and screen supplies the
        /// reference DPI for GetDpiRatio.
        /// </summary>
        Elements.Report content = new Elements.Report();
        Dataset dataset = new Dataset();
        Devices.Printer printer = new Devices.Printer();
        Screen screen = new Screen();

        #region
        static Engine instance;

        /// <summary>
        /// Creates the engine on first access; every later read returns that same object.
        /// </summary>
        internal static Engine Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Engine();
                }

                return instance;
            }
        }
        #endregion

        public bool IsNeedReRender
        {
            get { return isNeedReRender; }
            set { isNeedReRender = value; }
        }       

        /// <summary>
        /// Produces content for a new Screen in Preview state; the screen field used for DPI ratios
        /// is not touched.
        /// </summary>
        internal void PreView()
        {
            Screen screen = new Screen();
            screen.RenderState = RenderState.Preview;

            ProduceContent(screen);
        }

        /// <summary>
        /// POS or barcode printing is tried first. Otherwise pages go straight to
        /// PrintWithoutDialog, or through the PrinterSetting dialog. The dialog's Ok handler keeps
        /// the chosen settings, prints, and closes everything when the engine was opened for a
        /// facade print.
        /// </summary>
        internal void Print()
        {
            OtherPrintExecute();
            if (OtherPrintIsExecuted)
                return;

            if (Template.PageSettings.IsPrintWithoutDialog)
            {
                PrintWithoutDialog();
            }
            else
            {
                // Cleared before the dialog opens, so DoPrint never sees a setting left from an
                // earlier dialog. It stays null if Ok is not raised.
                printSetting = null;
                PrinterSetting printerSetting = new PrinterSetting();
                printerSetting.Ok += (sender, e) =>
                    {
                        printSetting = printerSetting.PrintSetting;
                        DoPrint();
                        if (Engine.Instance.IsFacadePrint) Engine.Instance.QueryClose(false);
                    };

                printerSetting.ShowModal();
            }
        }

        internal void Execute()
        {
            PrintOptions printOptions = new PrintOptions();
            printOptions.ShowModal();
        }

        /// <summary>
        /// Order matters: InitPrinter picks the printer, paper and DPI before ProduceContent lays
        /// pages out for that printer. When the dialog's PrinterIndex is 1, the method stops after
        /// content is produced and sends nothing. Elements that need a pre-print pass delay Output
        /// until DoBeforePrintRender's Loaded callback; without them Output runs at once.
        /// </summary>
        private void DoPrint()
        {
            InitPrinter();
            ProduceContent(Printer);

            if (printSetting != null && printSetting.PrinterIndex == 1) return;
            IList<IBeforePrintRender> list = GetBeforePrintRenderElements();
            if (list.Count == 0)
            {
                Output();
            }
            else
            {
                DoBeforePrintRender(list, Output);
            }
        }

        /// <summary>
        /// Repeats the POS and barcode check, because this method is also called directly, not only
        /// from Print.
        /// </summary>
        internal void PrintWithoutDialog()
        {
            OtherPrintExecute();
            if (OtherPrintIsExecuted)
                return;

            // BeginInvoke queues the print on the main form's dispatcher, so it runs after the
            // current call returns. A facade print then closes the forms.
            PageManager.MainForm.Dispatcher.BeginInvoke(() =>
                {
                    DoPrint();
                    if (Instance.IsFacadePrint) Instance.QueryClose(false);
                });
        }

        /// <summary>
        /// POS printing takes priority over barcode printing when both are set. The POS branch
        /// builds dataset expressions only if they are not built yet. It then runs PosExecute,
        /// which marks the request handled, and resets ExecuteCommand to None.
        /// </summary>
        internal void OtherPrintExecute()
        {
            if (Template.PageSettings.UsePosPrint)
            {
                if (!Dataset.IsExpressionInitialize) Dataset.GenerateExpression();
                PosExecute();
                ExecuteCommand = ExecuteCommand.None;
            }
            else if (Template.PageSettings.UseBarcodePrint)
            {
                BarcodeExecute();
                OtherPrintIsExecuted = true;
            }
            else OtherPrintIsExecuted = false;
        }

        /// <summary>
        /// Maps ExecuteCommand to POS preview, POS design or POS print. Any other command does
        /// nothing beyond marking the request handled.
        /// </summary>
        private void PosExecute()
        {
            OtherPrintIsExecuted = true;
            if (ExecuteCommand == ExecuteCommand.Preview)
            {
                PosPreview();
            }
            else if (ExecuteCommand == ExecuteCommand.Design)
            {
                PosPrintSet();
            }
            else if (ExecuteCommand == ExecuteCommand.Print)
            {
                // Without print permission, or with the limit used up, an AbortException carries
                // the message to the user. After a print, the facade close is queued on the
                // dispatcher so it follows the print call.
                if (AllowPrint)
                {
                    PosPrint();
                    PageManager.MainForm.Dispatcher.BeginInvoke(() =>
                        {
                            if (Instance.IsFacadePrint) Instance.QueryClose(false);
                        });
                }
                else throw new AbortException("无打印权限或超过打印次数!");
            }
        }

        /// <summary>
        /// PosPrint and PosPrintSet() both route to PosPrintSet(bool). False prints; true passes
        /// the design flag to the service.
        /// </summary>
        internal void PosPrint()
        {
            PosPrintSet(false);
        }

        internal void PosPrintSet()
        {
            PosPrintSet(true);
        }

        /// <summary>
        /// A facade print or a Print command prints barcodes with argument 3. Any other command
        /// opens the barcode configuration.
        /// </summary>
        internal void BarcodeExecute()
        {
            if (IsFacadePrint || ExecuteCommand == ExecuteCommand.Print)
            {
                PrintBarCode(3);
            }
            else
            {
                BarcodeConfig();
            }
        }

        /// <summary>
        /// Clears service dataset 0 and passes the usage limit. The service's reported barcode
        /// count is then added to PrintTimes, so the shared limit sees those prints.
        /// </summary>
        internal void BarcodeConfig()
        {
            IReportService reportService = ReportService.Instance;
            reportService.ClearDataSet(0);

            SetBarPrintIsLimit(reportService);
            reportService.BarcodeConfig();
            instance.PrintTimes += reportService.GetBarcodePrintCount();
        }

        /// <summary>
        /// Same sequence as BarcodeConfig, ending in a print instead of the configuration.
        /// </summary>
        internal void PrintBarCode(int count)
        {
            IReportService reportService = ReportService.Instance;
            reportService.ClearDataSet(0);

            SetBarPrintIsLimit(reportService);
            reportService.PrintBarcode(count);
            instance.PrintTimes += reportService.GetBarcodePrintCount();
        }

        /// <summary>
        /// A limit of -1 tells the service there is no limit. Otherwise the remaining count is sent
        /// while it is zero or more. For example, a limit of 10 with 3 exports and 4 prints sends
        /// 3.
        /// </summary>
        private void SetBarPrintIsLimit(IReportService reportService)
        {
            if (PrintTimesLimit == -1)
            {
                reportService.SetIsBarPrintLimit(false);
            }
            else
            {
                if (PrintTimesLimit >= ExportTimes + PrintTimes)
                {
                    reportService.SetIsBarPrintLimit(true);
                    int times = PrintTimesLimit - (ExportTimes + PrintTimes);
                    reportService.SetBarPrintLimitTimes(times);
                }
            }
        }

        /// <summary>
        /// Loads the master table and the detail tables into the service, sets the limit, then
        /// makes one of two POS print calls, chosen by UseGalbeniaPos. Both get the template name
        /// and the detail table count. The count the service reports is added to PrintTimes.
        /// </summary>
        internal void PosPrintSet(bool isDesign)
        {
            IReportService reportService = ReportService.Instance;

            LoadPosData(reportService);

            SetPosPrintIsLimit(reportService);
            if (UseGalbeniaPos)
                reportService.GalbeniaPosPrint(TemplateName, isDesign, dataset.DetailTableCount);
            else
                reportService.PosPrint(TemplateName, isDesign, dataset.DetailTableCount);
            Instance.PrintTimes += reportService.GetPosPrintCount();
        }

        /// <summary>
        /// Dataset table i + 1 is detail i. With 2 details, tables 1 and 2 follow the master into
        /// the service in that order. With no details, LoadPosPrintData gets null and adds nothing.
        /// </summary>
        private void LoadPosData(IReportService reportService)
        {
            reportService.ClearDataSet(0);

            DataTable masterTable = Instance.Dataset.MasterTable;
            LoadPosPrintData(reportService, masterTable);

            if (Instance.Dataset.DetailTableCount >= 1)
            {
                DataTable[] detailTables = new DataTable[Instance.Dataset.DetailTableCount];
                for (int i = 0; i < Instance.Dataset.DetailTableCount; i++)
                {
                    detailTables[i] = Instance.Dataset.DataSet.Tables[i + 1];
                    LoadPosPrintData(reportService, detailTables[i]);
                }
            }
            else
            {
                LoadPosPrintData(reportService, null);
            }
        }

        /// <summary>
        /// Same limit, print and count sequence as PosPrintSet, using the service call chosen when
        /// UseGalbeniaPos is set.
        /// </summary>
        private void UseNewPosPrint(bool isDesign, IReportService reportService)
        {
            SetPosPrintIsLimit(reportService);
            reportService.GalbeniaPosPrint(Instance.TemplateName, isDesign, instance.dataset.DetailTableCount);
            Instance.PrintTimes += reportService.GetPosPrintCount();
        }

        /// <summary>
        /// Uses the older PosPrint call, which takes the template name with .dat appended and no
        /// detail count.
        /// </summary>
        private void UseOldPosPrint(bool isDesign, IReportService reportService)
        {
            SetPosPrintIsLimit(reportService);
            reportService.PosPrint(Instance.TemplateName + ".dat", isDesign);
            Instance.PrintTimes += reportService.GetPosPrintCount();
        }

        /// <summary>
        /// Without print permission the service gets a limit with zero uses left. With permission,
        /// -1 means no limit; otherwise the remaining count is the limit minus exports and prints,
        /// e.g. 5 - (1 + 2) = 2. AllowPrint is true here only when the limit exceeds the uses, so
        /// the count sent is at least 1.
        /// </summary>
        private void SetPosPrintIsLimit(IReportService reportService)
        {
            if (!AllowPrint)
            {
                reportService.SetIsPosPrintLimit(true, UseGalbeniaPos);
                reportService.SetPosPrintLimitTimes(0, UseGalbeniaPos);
            }
            else
            {
                if (PrintTimesLimit == -1)
                {
                    reportService.SetIsPosPrintLimit(false, UseGalbeniaPos);
                }
                else
                {
                    reportService.SetIsPosPrintLimit(true, UseGalbeniaPos);
                    int times = PrintTimesLimit - (ExportTimes + PrintTimes);
                    reportService.SetPosPrintLimitTimes(times, UseGalbeniaPos);
                }
            }
        }

        /// <summary>
        /// The service returns the index of the new table, and every later column and row call uses
        /// that index. A null table adds nothing.
        /// </summary>
        private void LoadPosPrintData(IReportService reportService, DataTable table)
        {
            if (table == null)
                return;

            int tableIndex = reportService.AddDataTable(table.TableName);

            foreach (DataColumn column in table.Columns)
            {
                if (column.DataType == typeof(byte[]))
                {
                }
                else
                {
                    reportService.AddDataColumn(tableIndex, column.ColumnName, 1);
                }
            }

            // byte[] columns are skipped both when columns are declared and when values are
            // written, so j counts only text columns. For example, Name, Photo (byte[]) and Qty
            // become service columns 0 and 1, and Qty's value goes to j = 1.
            int i = 0, j = 0;

            foreach (var dataRow in table.Rows)
            {
                j = 0;
                reportService.AddDataRow(tableIndex);

                foreach (DataColumn column in table.Columns)
                {
                    if (column.DataType == typeof(byte[]))
                    {
                    }
                    else
                    {
                        // Each value is read from row i by column name and sent as its ToString
                        // text.
                        string value = table.Rows[i][column.ColumnName].ToString();
                        reportService.SetRowStr(tableIndex, i, j, value);
                        j++;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Loads data and applies the limit exactly as for printing before opening the POS preview.
        /// </summary>
        internal void PosPreview()
        {
            IReportService reportService = ReportService.Instance;

            LoadPosData(reportService);

            int PaperWidth = 0;
               #region  纸张宽度由配置文件里读出来
            if (UseGalbeniaPos)
            {
                // With UseGalbeniaPos the width starts at 55 and is replaced by the first ini line
                // starting with PaperWidth; PaperWidth=80 gives 80. A value that does not parse
                // sets 0. Lines are split only on CRLF. Without UseGalbeniaPos the width stays 0.
                PaperWidth = 55;
                string iniContent = reportService.LoadTextFile(iniFileName);
                var iniInfoStrs = iniContent.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var item in iniInfoStrs)
                {
                    if (item.StartsWith("PaperWidth"))
                    {
                        int.TryParse(item.Split('=')[1], out PaperWidth);
                        break;
                    }
                }
            }

            #endregion
            SetPosPrintIsLimit(reportService);
            // The paper width is converted from millimetres to x pixels by a new Screen and
            // truncated to int before it is passed to the service.
            reportService.PosPreview((int)new Screen().MMToXPixie(PaperWidth), templateName, dataset.DetailTableCount);
            Instance.PrintTimes += reportService.GetPosPrintCount();
        }

        /// <summary>
        /// The command requested by the caller. PosExecute and BarcodeExecute read it, and
        /// OtherPrintExecute resets it to None after POS handling.
        /// </summary>
        internal ExecuteCommand ExecuteCommand;
        private Cell renderingCell;

        /// <summary>
        /// Prefers the dialog's choice. Without a dialog setting it is the index that InitPrinter
        /// stored on printer.
        /// </summary>
        public int PrinterIndex
        {
            get
            {
                if (printSetting != null)
                {
                    return printSetting.PrinterIndex;
                }
                else return printer.PrinterIndex;
            }
        }

        /// <summary>
        /// Throws before anything is sent when printing is not allowed.
        /// </summary>
        private void Output()
        {
            if (!AllowPrint)
                throw new AbortException("打印超出限制次数，不能打印！");

            // More than one master row, with neither continuous pages nor fixed height, sends each
            // page as its own document. Every other case selects the paper once and prints all
            // pages in one document, counted as one print.
            if (this.Dataset.MasterTable.Rows.Count > 1
                && !Template.PageSettings.ContinuousPrintPages && !Instance.Template.PageSettings.FixedHeight)
            {
                UnFixedPaperPrint();
            }
            else
            {
                SetPrinterPaper();

                // EndDoc runs in finally, so the document is closed even when a page fails. A
                // quick print then closes the forms.
                ReportService.Instance.BeginDoc(printer.PrinterIndex);
                try
                {
                    InnerPrint();
                    instance.PrintTimes += 1;
                }
                finally
                {
                    ReportService.Instance.EndDoc(printer.PrinterIndex);
                    if (Instance.QuickPrint) instance.QueryClose(false);
                }
            }
        }

        /// <summary>
        /// Every page becomes a separate document on custom paper, so GetCustomPageIndex throws
        /// when the printer has none. PrintTimes rises by only 1 for the whole run.
        /// </summary>
        private void UnFixedPaperPrint()
        {
            int customPageIndex = GetCustomPageIndex();
            Page page = content.Pages[0];

            PageCollection pages = content.Pages;
            if (printSetting != null)
            {
                printSetting.ContentPages = pages;
                pages = printSetting.PrinterPages;
            }

            for (int j = 0; j < pages.Count; j++)
            {
                printingPage = pages[j];
                ReportService.Instance.SetPrinterPaper(printer.PrinterIndex, customPageIndex);
                // Width and height come from the first content page for every page, with the
                // height multiplied by EachPageSplitCount at the page's position. For example, a
                // page 210 wide and 100 high with a split count of 3 gives 2100 by 3000.
                // EachPageSplitCount needs a key for every page index.
                ReportService.Instance.SetPrinterPaperSize(printer.PrinterIndex, page.Width * 10, page.Height * EachPageSplitCount[j] * 10);
                ReportService.Instance.BeginDoc(printer.PrinterIndex);
                ReportService.Instance.BeginPage(PrinterIndex);
                try
                {
                    pages[j].Render(printer);
                }
                finally
                {
                    ReportService.Instance.EndPage(printer.PrinterIndex);
                    ReportService.Instance.EndDoc(printer.PrinterIndex);
                }
            }
            instance.PrintTimes += 1;
            if (Instance.QuickPrint) instance.QueryClose(false); //打印完后关闭页面
        }

        private void DoBeforePrintRender(IList<IBeforePrintRender> list, Action action)
        {
            // Elements with a pre-print pass need a live visual tree. Pass 1 builds and measures
            // each element inside a hidden open popup, and pass 2 runs once the popup's canvas has
            // loaded (WPF raises Loaded on the popup's child, not on a popup that is in no tree).
            Popup popup = new Popup();
            // Children are added in list order. Pass 2 later pairs each element with the child at
            // the same index, so that order must hold.
            Canvas canvas = new Canvas();
            popup.Child = canvas;
            popup.IsOpen = true;

            foreach (var item in list)
            {
                // Each pass-1 element is measured at its own Width and Height before the canvas
                // loads.
                FrameworkElement dependencyObject = item.DoBeforePrintRenderPass1(printer);
                canvas.Children.Add(dependencyObject);
                dependencyObject.Measure(new Size(dependencyObject.Width, dependencyObject.Height));
            }

            // The popup is closed before the action runs, so Output starts only after every
            // element has finished pass 2.
            canvas.Loaded += (sender, e) =>
            {
                int i = 0;
                foreach (var item in list)
                {
                    item.DoBeforePrintRenderPass2((FrameworkElement)canvas.Children[i]);
                    i++;
                }

                popup.IsOpen = false;

                Action action1 = action;
                if (action1 != null)
                {
                    action1();
                }
            };
        }

        /// <summary>
        /// Collects the pre-print elements of the produced content pages, in page order.
        /// </summary>
        private IList<IBeforePrintRender> GetBeforePrintRenderElements()
        {
            IList<IBeforePrintRender> result = new List<IBeforePrintRender>();
            AppendBeforePrintRenderElements(result, content.Pages);
            return result;
        }

        /// <summary>
        /// A null page list ends the branch. Elements listed directly on each page are checked
        /// first, then any VirtualPage's child pages are searched recursively, so nested pages come
        /// after their parent's own elements.
        /// </summary>
        private void AppendBeforePrintRenderElements(IList<IBeforePrintRender> list, IList<Page> pages)
        {
            if (pages == null) return;
            foreach (Page page in pages)
            {
                foreach (ReportElement element in page.Elements)
                {
                    if (element is IBeforePrintRender)
                    {
                        list.Add(element as IBeforePrintRender);
                    }
                }

                if (page is VirtualPage)
                {
                    VirtualPage vPage = page as VirtualPage;
                    IList<Page> vPages = new List<Page>();
                    foreach (VirtualPage vp in vPage.VirtualPages)
                    {
                        vPages.Add(vp);
                    }

                    AppendBeforePrintRenderElements(list, vPages);
                }
            }
        }

        /// <summary>
        /// Old pages are cleared before the producer runs. The waiting indicator is disposed when
        /// production ends, even on an exception.
        /// </summary>
        private void ProduceContent(Device device)
        {
            // Facade preview, facade print or execute mode clears the expression flag, so
            // expressions are built again from current data. Otherwise GenerateExpression runs
            // with the flag as it stands.
            if (IsFacadePreview || IsFacadePrint || IsExecute) dataset.IsExpressionInitialize = false;
            dataset.GenerateExpression();
            content.Pages.Clear();
            using (IWaitingProgressor progressor = UIUtils.ShowWaitingProgressor("正在生成"))
            {
                ReportContentProducer producer =
                    new ReportContentProducer(device, progressor);
                producer.Run();
            }
        }

        /// <summary>
        /// Never null on read: an empty Cell is created on first access, and again after null is
        /// assigned.
        /// </summary>
        public Cell RenderingCell
        {
            get
            {
                if (renderingCell == null)
                {
                    renderingCell = new Cell();
                }
                return renderingCell;
            }
            set { renderingCell = value; }
        }

        /// <summary>
        /// Counts pages sent by InnerPrint. It is reset to 0 when a run ends and when the user
        /// confirms a paper change between detail blocks.
        /// </summary>
        public int PrintingPageIndex { get; set; }

        Page printingPage;

        /// <summary>
        /// Set by InnerPrint and UnFixedPaperPrint to the page being printed. If it is read before
        /// either sets it, it falls back to the first dialog page, which requires printSetting.
        /// </summary>
        public Page PrintingPage
        {
            get
            {
                if (printingPage == null)
                {
                    printingPage = printSetting.PrinterPages[0];
                }
                return printingPage;
            }
            set { printingPage = value; }
        }

        /// <summary>
        /// Created fresh by LoadDataFromXls for each workbook. LoadImage fills it by path, so an
        /// image named in several cells is read only once.
        /// </summary>
        IDictionary<string, byte[]> imageCache;

        /// <summary>
        /// Prints the dialog's pages when a setting exists, else the content pages. With no pages
        /// nothing is sent.
        /// </summary>
        private void InnerPrint()
        {
            PageCollection pages = content.Pages;

            if (printSetting != null)
            {
                printSetting.ContentPages = pages;
                pages = printSetting.PrinterPages;
            }

            if (pages.Count < 1) return;

            int tempTemplateIndex = pages[0].TemplateIndex;
            for (int i = 0; i < pages.Count; i++)
            {
                printingPage = pages[i];
                //多明细跳下张打印
                if (instance.template.ReportKind == ReportKind.DistributingReport && pages[i].TemplateIndex != tempTemplateIndex)
                {
                    // In a distributing report, a change of TemplateIndex between pages ends the
                    // current document. The loop then polls until the printer status reads 空闲,
                    // asks whether the paper was changed, and begins a new document. Confirming
                    // resets PrintingPageIndex, so page numbering restarts.
                    ReportService.Instance.EndDoc(printer.PrinterIndex);
                    // The message numbers the finished block from one. Leaving TemplateIndex 0
                    // reports the 1st detail.
                    string prompt =
        string.Format(" 第{0}个明细数据已传输完，打印完后是否换纸？\n如果需要换纸，请等待将第{0}个明细数据打印完。\n\n点击确定(换纸完成)，点击取消(不换纸)", tempTemplateIndex + 1);

                    tempTemplateIndex = pages[i].TemplateIndex;

                    bool isConfirm = true;
                    while (true)
                    {
                        if (ReportService.Instance.GetPrinterStatus(printer.PrinterIndex) == "空闲")
                        {
                            isConfirm = UIUtils.Confirm(prompt);
                            break;
                        }
                    }

                    if (isConfirm) PrintingPageIndex = 0;
                    ReportService.Instance.BeginDoc(printer.PrinterIndex);
                }

                PrintPage(pages[i]);

                PrintingPageIndex++;
            }

            PrintingPageIndex = 0;
        }

        /// <summary>
        /// BeginPage uses the PrinterIndex property, which prefers the dialog. Render and EndPage
        /// use printer.PrinterIndex. EndPage runs in finally, so the page is closed even if
        /// rendering throws.
        /// </summary>
        private void PrintPage(Page page)
        {
            ReportService.Instance.BeginPage(PrinterIndex);
            try
            {
                // Reloads the index from the service just before rendering, replacing any index
                // matched by name in InitPrinter.
                Printer.PrinterIndex = ReportService.Instance.GetPrinterIndex();
                page.Render(printer);
            }
            finally
            {
                ReportService.Instance.EndPage(printer.PrinterIndex);
            }
        }

        /// <summary>
        /// Starts from the service's current printer, then reads the semicolon-separated printer
        /// list. Paper index and DPI are read last, for whichever printer is chosen.
        /// </summary>
        private void InitPrinter()
        {
            printer.RenderState = RenderState.Print;
            printer.PrinterIndex = ReportService.Instance.GetPrinterIndex();

            string printerNamestr = ReportService.Instance.GetPrinters();
            if (!string.IsNullOrEmpty(printerNamestr.Trim()))
            {
                string[] printerNames = printerNamestr.Split(';');

                string settingPrinterName = printSetting != null && !string.IsNullOrEmpty(printSetting.PrinterName)
                                                ? printSetting.PrinterName
                                                : Instance.Template.PageSettings.PrinterName;
                // With no printer name set and the index on the last entry, or with the index past
                // the list, the papers of printer 0 are requested and the index is read again. For
                // example, the list A;B;C with index 2 and no name triggers this.
                if ((printer.PrinterIndex == printerNames.Length - 1 && string.IsNullOrEmpty(settingPrinterName)) || printer.PrinterIndex >= printerNames.Length)
                {
                    ReportService.Instance.GetPrinterPapers(0);
                    printer.PrinterIndex = ReportService.Instance.GetPrinterIndex();
                }

                // A name from the dialog, or else from the page settings, selects the matching
                // entry. With duplicate names the last match wins; an unknown name leaves the
                // index as it was.
                if (!string.IsNullOrEmpty(settingPrinterName))
                {
                    for (int i = 0; i < printerNames.Length; i++)
                    {
                        if (settingPrinterName.Equals(printerNames[i]))
                            printer.PrinterIndex = i;
                    }
                }
            }

            printer.PaperIndex = GetPaperIndex();

            int dpix = ReportService.Instance.GetPrinterDpiX(printer.PrinterIndex);
            int dpiy = ReportService.Instance.GetPrinterDpiY(printer.PrinterIndex);
            printer.Dpi = new Size(dpix, dpiy);
        }

        /// <summary>
        /// Returns the position of the template's paper name in the printer's list. If the name is
        /// absent it returns the custom paper's position, and if that is missing too it throws an
        /// AbortException naming the paper.
        /// </summary>
        private int GetPaperIndex()
        {
            string paperName = Template.PageSettings.PaperTypeName;
            string[] names = ReportService.Instance.GetPrinterPapers(printer.PrinterIndex);
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];

                if (name.Equals(paperName))
                {
                    return i;
                }
            }

            int customPaperIndex = GetCustomPaperIndex();
            if (customPaperIndex != -1)
                return customPaperIndex;
            else throw new AbortException(string.Format("对应名称为“{0}”的纸张没找到，请重新设置纸张后再试。", paperName));
        }

        private void SetPrinterPaper()
        {
            string paperName = GetPaperName();

            // Without fixed height, custom paper is sized to the first page's width and to
            // UnFixedPrinterPageHeight plus the page-footer band height, both times 10.
            if (!Instance.Template.PageSettings.FixedHeight)
            {
                Page page = content.Pages[0];
                int pageCount = Instance.Content.SplitPageCount;
                int customPageIndex = GetCustomPageIndex();
                ReportService.Instance.SetPrinterPaper(printer.PrinterIndex, customPageIndex);
                double printerPageHeight = Instance.Template.PageSettings.UnFixedPrinterPageHeight + Template.CurrentPage.CalcBandHeight(BandKind.PageFooter);
                ReportService.Instance.SetPrinterPaperSize(printer.PrinterIndex, page.Width * 10, printerPageHeight * 10);
            }
            else
            {
                // Custom paper chosen with fixed height takes its size from the page settings.
                // Overprint and distributing reports also add PrinterOffsetHeight to the height.
                if ("自定义纸张".Equals(paperName))
                {
                    ReportService.Instance.SetPrinterPaper(printer.PrinterIndex, printer.PaperIndex);
                    ReportService.Instance.SetPrinterPaperOrientation(printer.PrinterIndex, GetPaperOrientation());
                    double printerPageWidth = Instance.Template.PageSettings.PageWidth * 10;
                    double printerPageHeight = Instance.Template.PageSettings.PageHeight * 10;
                    if (Instance.Template.ReportKind == ReportKind.OverprintReport
                        || Instance.Template.ReportKind == ReportKind.DistributingReport)
                    {
                        printerPageHeight += instance.Template.CurrentPage.PrinterOffsetHeight;
                    }
                    ReportService.Instance.SetPrinterPaperSize(printer.PrinterIndex, printerPageWidth, printerPageHeight);
                }
                else if ((Instance.Template.ReportKind == ReportKind.OverprintReport
                    || Instance.Template.ReportKind == ReportKind.DistributingReport)
                    && instance.Template.CurrentPage.PrinterOffsetHeight > 0)
                {
                    // A named paper with a positive offset switches to custom paper when the
                    // printer has one. For example, PageHeight 297 with an offset of 20 sets a
                    // height of 2970 + 20 = 2990. Without custom paper only the paper and
                    // orientation are set.
                    int customPageIndex = GetCustomPaperIndex();
                    if (customPageIndex != -1)
                    {
                        ReportService.Instance.SetPrinterPaper(printer.PrinterIndex, customPageIndex);
                        ReportService.Instance.SetPrinterPaperOrientation(printer.PrinterIndex, GetPaperOrientation());
                        double printerPageWidth = Instance.Template.PageSettings.PageWidth * 10;
                        double printerPageHeight = Instance.Template.PageSettings.PageHeight * 10 + instance.Template.CurrentPage.PrinterOffsetHeight;
                        ReportService.Instance.SetPrinterPaperSize(printer.PrinterIndex, printerPageWidth, printerPageHeight);
                    }
                    else
                    {
                        ReportService.Instance.SetPrinterPaper(printer.PrinterIndex, printer.PaperIndex);
                        ReportService.Instance.SetPrinterPaperOrientation(printer.PrinterIndex, GetPaperOrientation());
                    }
                }
                else
                {
                    ReportService.Instance.SetPrinterPaper(printer.PrinterIndex, printer.PaperIndex);
                    ReportService.Instance.SetPrinterPaperOrientation(printer.PrinterIndex, GetPaperOrientation());
                }
            }
        }

        /// <summary>
        /// Returns -1 when the printer lists no 自定义纸张 entry; callers use that to fall back.
        /// </summary>
        private int GetCustomPaperIndex()
        {
            string[] names = ReportService.Instance.GetPrinterPapers(printer.PrinterIndex);
            int index = -1;
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                if (name.Equals("自定义纸张"))
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Reads the name at printer.PaperIndex, so InitPrinter must have set PaperIndex first.
        /// </summary>
        private string GetPaperName()
        {
            return ReportService.Instance.GetPrinterPapers(printer.PrinterIndex)[printer.PaperIndex];
        }


        /// <summary>
        /// The enum's integer value is passed to the service unchanged.
        /// </summary>
        private int GetPaperOrientation()
        {
            PageOrientation orientation = Instance.Template.PageSettings.PageOrientation;
            return (int)orientation;
        }


        /// <summary>
        /// Same search as GetCustomPaperIndex, but it throws instead of returning -1. It also
        /// throws when the service returns no list. It is used where custom paper is required.
        /// </summary>
        private int GetCustomPageIndex()
        {
            string[] names = ReportService.Instance.GetPrinterPapers(printer.PrinterIndex);

            if (names == null)
            {
                throw new Exception(string.Format("获取纸张信息时失败，请确认。"));
            }

            for (int i = 0; i < names.Length; i++)
            {
                if ("自定义纸张".Equals(names[i]))
                {
                    return i;
                }
            }
            throw new Exception(string.Format("当前打印机不支持自定义纸张，请更换支持自定义纸张的打印机或者取消“固定纸张高度选项”。"));
        }

        /// <summary>
        /// Replaces every table in the dataset with one table per worksheet, in sheet order. The
        /// workbook is read from the bytes the service loads.
        /// </summary>
        public void LoadDataFromXls(string filename)
        {
            ReportService.Instance.GetScreenDpi(downLoadFileDoor);

            DataSet dataSet = Dataset.DataSet;
            dataSet.Tables.Clear();
            byte[] buffer = ReportService.Instance.LoadBinaryFile(filename);
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                Workbook book = Workbook.Load(stream);
                imageCache = new Dictionary<string, byte[]>();
                foreach (Worksheet sheet in book.Worksheets)
                {
                    DataTable table = new DataTable();
                    string tableName = sheet.Name;
                    // An unnamed sheet takes 表 plus the next table count; the third table becomes
                    // 表3.
                    if (string.IsNullOrEmpty(tableName))
                    {
                        tableName = "表" + (dataSet.Tables.Count + 1);
                    }
                    table.TableName = tableName;
                    dataSet.Tables.Add(table);
                    LoadDataTableFromSheet(sheet, table);
                }
            }
        }

        /// <summary>
        /// Row 0 gives the column names. Blank header cells add no column, and a name longer than
        /// 31 characters aborts the load.
        /// </summary>
        private void LoadDataTableFromSheet(Worksheet sheet, DataTable table)
        {
            //row0是表头
            WorksheetRow headRow = sheet.Rows[0];
            //第二行开始才是数据和表体
            foreach (WorksheetCell cell in headRow.Cells)
            {
                // The column object is created before the name checks, so a skipped blank header
                // just drops it.
                DataColumn column = new DataColumn();
                object cellValue = cell.Value;
                string columnName = cellValue != null ? cellValue.ToString() : null;

                if (string.IsNullOrEmpty(columnName))
                {
                    continue;
                }

                CheckColumnNameLength(columnName);

                if (string.IsNullOrEmpty(columnName))
                {
                    columnName = "列" + (table.Columns.Count + 1);
                }
                else
                {
                    // The suffix must follow at least one character. Photo[IMG] becomes a byte[]
                    // column named Photo, while a header that starts with [IMG] stays a plain
                    // column with that text.
                    int index = columnName.IndexOf(cImageColumnPostfix);
                    if (index > 0)
                    {
                        columnName = columnName.Substring(0, index);
                        column.DataType = typeof(byte[]);
                    }
                }
                column.ColumnName = columnName;
                table.Columns.Add(column);
            }

            int columnCount = table.Columns.Count;

            // Data rows are filled left to right by position; cells past the last column are
            // dropped, and rows with no cells are skipped.
            foreach (WorksheetRow row in sheet.Rows)
            {
                if (row == headRow)
                    continue;

                if (!row.HasCells)
                {
                    continue;
                }

                int colIndex = 0;
                DataRow dataRow = table.NewRow();
                foreach (WorksheetCell cell in row.Cells)
                {
                    object cellValue = GetCellValue(cell);

                    if (colIndex >= columnCount)
                    {
                        break;
                    }

                    DataColumn column = table.Columns[colIndex];

                    // In an image column the cell text is a file name. LoadImage swaps it for the
                    // file's bytes, or for null when the cell is blank.
                    if (column.DataType == typeof(byte[]))
                    {
                        string name = cellValue != null ? cellValue.ToString() : null;
                        cellValue = LoadImage(name);
                    }

                    dataRow[colIndex] = cellValue;

                    colIndex++;
                }

                table.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// Formatted strings become plain text. Other values that are not doubles are returned as
        /// they are.
        /// </summary>
        private static object GetCellValue(WorksheetCell cell)
        {
            object cellValue = cell.Value;

            if (cellValue is FormattedString)
            {
                cellValue = cellValue.ToString();
            }
            else if (cellValue != null && cellValue.GetType() == typeof(double))
            {
                double dblTime = (double)cellValue;
                try
                {
                    DateTime dtime = DateTime.FromOADate(dblTime);
                    // A double under a format containing yy becomes a date string, or a
                    // date-and-time string when there is a fraction: 45000.5 keeps a time part,
                    // 45000 does not. A format with mm but no yy, such as h:mm, gives a time
                    // string. Any other format keeps the double. FromOADate's ArgumentException
                    // for out-of-range values also keeps the raw double.
                    if (cell.CellFormat.FormatString.IndexOf("yy", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        double tempDblTime = dblTime - Math.Floor(dblTime);
                        return tempDblTime > 0 ? DateUtils.DateTimeToStr(dtime) : DateUtils.DateToStr(dtime);
                    }
                    else if (cell.CellFormat.FormatString.IndexOf("yy", StringComparison.OrdinalIgnoreCase) <= 0
                        && cell.CellFormat.FormatString.IndexOf("mm", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return DateUtils.TimeToStr(dtime);
                    }
                }
                catch (ArgumentException)
                {

                }
            }
            return cellValue;
        }

        /// <summary>
        /// Names are resolved under the xls folder, so a.png loads xls\a.png. Whatever the service
        /// returns is cached by path for the rest of this load.
        /// </summary>
        private byte[] LoadImage(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            string path = "xls\\" + name;
            byte[] buffer;
            if (!imageCache.TryGetValue(path, out buffer))
            {
                buffer = ReportService.Instance.LoadBinaryFile(path);

                imageCache[path] = buffer;
            }

            return buffer;
        }

        /// <summary>
        /// Writes a folder named test_ plus the current time as yyyyMMddHHmmss. It holds the
        /// serialized template as .rpt, the dataset as .xls with image files beside it, and a copy
        /// of the .elf file. It then shows the directory of the copied file and opens the export
        /// folder.
        /// </summary>
        internal void ExportDataForTest()
        {
            string name = Instance.TemplateName;
            string exportImgDir = string.Format("test_{0}\\", DateTime.Now.ToString("yyyyMMddHHmmss"));
            string exportDir;
            using (IWaitingProgressor waitingProgressor = UIUtils.ShowWaitingProgressor("正在导出"))
            {
                string templateFilename = exportImgDir + name + ".rpt";
                ReportService.Instance.SaveTextFile(templateFilename, new XmlSerializer().Serialize(Instance.Template));
                string filename = exportImgDir + name + ".xls";
                DataSet dataSet = Instance.Dataset.DataSet;
                ExportXlsForTest(dataSet, filename, exportImgDir, waitingProgressor);

                //导出carpa.elf;
                string fileName = ReportService.Instance.CopyFile("galbenia.elf", exportImgDir + "galbenia.elf");
                //获取当前文件名的目录;
                exportDir = Path.GetDirectoryName(fileName);
            }

            string prompt = string.Format("谢谢反馈出错信息！请把以下目录中所有文件发给Contoso相关人员处理：\n{0}",
                exportDir);
            Galbenia.Windows.Common.MessageBox.Show(prompt);
            ReportService.Instance.OpenDir(exportImgDir);
        }

        /// <summary>
        /// Each table gets its own sheet starting at row 0, with image columns marked and images
        /// written out. The user export instead stacks all tables on one sheet.
        /// </summary>
        private void ExportXlsForTest(DataSet dataSet, string filename, string exportImgDir,
            IWaitingProgressor progressor)
        {
            Workbook book = new Workbook();
            int tableIndex = 0;
            foreach (DataTable table in dataSet.Tables)
            {
                string tableName = table.TableName;
                if (string.IsNullOrEmpty(tableName))
                {
                    tableName = "表" + (tableIndex + 1);
                }
                //在状态栏显示当前正在导出的表名;
                progressor.UpdateStatus("正在导出 " + tableName);

                Worksheet sheet = book.Worksheets.Add(tableName);
                sheet.DefaultColumnWidth = 2560;
                int rowIndex = 0;
                ExportDetailTable(table, sheet, ref rowIndex, true, exportImgDir, tableIndex, progressor);

                tableIndex++;
            }
            SaveXls(book, filename);
        }

        /// <summary>
        /// Aborts without export permission or once the shared limit is used up. Tables over 256
        /// columns only get a warning; the cut itself happens in the grid export, which stops after
        /// column index 255.
        /// </summary>
        internal void ExportDataForUser()
        {
            if (!AllowExport) throw new AbortException("没有导出权限或导出数据超出限制次数，不能导出!");

            DataSet dataSet = Instance.Dataset.DataSet;
            foreach (DataTable table in dataSet.Tables)
            {
                if (table.Columns.Count > 256)
                    System.Windows.MessageBox.Show("数据表超过256列,只能导出前256列", "提示", System.Windows.MessageBoxButton.OK);
            }

            string defaultName = string.Format("{0}数据-{1}", TemplateName, DateTime.Now.ToString("yyyy_MM_dd-HH_mm_ss"));
            ReportService.Instance.GetScreenDpi(downLoadFileDoor);
            string filename = ReportService.Instance.GetSaveFileName(defaultName, "Excel 文件|*.xls", ".xls");
            // A cancelled save dialog returns with nothing written. A name without .xls has the
            // extension appended.
            if (string.IsNullOrEmpty(filename)) return;

            if (!filename.EndsWith(".xls"))
            {
                filename += ".xls";
            }

            using (IWaitingProgressor progressor = UIUtils.ShowWaitingProgressor("正在导出"))
            {
                ExportXlsForUser(dataSet, filename, progressor);
            }

            // The file is opened and counted as an export only when FileIsUsing is false.
            if (!FileIsUsing)
            {
                ReportService.Instance.OpenExcelFile(filename);
                instance.ExportTimes += 1;
            }
        }

        /// <summary>
        /// Everything goes on one sheet: a bold title row with the template name, then each table
        /// in turn with a blank row after it.
        /// </summary>
        private void ExportXlsForUser(DataSet dataSet, string filename, IWaitingProgressor progressor)
        {
            Workbook book = new Workbook();
            book.Worksheets.Clear();
            Worksheet sheet = book.Worksheets.Add("导出数据");
            sheet.DefaultColumnWidth = 2560;

            // The title spans the first detail table's column count, capped at 16. With 5 detail
            // columns it merges columns 0 to 4; with no detail table it spans 16.
            int titleColumnCount = int.MaxValue;
            if (dataSet.Tables.Count >= 2)
            {
                titleColumnCount = dataSet.Tables[1].Columns.Count;
            }
            titleColumnCount = Math.Min(16, titleColumnCount);

            WorksheetMergedCellsRegion titleRegion = sheet.MergedCellsRegions.Add(0, 0, 0, titleColumnCount - 1);
            titleRegion.CellFormat.Alignment = HorizontalCellAlignment.Center;
            WorksheetCell titleCell = titleRegion.TopLeftCell;
            IWorkbookFont titleFont = titleCell.CellFormat.Font;
            titleFont.Height = 320;
            titleFont.Bold = ExcelDefaultableBoolean.True;
            InitCell(titleCell);
            titleCell.Value = TemplateName;

            int rowIndex = 1;
            int tableIndex = 0;
            foreach (DataTable table in dataSet.Tables)
            {
                string tableName = table.TableName;
                if (string.IsNullOrEmpty(tableName))
                {
                    tableName = "表" + (tableIndex + 1);
                }
                progressor.UpdateStatus("正在导出 " + tableName);

                // A first table with at most one row is written as name and value pairs. Any other
                // table is written as a grid.
                if (tableIndex == 0 && table.Rows.Count <= 1)
                {
                    ExportMasterTable(table, sheet, ref rowIndex);
                }
                else
                {
                    ExportDetailTable(table, sheet, ref rowIndex, false, null, tableIndex, progressor);
                }

                tableIndex++;
                // Leaves one empty row between tables.
                rowIndex++;
            }
            SaveXls(book, filename);
            progressor.Hide();
        }

        /// <summary>
        /// Serializes the whole workbook to memory and hands the bytes to the service in a single
        /// save.
        /// </summary>
        private static void SaveXls(Workbook book, string filename)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                book.Save(stream);
                byte[] buffer = stream.ToArray();
                ReportService.Instance.SaveBinaryFile(filename, buffer);
            }
        }

        /// <summary>
        /// Writes a bold name cell and its value on one row per column, taking values from the
        /// first row; when the table is empty the values are null. Columns whose names start with
        /// an underscore are skipped.
        /// </summary>
        private void ExportMasterTable(DataTable table, Worksheet sheet, ref int rowIndex)
        {
            WorksheetCell cell;
            DataRow row = table.Rows.Count >= 1 ? table.Rows[0] : null;
            ReplaceDetailColumnName.Clear();

            foreach (DataColumn column in table.Columns)
            {
                string columnName = column.ColumnName;
                if (columnName[0] == '_')
                {
                    continue;
                }

                // Columns used as expand head texts or expand cells are not written. Their values
                // go into ReplaceDetailColumnName, so detail headers with those names show the
                // master value instead.
                if (IsHiddenField(columnName))
                {
                    ReplaceDetailColumnName.Add(columnName, Convert.ToString(GetRowValue(row, column)));
                }
                else
                {
                    cell = sheet.GetCell(rowIndex, 0);
                    InitCell(cell);
                    cell.CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
                    cell.Value = columnName;
                    cell.CellFormat.WrapText = ExcelDefaultableBoolean.True;

                    cell = sheet.GetCell(rowIndex, 1);
                    InitCell(cell);
                    object value = GetRowValue(row, column);
                    cell.Value = value;
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// True when the name equals any head expand's CellText or any name in its CellArray. It is
        /// always false while CellExpand has no expands.
        /// </summary>
        private bool IsHiddenField(string columnName)
        {
            if (instance.CellExpand.HasExpand)
            {
                foreach (CellExpandInfo expandInfo in instance.CellExpand.HeadExpands)
                {
                    if (expandInfo.CellText == columnName)
                    {
                        return true;
                    }

                    foreach (string cellName in expandInfo.CellArray)
                    {
                        if (cellName == columnName) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The expanded layout applies only to detail tables (index above 0) and only when cell
        /// expansion exists. Either way the progress bar is filled at the end.
        /// </summary>
        private void ExportDetailTable(DataTable table, Worksheet sheet, ref int rowIndex, bool exportImg, string exportImgDir,
            int tableIndex, IWaitingProgressor progressor)
        {
            if (instance.CellExpand.HasExpand && tableIndex > 0)
            {
                rowIndex = ExportExpandDetailTable(table, sheet, rowIndex, exportImg, exportImgDir, tableIndex, progressor);
            }
            else
            {
                rowIndex = ExpandCommonDatailTable(table, sheet, rowIndex, exportImg, exportImgDir, tableIndex, progressor);
            }
            progressor.Value = progressor.Maximum;
        }

        /// <summary>
        /// Writes a bold header row, then one row per data row, cutting at 256 columns (indexes 0
        /// to 255). A header matching a key in ReplaceDetailColumnName shows the stored master
        /// value. Progress is updated every 100 rows.
        /// </summary>
        private int ExpandCommonDatailTable(DataTable table, Worksheet sheet, int rowIndex, bool exportImg, string exportImgDir,
            int tableIndex, IWaitingProgressor progressor)
        {
            int columnCount = table.Columns.Count;
            WorksheetCell cell;

            for (int i = 0; i < columnCount; i++)
            {
                if (i > 255)
                {
                    break;
                }

                DataColumn column = table.Columns[i];
                string columnName = column.ColumnName;
                if (exportImg && IsImageColumn(column))
                {
                    columnName += cImageColumnPostfix;
                }

                cell = sheet.GetCell(rowIndex, i);
                InitCell(cell);
                cell.CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
                cell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                cell.Value = ReplaceDetailColumnName.Keys.Contains(columnName) ? ReplaceDetailColumnName[columnName] : columnName;
            }
            rowIndex++;

            progressor.Maximum = table.Rows.Count;
            progressor.Value = 0;
            int exportedRowCount = 0;

            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    if (i > 255)
                    {
                        break;
                    }

                    cell = sheet.GetCell(rowIndex, i);
                    DataColumn column = table.Columns[i];
                    object value = GetRowValue(row, column);
                    if (exportImg && IsImageColumn(column))
                    {
                        // Image files are named by table and sheet row, so table 2 at row 7 gives
                        // 2_7.png. The cell keeps the file name when bytes were saved; otherwise
                        // it keeps GetRowValue's result, which is null for bytes.
                        string imageName = string.Concat(tableIndex, "_", rowIndex, ".png");
                        if (SaveImageToFile(row[column], exportImgDir + imageName))
                        {
                            value = imageName;
                        }
                    }
                    InitCell(cell);
                    cell.Value = value;
                }
                rowIndex++;
                exportedRowCount++;
                if (exportedRowCount % 100 == 0)
                {
                    progressor.Value = exportedRowCount;
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Builds the column order with the expand rules, then writes headers and rows as the
        /// common export does. A name missing from the table still takes a column position: it gets
        /// an empty header, and its data cells are skipped.
        /// </summary>
        private int ExportExpandDetailTable(DataTable table, Worksheet sheet, int rowIndex, bool exportImg, string exportImgDir,
            int tableIndex, IWaitingProgressor progressor)
        {
            List<string> newColumnNames = new List<string>();
            IList<IList<DataColumn>> allExpandColumns = new List<IList<DataColumn>>();

            // AllExpandFiledsDic must hold an entry for tableIndex - 1; detail table 1 uses key 0.
            // An empty list selects the common layout, a non-empty one the dynamic layout.
            if (instance.AllExpandFiledsDic[tableIndex - 1].Count == 0)
            {
                CalCommonExpand(table, newColumnNames, allExpandColumns);
            }
            else
            {
                CalDynamicExpand(table, newColumnNames, allExpandColumns, tableIndex);
            }

            WorksheetCell cell;
            int colIndex = 0;
            foreach (string columnName in newColumnNames)
            {
                if (colIndex > 255)
                {
                    break;
                }

                string headText = string.Empty;
                bool isExpandColumn = false;
                for (int i = 0; i < allExpandColumns.Count; i++)
                {
                    IList<DataColumn> expandColumns = allExpandColumns[i];
                    for (int j = 0; j < expandColumns.Count; j++)
                    {
                        if (columnName == expandColumns[j].ColumnName)
                        {
                            // The j-th column of a group takes the j-th size text of this table's
                            // head. When a name appears in several groups, the last match wins.
                            string[] sizes = instance.CellExpand.GetHeadComineSizes(tableIndex - 1);
                            headText = sizes[j];
                            isExpandColumn = true;
                        }
                    }
                }

                // Non-expand headers use the table's column name. Expand headers keep the size
                // text found above.
                DataColumn column = table.Columns.Find(columnName);
                if (!isExpandColumn && column != null) headText = column.ColumnName;
                if (exportImg && IsImageColumn(column))
                {
                    headText += cImageColumnPostfix;
                }

                cell = sheet.GetCell(rowIndex, colIndex);
                InitCell(cell);
                cell.CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
                cell.CellFormat.WrapText = ExcelDefaultableBoolean.True;
                cell.Value = ReplaceDetailColumnName.Keys.Contains(headText) ? ReplaceDetailColumnName[headText] : headText;
                colIndex++;
            }
            rowIndex++;

            progressor.Maximum = table.Rows.Count;
            progressor.Value = 0;
            int exportedRowCount = 0;

            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < newColumnNames.Count; i++)
                {
                    if (i > 255)
                    {
                        break;
                    }

                    cell = sheet.GetCell(rowIndex, i);
                    DataColumn column = table.Columns.Find(newColumnNames[i]);
                    if (column == null)
                    {
                        continue;
                    }

                    object value = GetRowValue(row, column);
                    if (exportImg && IsImageColumn(column))
                    {
                        string imageName = string.Concat(tableIndex, "_", rowIndex, ".png");
                        if (SaveImageToFile(row[column], exportImgDir + imageName))
                        {
                            value = imageName;
                        }
                    }
                    InitCell(cell);
                    cell.Value = value;
                }
                rowIndex++;
                exportedRowCount++;
                if (exportedRowCount % 100 == 0)
                {
                    progressor.Value = exportedRowCount;
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Collects one start position per original head expand of this detail table (PageIndex
        /// equal to tableIndex - 1), each position once. The position is where that expand's first
        /// cell name sits in the table. For each expand field present, the group holds columns
        /// named field plus 0, 1, and so on, up to the length of the i-th head expand's CellArray.
        /// Field Size with 3 cells gives Size0, Size1 and Size2.
        /// </summary>
        private void CalDynamicExpand(DataTable table, List<string> newColumnNames, IList<IList<DataColumn>> allExpandColumns, int tableIndex)
        {
            IList<int> startIndexes = new List<int>();
            foreach (CellExpandInfo expandInfo in instance.CellExpand.OrigHeadExpands)
            {
                if (expandInfo.PageIndex != tableIndex - 1)
                {
                    continue;
                }

                int startIndex = FindExpandStartIndex(table, expandInfo.CellArray[0]);
                if (!startIndexes.Contains(startIndex)) startIndexes.Add(startIndex);
            }

            int columnCount = table.Columns.Count;
            IList<int> missingCounts = new List<int>();
            string[] expandFields = instance.ExpandFiledsDic[tableIndex - 1];
            for (int i = 0; i < expandFields.Length; i++)
            {
                int fieldIndex = FindExpandFiledIndex(table, expandFields[i]);
                if (fieldIndex < 0)
                {
                    continue;
                }

                int missingCount = 0;
                List<DataColumn> expandColumns = new List<DataColumn>();
                for (int j = 0; j < instance.CellExpand.HeadExpands[i].CellArray.Length; j++)
                {
                    DataColumn column = table.Columns.Find(expandFields[i] + j);
                    if (column != null) expandColumns.Add(column);
                    else missingCount++;
                }
                missingCounts.Add(missingCount);
                allExpandColumns.Add(expandColumns);
            }

            // Walks the table's columns in order. At a start position, the group at the same place
            // in the group list is inserted in place of the column there. Other columns are kept
            // unless already listed, equal to a head expand's CellText, or named SizeGroup.
            for (int k = 0; k < columnCount; k++)
            {
                string columnName = table.Columns[k].ColumnName;
                int expandIndex = startIndexes.IndexOf(k);
                if (expandIndex >= 0)
                {
                    IList<DataColumn> expandColumns = allExpandColumns[expandIndex];
                    for (int i = 0; i < expandColumns.Count; i++)
                    {
                        newColumnNames.Add(expandColumns[i].ColumnName);
                    }
                }
                else if (!newColumnNames.Contains(columnName))
                {
                    bool isExpandText = false;
                    foreach (CellExpandInfo expandInfo in instance.CellExpand.HeadExpands)
                    {
                        if (expandInfo.CellText == columnName)
                        {
                            isExpandText = true;
                        }
                    }

                    if (!isExpandText && columnName != SizeGroup) newColumnNames.Add(columnName);
                }
            }
        }

        /// <summary>
        /// Makes one empty group per head expand, then walks the columns. A column named in a
        /// CellArray joins the first matching group and stays in the order; a column equal to a
        /// CellText is dropped. With CellText Size and cells S and M, the columns Item, Size, S, M
        /// give the order Item, S, M and the group S, M.
        /// </summary>
        private static void CalCommonExpand(DataTable table, List<string> newColumnNames, IList<IList<DataColumn>> allExpandColumns)
        {
            int columnCount = table.Columns.Count;
            for (int i = 0; i < instance.CellExpand.HeadExpands.Count; i++)
            {
                IList<DataColumn> expandColumns = new List<DataColumn>();
                allExpandColumns.Add(expandColumns);
            }

            for (int k = 0; k < columnCount; k++)
            {
                string columnName = table.Columns[k].ColumnName;
                bool isExpandText = false;
                for (int i = 0; i < instance.CellExpand.HeadExpands.Count; i++)
                {
                    CellExpandInfo expandInfo = instance.CellExpand.HeadExpands[i];
                    if (columnName == expandInfo.CellText)
                    {
                        isExpandText = true;
                        break;
                    }

                    bool found = false;
                    foreach (string cellName in expandInfo.CellArray)
                    {
                        if (cellName == columnName)
                        {
                            allExpandColumns[i].Add(table.Columns[k]);
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }

                if (!isExpandText) newColumnNames.Add(columnName);
            }
        }

        /// <summary>
        /// Exact name match. A -1 result is still stored by CalDynamicExpand, but no column has
        /// that index, so that slot never matches.
        /// </summary>
        private int FindExpandStartIndex(DataTable table, string name)
        {
            int index = -1;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (table.Columns[i].ColumnName == name)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Prefix match: field Size finds Size0. The result is used only as a presence test, and
        /// below 0 means the field is skipped.
        /// </summary>
        private int FindExpandFiledIndex(DataTable table, string name)
        {
            int index = -1;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (table.Columns[i].ColumnName.StartsWith(name))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Only a byte[] value is written. Anything else, including null, writes nothing and
        /// returns false.
        /// </summary>
        private static bool SaveImageToFile(object value, string filename)
        {
            if (value == null || value.GetType() != typeof(byte[]))
            {
                return false;
            }

            byte[] buffer = (byte[])value;
            ReportService.Instance.SaveBinaryFile(filename, buffer);
            return true;
        }

        private static bool IsImageColumn(DataColumn column)
        {
            return column.DataType == typeof(byte[]);
        }

        /// <summary>
        /// A null row gives null, and byte values are blanked to null.
        /// </summary>
        private static object GetRowValue(DataRow row, DataColumn column)
        {
            if (row == null) return null;

            object value = row[column];
            if (value != null && value.GetType() == typeof(byte[]))
            {
                value = null;
            }
            else
            {
                decimal decimalValue;
                if (IsDecimal(value, out decimalValue))
                {
                    // Text that converts to a decimal with the same text becomes that decimal, so
                    // 12.5 is exported as a number while 012 stays text. Only values that fail the
                    // decimal test are tried as dates.
                    if (decimalValue.ToString() == value.ToString()) value = decimalValue;
                }
                else
                {
                    DateTime dateValue;
                    if (ConvertUtils.TryConvertToDate(value, out dateValue))
                    {
                        value = dateValue;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Null values and empty text never count as decimals, so they go on to the date test.
        /// </summary>
        private static bool IsDecimal(object value, out decimal d)
        {
            d = 0;
            if (value == null) return false;
            if (string.IsNullOrEmpty(value.ToString())) return false;
            return ConvertUtils.TryConvertToDecimal(value, out d);
        }

        /// <summary>
        /// Every written cell passes through here, which sets the font to 宋体 and nothing else.
        /// </summary>
        private static void InitCell(WorksheetCell cell)
        {
            cell.CellFormat.Font.Name = "宋体";
        }

        /// <summary>
        /// Reads the service's comma-separated version text once. Null, or text that does not split
        /// into exactly two parts, becomes two empty strings. That fallback is cached too, so
        /// indexes 0 and 1 can always be read.
        /// </summary>
        internal static string[] VersionInfo
        {
            get
            {
                if (versionInfo == null)
                {
                    string info = ReportService.Instance.GetVersionInfo();
                    versionInfo = info != null ? info.Split(',') : null;
                    if (versionInfo == null || versionInfo.Length != 2)
                    {
                        versionInfo = new string[] { string.Empty, string.Empty };
                    }
                }
                return versionInfo;
            }
        }

        /// <summary>
        /// Filled by ExportMasterTable with hidden master columns and their values, and cleared at
        /// the start of each master export. Detail header cells whose text is a key show the stored
        /// value instead.
        /// </summary>
        IDictionary<string, string> ReplaceDetailColumnName = new Dictionary<string, string>();
        /// <summary>
        /// Guards QueryClose while the save-changes box is open. It is cleared when the box closes.
        /// </summary>
        bool isShownAskBox = false;
        /// <summary>
        /// -1 means no limit. allowExport and allowPrint are the permission flags that AllowExport
        /// and AllowPrint combine with the limit.
        /// </summary>
        int printTimesLimit = -1;
        bool allowExport = true;
        bool allowPrint = true;
        /// <summary>
        /// One entry per detail table. ExpandDynamic reads the entry at CurDetailTableIndex and
        /// treats values above -1 as active.
        /// </summary>
        internal IList<int> SizeGroupIndex = new List<int>();

        /// <summary>
        /// Keyed by detail position, with detail table 1 at key 0. A non-empty list switches that
        /// table to the dynamic layout in export and makes HasDynamicExpandCell true.
        /// </summary>
        internal IDictionary<int, IList<string>> AllExpandFiledsDic = new Dictionary<int, IList<string>>();

        /// <summary>
        /// Same keys. Each entry holds the field name prefixes that CalDynamicExpand looks for.
        /// </summary>
        internal IDictionary<int, string[]> ExpandFiledsDic = new Dictionary<int, string[]>();

        internal IDictionary<int, IDictionary<string, string>> TotalFieldDic = new Dictionary<int, IDictionary<string, string>>();

        //已经生成好的数据行信息，每张表用3个列表存放.0:表头 1:明细 2:表体
        public List<List<Row>> AllProducedDataRows = new List<List<Row>>();

        /// <summary>
        /// 当前在生成的明细表索引
        /// </summary>
        internal int CurDetailTableIndex { get; set; }

        /// <summary>
        /// 当前在生成的主表索引
        /// </summary>
        internal int CurMasterIndex { get; set; }

        internal bool DefaultUsePosPrint { get; set; }

        /// <summary>
        /// Selects which POS service calls are made. It also decides whether the preview paper
        /// width is read from the ini file.
        /// </summary>
        internal bool UseGalbeniaPos { get; set; }

        //已经生成好的文本信息，每张表用2个列表存放.0:表头 1:表体
        public List<List<TextElement>> AllProducedTextElements = new List<List<TextElement>>();

        /// <summary>
        /// Legacy:已经生成了几行表尾的内容
        /// </summary>
        internal int ProduedFootRowIndex { get; set; }

        /// <summary>
        /// 导出后的文件正在被使用标志
        /// </summary>
        internal bool FileIsUsing { get; set; }

        /// <summary>
        /// 刷新报表样式
        /// </summary>
        internal void RefreshByConfiguration(bool isFacade)
        {
            // Does nothing unless the store's font style says to use the configuration. A facade
            // call restyles BaseTemplate. Otherwise the current Template is restyled, and its
            // table controls are also re-rendered and told the content changed.
            FontStyle fontStyle = FileTemplateStore.TemplateInfo.FontStyle;
            if (!fontStyle.IsUseConfiguration) return;//常规报表样式

            Elements.Report template;
            if (isFacade)
                template = BaseTemplate;
            else template = Template;

            // Each page's Index is set to its list position. Only the first TableElement on a page
            // is restyled, and pages without one are skipped. Bands are produced first because the
            // row counts come from them.
            for (int i = 0; i < template.Pages.Count; i++)
            {
                Page page = template.Pages[i];
                page.Index = i;
                TableElement tableElement = null;
                foreach (var item in page.Elements)
                {
                    tableElement = item as TableElement;
                    if (tableElement != null)
                    {
                        break;
                    }
                }

                if (tableElement == null)
                    continue;

                page.ProduceBands();
                // count carries the running row offset through the three calls. With 2 head, 3
                // detail and 1 foot rows, table rows 0 to 1, 2 to 4 and 5 get the head, body and
                // foot fonts.
                int count = 0;
                RefreshHeadBand(fontStyle, page, tableElement, ref count);
                RefreshDetaiBand(fontStyle, page, tableElement, ref count);
                RefreshFootBand(fontStyle, page, tableElement, ref count);

                if (!isFacade)
                {
                    tableElement.ReportControl.RenderControl();
                    tableElement.ReportControl.ReportEditor.RaiseContentChange();
                }
            }
        }

        /// <summary>
        /// Counts Row elements in the body header band and applies the head settings to that many
        /// leading table rows. count is assigned rather than added, so it starts the offset.
        /// </summary>
        private static void RefreshHeadBand(FontStyle fontStyle, Page page, TableElement tableElement, ref int count)
        {
            Band headBand = page.Bands[BandKind.PageBodyHeader];
            int headRowCount = 0;
            foreach (var band in headBand.Elements)
            {
                if (band is Row)
                {
                    headRowCount++;
                }
            }

            count = headRowCount;
            for (int i = 0; i < headRowCount; i++)
            {
                Row tempRow = tableElement.Rows[i];
                foreach (Cell cl in tempRow.Cells)
                {
                    cl.FontName = fontStyle.HeadFontStyle;
                    cl.FontSize = fontStyle.HeadFontSize;
                    cl.TextColor = fontStyle.HeadFontColor;
                    cl.BoldFont = fontStyle.HeadIsBold;
                    cl.ItalicFont = fontStyle.HeadIsItalic;
                    cl.UnderlineFont = fontStyle.HeadIsUnderLine;
                }
            }
        }

        /// <summary>
        /// Applies the body settings to the rows after the current offset, then advances the offset
        /// by the detail row count.
        /// </summary>
        private static void RefreshDetaiBand(FontStyle fontStyle, Page page, TableElement tableElement, ref int count)
        {
            Band detailBand = page.Bands[BandKind.PageDetail];
            int detailRowCount = 0;
            foreach (var band in detailBand.Elements)
            {
                if (band is Row)
                {
                    detailRowCount++;
                }
            }

            for (int i = count; i < count + detailRowCount; i++)
            {
                Row tempRow = tableElement.Rows[i];
                foreach (Cell cl in tempRow.Cells)
                {
                    cl.FontName = fontStyle.BodyFontStyle;
                    cl.FontSize = fontStyle.BodyFontSize;
                    cl.TextColor = fontStyle.BodyFontColor;
                    cl.BoldFont = fontStyle.BodyIsBold;
                    cl.ItalicFont = fontStyle.BodyIsItalic;
                    cl.UnderlineFont = fontStyle.BodyIsUnderLine;
                }
            }
            count += detailRowCount;
        }

        /// <summary>
        /// Applies the foot settings to the rows after the head and detail rows, then advances the
        /// offset.
        /// </summary>
        private static void RefreshFootBand(FontStyle fontStyle, Page page, TableElement tableElement, ref int count)
        {
            Band footBand = page.Bands[BandKind.PageBodyFooter];
            int footRowCount = 0;
            foreach (var band in footBand.Elements)
            {
                if (band is Row)
                {
                    footRowCount++;
                }
            }

            for (int i = count; i < count + footRowCount; i++)
            {
                Row tempRow = tableElement.Rows[i];
                foreach (Cell cl in tempRow.Cells)
                {
                    cl.FontName = fontStyle.FootFontStyle;
                    cl.FontSize = fontStyle.FootFontSize;
                    cl.TextColor = fontStyle.FootFontColor;
                    cl.BoldFont = fontStyle.FootIsBold;
                    cl.ItalicFont = fontStyle.FootIsItalic;
                    cl.UnderlineFont = fontStyle.FootIsUnderLine;
                }
            }
            count += footRowCount;
        }

        public List<string> GroupFieldList = new List<string>();

        public IDictionary<int, int> EachTablePageCount = new Dictionary<int, int>();

        /// <summary>
        /// Read by UnFixedPaperPrint at each page's position to multiply the paper height.
        /// </summary>
        public IDictionary<int, int> EachPageSplitCount = new Dictionary<int, int>();

        internal int TableRows { get; set; }

        internal int TableColumns { get; set; }

        [DefaultValue(false)]
        internal bool AllowSaveBaseStyle { get; set; }

        /// <summary>
        /// Created on first access for the current TemplateName, after the service DPI call. An
        /// empty name throws InvalidOperationException. Changing TemplateName, or assigning null,
        /// makes the next read create a new store.
        /// </summary>
        internal FileTemplateStore FileTemplateStore
        {
            get
            {
                if (fileTemplateStore == null)
                {
                    ReportService.Instance.GetScreenDpi(downLoadFileDoor);

                    if (string.IsNullOrEmpty(TemplateName))
                        throw new InvalidOperationException();
                    fileTemplateStore = new FileTemplateStore(TemplateName);
                }

                return fileTemplateStore;
            }
            set { fileTemplateStore = value; }
        }
        FileTemplateStore fileTemplateStore;

        /// <summary>
        /// Acts only when a host script object exists. With more than two tables, the dataset's
        /// DetailTableIndex is set to 0 before the host's CloseHost is invoked.
        /// </summary>
        private void CloseHost()
        {
            if (ReportHostService != null)
            {
                if (instance.dataset.DataSet.Tables.Count > 2)
                    instance.dataset.DetailTableIndex = 0; //单列表打时，移除多列表附加的明细1
                ReportHostService.Invoke("CloseHost");
            }
        }

        /// <summary>
        /// Preview forms are inserted at the front of the list, so they close before the others.
        /// HasEdited is cleared before any form closes. When printing without a dialog, CloseHost
        /// runs after each form.
        /// </summary>
        private void CloseForms(Form[] forms)
        {
            List<Form> formList = new List<Form>();

            foreach (Form form in forms)
            {
                if (form is Preview)
                    formList.Insert(0, form);
                formList.Add(form);
            }

            Instance.Template.HasEdited = false;

            foreach (Form form in formList)
            {
                form.Close();
                if (instance.Template.PageSettings.IsPrintWithoutDialog)
                    CloseHost();
            }
        }

        private void CloseMDIForms()
        {
            CloseForms(PageManager.MDIForms);
        }

        private void ClosePopupForms()
        {
            CloseForms(PageManager.PopupForms);
        }

        /// <summary>
        /// Returns at once while the ask box is open, and treats a template that is not yet loaded
        /// as edited. Outside design mode, or without edits, everything closes immediately.
        /// </summary>
        internal void QueryClose(bool isDesign)
        {
            if (isShownAskBox) return;
            bool isTemplateEdited = instance.template == null || instance.template.HasEdited;

            instance.IsExecute = false;

            if (!isTemplateEdited || !isDesign)
            {
                CloseAll();
            }
            else
            {
                // On style 0, Yes closes the box and hands saving to the design form. On another
                // style it saves that style and the store, clears HasEdited and closes. No closes
                // without saving.
                int index = FileTemplateStore.TemplateInfo.CurrentStyleIndex;
                string itemStyle = index == 0 ? "关闭并保存" : "保存";

                string prompt =
                    string.Format(
                        "报表已变动，是否保存修改?\n      选择[是]则{0};\n      选择[否]则关闭不保存;\n      选择[取消]则继续编辑;", itemStyle);

                var askBox = new AskBoxFormAction(prompt, 350, 120);

                askBox.Form.btnYes.Click += (sender, e) =>
                {
                    if (index == 0)
                    {
                        askBox.Form.Close();
                        DesignForm.SaveReportTemplate();
                    }
                    else
                    {
                        if (FileTemplateStore != null)
                        {
                            FileTemplateStore.SaveStyle(Engine.Instance.Template, index);
                            FileTemplateStore.SaveTemplate();
                            Engine.instance.template.HasEdited = false;
                            CloseAll();
                        }
                    }
                };

                askBox.Form.btnNo.Click += (sender, e) => { CloseAll(); };
                askBox.Form.Closed += (sender, e) => isShownAskBox = false;

                askBox.ExecuteModal();
                isShownAskBox = true;
            }
        }

        /// <summary>
        /// Closes MDI forms, then popup forms, then the host.
        /// </summary>
        public void CloseAll()
        {
            CloseMDIForms();
            ClosePopupForms();
            CloseHost();
        }

        private void DoSaveStyleAs()
        {
            if (DesignForm == null) return;
            DesignForm.SaveStyleAs();
        }

        /// <summary>
        /// Returns the MDI form named TestDesign. When no such form is open it throws an
        /// AbortException instead of returning null.
        /// </summary>
        private Design DesignForm
        {
            get
            {
                foreach (Form form in PageManager.MDIForms)
                {
                    if (form.Name.Equals("TestDesign"))
                    {
                        return form as Design;
                    }
                }
                throw new AbortException(("请先打开设计页面!"));
            }
        }

        /// <summary>
        /// Display names in the store's style order.
        /// </summary>
        internal string[] StyleNames
        {
            get
            {
                List<string> list = new List<string>();
                foreach (TemplateStyleInfo templateStyle in FileTemplateStore.TemplateInfo.Styles)
                {
                    list.Add(templateStyle.StyleDisplayName);
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// Setting the index saves the store at once. It does not clear the cached template.
        /// </summary>
        internal int StyleIndex
        {
            get
            {
                return FileTemplateStore.TemplateInfo.CurrentStyleIndex;
            }
            set
            {
                FileTemplateStore.TemplateInfo.CurrentStyleIndex = value;
                FileTemplateStore.SaveTemplate();
            }
        }

        /// <summary>
        /// Names of up to 31 characters pass; 32 or more abort the load.
        /// </summary>
        private void CheckColumnNameLength(string dataFieldName)
        {
            if (dataFieldName.Length > 31) throw new AbortException("数据字段长度不能超过31个字节.");
        }

        /// <summary>
        /// Counts prints made in this session. Every print path adds to it, and it is compared with
        /// ExportTimes against PrintTimesLimit.
        /// </summary>
        internal int PrintTimes { get; set; }

        internal int ExportTimes { get; set; }

        internal int PrintTimesLimit
        {
            get { return printTimesLimit; }
            set { printTimesLimit = value; }
        }

        /// <summary>
        /// With a limit set, prints and exports share it. A limit of 5 with 2 prints and 2 exports
        /// still allows one more; 3 prints and 2 exports allow none. With -1 only the permission
        /// flag counts.
        /// </summary>
        internal bool AllowExport
        {
            get
            {
                if (PrintTimesLimit > -1)
                    return allowExport && PrintTimesLimit > ExportTimes + PrintTimes;
                else return allowExport;
            }
            set { allowExport = value; }
        }

        internal bool? HasExportLimit { get; set; }

        /// <summary>
        /// Same shared check as AllowExport, applied to printing.
        /// </summary>
        internal bool AllowPrint
        {
            get
            {
                if (PrintTimesLimit > -1)
                    return allowPrint && PrintTimesLimit > ExportTimes + PrintTimes;
                else return allowPrint;
            }
            set { allowPrint = value; }
        }

        internal bool? HasPrintLimit { get; set; }

        /// <summary>
        /// 设置的语言种类
        /// </summary>
        internal LanguageKind LanguageKind { get; set; }
        #region 单元格扩展组

        private CellExpand cellExpand;

        /// <summary>
        /// 单元格扩展关系
        /// </summary>
        internal CellExpand CellExpand
        {
            // Never null on read: an empty CellExpand is created when none is set.
            get
            {
                if (cellExpand == null)
                {
                    cellExpand = new CellExpand();
                }
                return cellExpand;
            }
            set { cellExpand = value; }
        }

        /// <summary>
        /// True as soon as any table's entry in AllExpandFiledsDic lists a field.
        /// </summary>
        internal bool HasDynamicExpandCell
        {
            get
            {
                bool hasDynamic = false;
                foreach (KeyValuePair<int, IList<string>> item in AllExpandFiledsDic)
                {
                    if (item.Value.Count > 0)
                    {
                        hasDynamic = true;
                        break;
                    }
                }

                return hasDynamic;
            }
        }

        /// <summary>
        /// 动态扩展标志
        /// </summary>
        internal bool ExpandDynamic
        {
            // All four conditions must hold, and SizeGroupIndex needs an entry at
            // CurDetailTableIndex or the list indexer throws. The last condition requires headers
            // shown on every page.
            get { return Instance.ExpandFiledsDic.Count > 0 && Instance.SizeGroupIndex.Count > 0 && Instance.SizeGroupIndex[Instance.CurDetailTableIndex] > -1 && Instance.Template.PageSettings.IsShowHeaderInPage; }
        }

        #endregion

        /// <summary>
        /// Rows are stored in blocks of three, at block * 3 + RowType. The block is the current
        /// master row when the dataset is associated, else the current detail table. For example,
        /// detail table 1 with RowType value 2 goes to slot 5.
        /// </summary>
        internal void AddTemplateDataRow(Row addRow, RowType rowType)
        {
            int insertIndex = 0;

            if (Dataset.IsAssociateDataSet)
            {
                insertIndex = CurMasterIndex * 3 + (int)rowType;

                // Grows the list with empty lists to three per master row, or three per template
                // page below. A row whose slot lies beyond that size is dropped.
                while (AllProducedDataRows.Count < Dataset.MasterTable.Rows.Count * 3)
                {
                    AllProducedDataRows.Add(new List<Row>());
                }
            }
            else
            {
                insertIndex = CurDetailTableIndex * 3 + (int)rowType; //每个表的3个列表

                while (AllProducedDataRows.Count < instance.Template.Pages.Count * 3)
                {
                    AllProducedDataRows.Add(new List<Row>());
                }
            }

            if (insertIndex < AllProducedDataRows.Count)
                AllProducedDataRows[insertIndex].Add(addRow);
        }

        /// <summary>
        /// Same scheme with two slots per block: 0 for text above the table, 1 for text below. For
        /// example, master row 3 with text below the table goes to slot 7.
        /// </summary>
        internal void AddProducedTextElement(TextElement textElement, bool isUpTable)
        {
            int insertIndex = 0;
            int index = isUpTable ? 0 : 1;

            if (Dataset.IsAssociateDataSet)
            {
                insertIndex = CurMasterIndex * 2 + index; //每个表的2个列表

                while (AllProducedTextElements.Count < Dataset.MasterTable.Rows.Count * 2)
                {
                    AllProducedTextElements.Add(new List<TextElement>());
                }
            }
            else
            {
                insertIndex = CurDetailTableIndex * 2 + index; //每个表的2个列表

                while (AllProducedTextElements.Count < instance.Template.Pages.Count * 2)
                {
                    AllProducedTextElements.Add(new List<TextElement>());
                }
            }

            if (insertIndex < AllProducedTextElements.Count)
                AllProducedTextElements[insertIndex].Add(textElement);
        }

        //计算从上到下，从左到右的顺序
        /// <summary>
        /// 计算顺序
        /// </summary>
        /// <returns>返回值第1层，表别</returns>
        internal List<List<List<TextElement>>> GetSortedTexts()
        {
            // Returns one entry per slot, in slot order, and an empty slot gives an empty entry.
            // The stored lists are sorted in place, and element X values may be changed.
            List<List<List<TextElement>>> result = new List<List<List<TextElement>>>();

            for (int j = 0; j < AllProducedTextElements.Count; j++)
            {
                List<TextElement> arrTextElement = AllProducedTextElements[j];
                if (arrTextElement.Count == 0)
                {
                    result.Add(new List<List<TextElement>>());
                    continue;
                }

                arrTextElement.Sort(
                    (ele1, ele2) =>
                    {
                        return (ele1.Y).CompareTo(ele2.Y);
                    }
                    );

                List<TextElement> arrTemp = new List<TextElement>();
                List<List<TextElement>> sortedList = new List<List<TextElement>>();

                // A new line starts when Y is more than 3 away from the first element of the
                // current line. For example, Y values 10, 12 and 20 give lines of 10 and 12, then
                // 20. Each line is sorted by X, and the first line with the most elements becomes
                // the column guide.
                TextElement standardEle = arrTextElement[0];
                int maxCountLineIndex = -1;
                int maxCount = 0;

                foreach (TextElement te in arrTextElement)
                {
                    if ((te.Y > (standardEle.Y + 3))
                        || te.Y < (standardEle.Y - 3))
                    {
                        standardEle = te;
                        arrTemp.Sort(
                            (ele1, ele2) =>
                            {
                                return (ele1.X).CompareTo(ele2.X);
                            }
                            );

                        if (arrTemp.Count > maxCount)
                        {
                            maxCount = arrTemp.Count;
                            maxCountLineIndex = sortedList.Count;
                        }
                        sortedList.Add(arrTemp);
                        arrTemp = new List<TextElement>();
                    }
                    arrTemp.Add(te);
                }
                if (arrTemp.Count > 0)
                {
                    arrTemp.Sort(
                            (ele1, ele2) =>
                            {
                                return (ele1.X).CompareTo(ele2.X);
                            }
                            );

                    if (arrTemp.Count > maxCount)
                    {
                        maxCount = arrTemp.Count;
                        maxCountLineIndex = sortedList.Count;
                    }

                    sortedList.Add(arrTemp);
                }

                // An element in another line whose X is within 2 of a guide element's X is moved
                // onto it. With a guide at X 50, an element at 51.5 moves to 50 and one at 53
                // stays.
                for (int i = 0; i < sortedList.Count; i++)
                {
                    if (i == maxCountLineIndex) continue;
                    List<TextElement> tempArr = sortedList[i];
                    List<TextElement> maxCountArr = sortedList[maxCountLineIndex];

                    for (int l = 0; l < tempArr.Count; l++)
                    {
                        for (int m = 0; m < maxCountArr.Count; m++)
                        {
                            if ((tempArr[l].X <= maxCountArr[m].X + 2) && (tempArr[l].X >= maxCountArr[m].X - 2))
                            {
                                tempArr[l].X = maxCountArr[m].X;
                            }
                            else
                                continue;
                        }
                    }
                }
                result.Add(sortedList);
            }

            return result;
        }

        /// <summary>
        /// Sets the screen text style to 宋体 at size 9, using -1 as the printer index as
        /// GetTextHeight does for screens. It then measures the character 字 and returns the width
        /// converted with YPixieToMM.
        /// </summary>
        internal double GetChineseCharWidth()
        {
            Device device = new Screen();

            ReportService.Instance.SetFontStyle(-1, false, false, false);
            ReportService.Instance.SetTextStyle(-1, "宋体", device.FontSizeToPixel(9), ColorUtils.StrToColor("Black"));

            ReportService.Instance.SetTextAlign(0, 0);
            return device.YPixieToMM(device.MeasureTextWidth("字"));
        }
        /// <summary>
        /// Returns 0 for empty text and for cells whose CellKind is not Default. Otherwise it sets
        /// the service font, size, colour and alignment, using the print index for a Printer and -1
        /// for any other device. These calls change shared service state, so they must come before
        /// the text is measured within the content width. GetCellHeight then adjusts the result.
        /// </summary>
        public double GetTextHeight(TextElementBase element, Devices.Device device)
        {
            double height = 0;
            if (!string.IsNullOrEmpty(element.Text))
            {
                if (element is Cell)
                {
                    Cell cell = element as Cell;
                    if (cell.CellKind != CellKind.Default)
                        return height;
                }

                var rect = element.GetContentRect(device);
                int printerIndex = device is Printer ? Instance.PrinterIndex : -1;
                bool isPrinter = device is Printer ? element.BoldFont : false;
                ReportService.Instance.SetFontStyle(printerIndex, element.BoldFont, element.ItalicFont, element.UnderlineFont);

                ReportService.Instance.SetTextStyle(printerIndex, element.FontName, device.FontSizeToPixel(element.FontSize),
                    ColorUtils.StrToColor(element.TextColor));
                ReportService.Instance.SetTextAlign((int)element.TextHAlign, (int)element.TextVAlign);

                height = device.MeasureTextHeight(element.Text, rect.Width, element.WordWrap);
                height = element.GetCellHeight(device, height);
            }
            return height;
        }
    }
}
