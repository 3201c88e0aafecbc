/*
 * Builds the laid-out report content in Engine.Instance.Content.Pages from the engine's template
 * and dataset, then reworks those pages for preview or print. Run drives the stages in a fixed
 * order. RunProduce makes one pass per master row or per template page, and each pass calls Init
 * to build a fresh context and producers. ProduceReportBody then renders virtual pages (page
 * header band, detail through VirtualPageProducer, page footer band) until the detail producer
 * reports Eof, and UpdateContent appends them to the shared content. After that,
 * UpdatePageVariables resolves per-page data, MergePages can re-tile pages into a rows-by-columns
 * grid per sheet, and non-fixed-height reports are either cut into sheet-height pages for preview
 * or only counted for print. Results are shared through Engine.Instance collections, which are
 * cleared before they are refilled.
 */
using System;
using System.Collections.Generic;
using Galbenia.Report.Elements;
using Galbenia.Data;
using Galbenia.Report.Common;
using System.Linq;
using Galbenia.Report.Devices;
using System.Windows.Ink;
using System.Windows;
using Galbenia.Windows.Common;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// Used once per generation: construct with a device and progressor, then call Run, which reads
    /// and rewrites the engine's shared content.
    /// </summary>
    internal class ReportContentProducer
    {
    
            /// <summary>
            /// Variable store for the current pass; recreated in Init, attached to every new
            /// virtual page, and updated inside transactions on the contact-page path so a failed
            /// attempt can be rolled back.
            /// </summary>
            private PageVariables pageVariables;
            /// <summary>
            /// Produces the detail content; its Eof flag ends the page loop in ProduceReportBody.
            /// </summary>
            private VirtualPageProducer pageProducer;
            /// <summary>
            /// Pages rendered in the current pass only; UpdateContent copies them into
            /// Engine.Instance.Content.Pages.
            /// </summary>
            private List<Galbenia.Report.Elements.Page> pages;
            private Device device;
            /// <summary>
            /// Rebuilt by Init for every pass, holding the detail table, master row index and
            /// template page for that pass.
            /// </summary>
            private ProducerContext context;
            /// <summary>
            /// Set from context.TemplatePage at the end of Init; Init's local variable of the same
            /// name shadows it until then.
            /// </summary>
            private Galbenia.Report.Elements.Page templatePage;
            /// <summary>
            /// Read from the engine's template when this object is created, so it reflects the
            /// template's page settings at construction time; MergePages and the account-report
            /// grid arithmetic use it.
            /// </summary>
            private Galbenia.Report.Elements.PageSettings settings = Engine.Instance.Template.PageSettings;
            private BandContentProducer pageHeaderProducer;
            private BandContentProducer pageFooterProducer;
            private Galbenia.Report.Elements.Report template;
            private Dataset dataset;
            private IWaitingProgressor progressor;
            /// <summary>
            /// Flattened element count (own plus nested virtual pages) of the top-level page being
            /// processed in UpdatePageVariables, used to spot the trailing total row.
            /// </summary>
            private int curPageAllElementCount = 0;
            /// <summary>
            /// Captures the template and dataset once, so later engine changes during Run are not
            /// picked up by these fields.
            /// </summary>
            private ReportContentProducer(Device device)
            {
                this.device = device;
                this.template = Engine.Instance.Template;
                this.dataset = Engine.Instance.Dataset;
            }
            /// <summary>
            /// The progressor is called unconditionally throughout Run, so it must not be null.
            /// </summary>
            internal ReportContentProducer(Device device, IWaitingProgressor progressor)
                : this(device)
            {
                this.progressor = progressor;
            }
            /// <summary>
            /// 生成。
            /// </summary>
            internal void Run()
            {
                // Production first, then variable resolution; merging and splitting work on the
                // resolved pages, so this order matters.
                progressor.UpdateStatus("开始生成页面");
                RunProduce();
                progressor.UpdateStatus("正在生成页面");
                UpdatePageVariables();
                // Grid re-tiling runs only when this page setting is on, and it runs before any
                // height splitting.
                if (Engine.Instance.Template.PageSettings.AcountReportContinuPrint)
                {
                    MergePages();
                }
                // Fixed-height pages already match the sheet, so they are neither split nor
                // counted.
                if (!template.PageSettings.FixedHeight)
                {
                    if (device.RenderState == RenderState.Preview)
                    {
                        progressor.UpdateStatus("正在准备预览");
                        // Preview replaces the content pages with the split sheets; print only
                        // records the count and leaves Content.Pages as produced.
                        SplitPages();
                    }
                    else
                    {
                        progressor.UpdateStatus("正在准备打印");
                        Engine.Instance.Content.SplitPageCount = GetSplitPagesCount();
                    }
                }
                progressor.Hide();
            }

            /// <summary>
            /// Replaces each virtual page in the content with the sheet-height pages GetSplitPages
            /// cuts from it, and keeps any other page whole at its position. For example, with
            /// three pages where the middle one splits into two sheets, the content becomes four
            /// pages and SplitPageCount is 4.
            /// </summary>
            private void SplitPages()
            {
                PageCollection newPageCollection = new PageCollection();

                int pageCount = Engine.Instance.Content.Pages.Count;
                // This is rebuilt on each run, keyed by the index of the source page, so
                // non-virtual pages, which are passed on uncut, leave gaps in the keys.
                Engine.Instance.EachPageSplitCount.Clear();
                for (int i = 0; i < pageCount; i++)
                {
                    VirtualPage virtualPage = Engine.Instance.Content.Pages[i] as VirtualPage;
                    if (virtualPage == null)
                    {
                        newPageCollection.Add(Engine.Instance.Content.Pages[i]);
                        continue;
                    }

                    progressor.UpdateStatus(string.Format("开始切割纸张以供预览（{0}/{1}）", i + 1, pageCount));
                    PageCollection splitPages = GetSplitPages(virtualPage);
                    Engine.Instance.EachPageSplitCount.Add(i, splitPages.Count);
                    newPageCollection.AddRange(splitPages);
                }
                // The new list is built completely before the content is swapped, so the loop
                // above reads the original pages by index without its own additions shifting them.
                Engine.Instance.Content.Pages.Clear();
                Engine.Instance.Content.Pages.AddRange(newPageCollection);
                Engine.Instance.Content.SplitPageCount = newPageCollection.Count;
            }
            //把页面按照每页打印偏移Y距离的累加来拆分页面
            private void MergePages()
            {
                // The pages kept whole come first, then every page from the first one that needs
                // merging onward is replaced by the merged sheets.
                PageCollection newPageCollection = new PageCollection();

                int pageCount = Engine.Instance.Content.Pages.Count;


                // Height of one grid cell: printable height divided by PageRows. For example,
                // RealPageHeight 1100 with margins 50 and 50 and PageRows 2 gives 500; the width
                // is computed the same way with PageColumns.
                double offsetHeight = (settings.RealPageHeight - settings.MarginTop - settings.MarginBottom) / Convert.ToDouble(settings.PageRows);
                double offsetWidth = (settings.RealPageWidth - settings.MarginLeft - settings.MarginRight) / Convert.ToDouble(settings.PageColumns);
                // A non-virtual page is skipped here and does not reach the new collection.
                for (int i = 0; i < pageCount; i++)
                {
                    VirtualPage virtualPage = Engine.Instance.Content.Pages[i] as VirtualPage;
                    if (virtualPage == null) continue;

                    //获取此页最后一个元素，检查最后一个元素在哪页，如果在下页则需要被拆分成多个实际要打印的页，
                    //并将元素插入这些实际要打印的页中
                    ReportElement lastElement = GetLastElement(virtualPage);
                    // A page is kept as is only when its last element starts past both the last
                    // row's and the last column's cell origin. For example, with 2 rows, 2
                    // columns, cells 500 high and 400 wide, an element at Y 600, X 500 passes. An
                    // empty page (null) goes to the merge branch.
                    if (lastElement != null && lastElement.Y > (settings.PageRows - 1) * offsetHeight && lastElement.X > (settings.PageColumns - 1) * offsetWidth)
                    {
                        newPageCollection.Add(virtualPage);
                    }
                    else
                    {
                        // From the first page that fails the test, GetMergedPages handles that
                        // page and all later ones, so the loop stops here.
                        PageCollection mergedPages = GetMergedPages(i, offsetHeight, offsetWidth);
                        newPageCollection.AddRange(mergedPages);
                        break;
                    }
                }
                Engine.Instance.Content.Pages.Clear();
                Engine.Instance.Content.Pages.AddRange(newPageCollection);
            }
            /// <summary>
            /// The returned element is a clone made by AppendElements, so changing it leaves the
            /// page untouched.
            /// </summary>
            private ReportElement GetLastElement(VirtualPage virtualPage)
            {
                ReportElementCollection pageElements = GetPageElements(virtualPage);
                // An empty page, with its nested pages, has no last element (null). The "last"
                // element is the one added last, not the one with the largest Y.
                return pageElements.Count == 0 ? null : pageElements[pageElements.Count - 1];
            }
            /// <summary>
            /// Cuts every virtual page from index onward into PageRows × PageColumns cell-sized
            /// pages. Each element (a clone) goes into the cell its top-left corner falls in, with
            /// its coordinates rebased to that cell, and only cells that received elements are
            /// returned, page by page in row-major order.
            /// </summary>
            private PageCollection SplitAccountReportPage(int index, double height, double width)
            {
                //每页切分出来的最大页数
                int maxSplitPageCount = settings.PageRows * settings.PageColumns;
                // Cell pages from all processed source pages are collected into one list, in
                // order.
                PageCollection pageCollection = new PageCollection();
                for (int i = index; i < Engine.Instance.Content.Pages.Count; i++)
                {
                    VirtualPage virtualPage = Engine.Instance.Content.Pages[i] as VirtualPage;
                    if (virtualPage == null) continue;

                    PageCollection splitPages = new PageCollection();
                    for (int j = 0; j < maxSplitPageCount; j++)
                    {
                        Page newPage = new Page() { Width = width, Height = height };
                        splitPages.Add(newPage);

                    }




                    ReportElementCollection elements = GetPageElements(virtualPage);

                    foreach (ReportElement element in elements)
                    {
                        //计算出此元素属于哪页，取出此页中的第一个整数，因此此页的行和列设置
                        //相关（从Margin值处计算）
                        // 比如行设置为2，那么经过计算取出：1

                        int currentSplitRow = Convert.ToInt32(Math.Floor((element.Y - settings.MarginTop) / height));
                        // Same computation across the width. For example, MarginLeft 20 and cell
                        // width 400 put X 430 in column floor(410/400) = 1, and X is then rebased
                        // to 410 % 400 = 10.
                        int currentSplitColumn = Convert.ToInt32(Math.Floor((element.X - settings.MarginLeft) / width));

                        //取实际落在每页中的元素Y偏移范围值
                        element.X = (element.X - settings.MarginLeft) % width;
                        element.Y = (element.Y - settings.MarginTop) % height;

                        // Row cells carry their own absolute coordinates, so they are rebased the
                        // same way as the row itself.
                        if (element is Row)
                        {
                            foreach (Cell cell in (element as Row).Cells)
                            {
                                cell.X = (cell.X - settings.MarginLeft) % width;
                                cell.Y = (cell.Y - settings.MarginTop) % height;
                            }
                        }
                        //当拆分的偏移量小于0时，将拆分页数取0
                        currentSplitRow = currentSplitRow < 0 ? 0 : currentSplitRow;
                        currentSplitColumn = currentSplitColumn < 0 ? 0 : currentSplitColumn;
                        // Row-major cell index: with PageColumns 2, row 1 and column 0 give index
                        // 2.
                        int currentPageIndex = settings.PageColumns * currentSplitRow + currentSplitColumn;
                        splitPages[currentPageIndex].Elements.Add(element);
                    }
                    // Empty cells are dropped, so later positions in the returned list no longer
                    // match the original cell numbers.
                    foreach (Page page in splitPages)
                    {
                        if (page.Elements.Count > 0)
                        {
                            pageCollection.Add(page);
                        }
                    }


                }
                return pageCollection;
            }

            /// <summary>
            /// Packs the cell pages from SplitAccountReportPage onto full-size sheets, PageRows ×
            /// PageColumns at a time, adding back each slot's row and column offset and the
            /// margins. A slot comes from the cell page's sequence number in the list, not its
            /// original cell. For example, with 2 × 2 (4 slots) and 6 cell pages, sheet one gets
            /// pages 0 to 3 and sheet two gets pages 4 and 5 in slots 0 and 1.
            /// </summary>
            private PageCollection GetMergedPages(int index, double height, double width)
            {
                PageCollection finallyPages = SplitAccountReportPage(index, height, width);
                PageCollection pages = new PageCollection();
                // Number of cell slots on one physical sheet.
                int pageCount = settings.PageRows * settings.PageColumns;
                //按照指定打印机的纸张大小合并，生成新的页面
                for (int i = 0; i < finallyPages.Count; i++)
                {
                    // Each outer iteration starts one physical sheet of the real page size.
                    Page newPage = new Page() { Width = settings.RealPageWidth, Height = settings.RealPageHeight };
                    //打印机页面偏移的处理
                    int posIndex;
                    int row;
                    int column;
                    //取出当前要计算页面编号对应的具体每页需要偏移的行和列
                    //对于不足面行数列数的情形需要做特殊处理
                    do
                    {
                        posIndex = i % pageCount;
                        // posIndex / PageColumns is integer division, so Floor does not change it.
                        // For example, posIndex 3 with 2 columns gives row 1 and then column 1.
                        row = Convert.ToInt32(Math.Floor(Convert.ToDouble(posIndex / settings.PageColumns)));
                        column = posIndex - row * settings.PageColumns;
                        foreach (ReportElement element in finallyPages[i].Elements)
                        {
                            //读取该元素要偏移的行和列
                            element.X = element.X + width * column + settings.MarginLeft;
                            element.Y = element.Y + height * row + settings.MarginTop;
                            if (element is Row)
                            {
                                foreach (Cell cell in (element as Row).Cells)
                                {
                                    cell.X = cell.X + width * column + settings.MarginLeft;
                                    cell.Y = cell.Y + height * row + settings.MarginTop;
                                }
                            }
                            newPage.Elements.Add(element);
                        }
                        // The inner loop walks consecutive cell pages until the next one would
                        // start a new sheet (i a multiple of pageCount) or the list ends.
                        ++i;

                    } while (i % pageCount != 0 && i < finallyPages.Count);
                    // Steps back one because the for statement increments i again, so the next
                    // sheet starts at the first unconsumed cell page.
                    --i;
                    pages.Add(newPage);
                }
                return pages;
            }
            //根据TR是否被分割生成新页面
            private int GetSplitPagesCount()
            {
                // Runs the same cuts as SplitPages, but only to count them and fill
                // EachPageSplitCount; the content pages stay unchanged. Unlike SplitPages, a
                // non-virtual page adds nothing to the count.
                PageCollection pageCollection = new PageCollection();
                Engine.Instance.EachPageSplitCount.Clear();
                int pageCount = Engine.Instance.Content.Pages.Count;

                for (int i = 0; i < pageCount; i++)
                {
                    VirtualPage virtualPage = Engine.Instance.Content.Pages[i] as VirtualPage;
                    if (virtualPage == null) continue;

                    PageCollection splitPages = GetSplitPages(virtualPage);
                    Engine.Instance.EachPageSplitCount.Add(i, splitPages.Count);
                    pageCollection.AddRange(splitPages);
                }
                return pageCollection.Count;
            }
            /// <summary>
            /// Cuts one virtual page into sheets of RealPageHeight, working on clones of its
            /// flattened elements. Each element goes to the sheet that its bottom edge plus the
            /// accumulated push-down offset falls on, and its Y is reduced modulo the sheet height.
            /// Rows also track a running stack bottom (offsetHeight) so that a row that would cross
            /// a sheet boundary pushes everything after it down. As a side effect, the page
            /// settings' UnFixedPrinterPageHeight is overwritten, so the last page processed
            /// decides its value.
            /// </summary>
            private PageCollection GetSplitPages(VirtualPage virtualPage)
            {
                PageCollection splitPages = new PageCollection();
                ReportElementCollection elements = GetPageElements(virtualPage);
                if (elements.Count == 0)
                {
                    // A page with no elements is returned as its own single sheet rather than an
                    // empty list.
                    splitPages.Add(virtualPage);
                    return splitPages;
                }

                // Last row that fitted on its sheet; it gets a bottom border when the next row
                // opens a new sheet.
                ReportElement element = null;
                // Running bottom of the row stack: starts at the first row's Y and grows by each
                // row's height.
                double offsetHeight = 0;
                bool isFirstReportElement = false;
                // Extra space added so a row that would straddle a sheet boundary starts on the
                // next sheet.
                double offset = 0;
                double maxY = 0;
                ReportElement lastElement = null;
                foreach (ReportElement reportElement in elements)
                {
                    int curPageCount = splitPages.Count;
                    // Tracks the element with the greatest original Y (before the modulo below);
                    // elements at Y 0 or less never become lastElement.
                    if (reportElement.Y > maxY)
                    {
                        maxY = reportElement.Y;
                        lastElement = reportElement;

                    }
                    // May append new sheets, which is why the sheet count was captured just
                    // before.
                    Page page = GetElementPageBySplit(splitPages, reportElement, offset);

                    if (!(reportElement is Row))
                    {
                        reportElement.Y = reportElement.Y % page.Height;
                        page.Elements.Add(reportElement);
                    }
                    else
                    {
                        if (!isFirstReportElement && reportElement is Row)
                        {
                            offsetHeight = reportElement.Y;
                            isFirstReportElement = true;
                        }
                        // This row opened a new sheet, so the previous fitting row closes the old
                        // sheet with a bottom border.
                        if (splitPages.Count != curPageCount)
                        {
                            if (element != null)
                                (element as Row).SetRenderBottomBorder();
                        }

                        reportElement.Y = reportElement.Y % page.Height;

                        // Overflow test. For example, with sheet height 1000, the stack bottom at
                        // 940, no offset and a row 80 high, 940 + 80 = 1020 exceeds 1000, so
                        // offset grows by 1000 - 940 = 60 and the row's cells move to the sheet
                        // top.
                        if ((offset + offsetHeight) % page.Height + reportElement.Height > page.Height)
                        {
                            offset += page.Height - (offsetHeight + offset) % page.Height;
                            if (reportElement is Row)
                            {
                                foreach (Cell c in (reportElement as Row).Cells)
                                {
                                    c.Y = 0;
                                }
                                offsetHeight += (reportElement as Row).Height;
                            }

                            page.Elements.Add(reportElement);
                        }
                        else
                        {
                            // Fitting rows shift their cells by the accumulated offset, wrapped to
                            // the sheet height.
                            if (reportElement is Row)
                            {
                                element = reportElement;
                                foreach (Cell c in (reportElement as Row).Cells)
                                {
                                    c.Y = (c.Y + offset) % page.Height;
                                }
                                offsetHeight += (reportElement as Row).Height;
                            }
                            page.Elements.Add(reportElement);
                        }
                    }
                }
                //记录一个页面当中最大Y的值
                if (lastElement != null)
                    Engine.Instance.Template.PageSettings.UnFixedPrinterPageHeight = maxY + lastElement.Height;
                return splitPages;


            }
            /// <summary>
            /// Returns the sheet whose range holds the element's bottom edge plus offset, creating
            /// full-size sheets up to that index if needed. For example, Y 950, Height 80 and
            /// offset 0 on a sheet 1000 high give floor(1.03) = 1, so a second sheet is created,
            /// and an element that straddles a boundary lands on the later sheet.
            /// </summary>
            private Page GetElementPageBySplit(IList<Page> splitPages, ReportElement element, double offset)
            {
                double width = template.PageSettings.RealPageWidth;
                double height = template.PageSettings.RealPageHeight;
                double pageIndex = (element.Y + element.Height + offset) / height;
                int splitPageIndex = Convert.ToInt16(Math.Floor(pageIndex));

                // Any skipped indexes are filled with empty sheets, so the index is always valid
                // after this loop.
                while (splitPages.Count <= splitPageIndex)
                {
                    Page newPage = new Page();
                    newPage.Width = width;
                    newPage.Height = height;
                    splitPages.Add(newPage);
                }
                return splitPages[splitPageIndex];
            }

            /// <summary>
            /// Clones every element of every content page, in page order; each page is read as a
            /// VirtualPage.
            /// </summary>
            private ReportElementCollection GetAllElements()
            {
                ReportElementCollection Elements = new ReportElementCollection();
                foreach (VirtualPage page in Engine.Instance.Content.Pages)
                {
                    AppendElements(Elements, page);
                }
                return Elements;
            }
            /// <summary>
            /// Flat list of clones: the page's own elements first, then each nested virtual page's
            /// elements, depth-first. Callers can move these elements without touching the page.
            /// </summary>
            private ReportElementCollection GetPageElements(VirtualPage page)
            {
                ReportElementCollection Elements = new ReportElementCollection();
                AppendElements(Elements, page);
                return Elements;
            }
            private void AppendElements(ReportElementCollection elements, VirtualPage page)
            {
                foreach (ReportElement element in page.Elements)
                {
                    elements.Add(element.Clone());
                }
                foreach (VirtualPage virtualPage in page.VirtualPages)
                {
                    AppendElements(elements, virtualPage);
                }
            }

            /// <summary>
            /// 执行生成。
            /// </summary>
            private void RunProduce()
            {
                // These engine collections are refilled below, keyed per pass, so they start
                // empty.
                Engine.Instance.AllProducedDataRows.Clear();
                Engine.Instance.AllProducedTextElements.Clear();
                Engine.Instance.EachTablePageCount.Clear();
                Engine.Instance.Template.TotalPageOfEachAcccountReport.Clear();
                // Associated datasets make one pass per master row on template page 0. Several
                // master rows in a single table (not a label report) also make one pass per master
                // row. Otherwise there is one pass per template page with master row 0.
                if (dataset.IsAssociateDataSet)
                {
                    Engine.Instance.CurDetailTableIndex = 0;
                    int rowCount = dataset.MasterTable.Rows.Count;
                    for (int i = 0; i < rowCount; i++)
                    {
                        progressor.UpdateStatus(string.Format("正在处理主从表数据{0}/{1}", i + 1, rowCount));
                        Engine.Instance.CurMasterIndex = i;
                        Init(0, i);
                        ProduceReportBody();
                        // These page objects were already appended to the content by
                        // UpdateContent, so stamping them here also marks the content pages.
                        foreach (Page page in pages)
                        {
                            page.masterTableRowIndex = i;
                        }
                        AddAcoutReportPages(i);
                        // Keyed by master row index in the per-row modes and by template page
                        // index in the last mode.
                        Engine.Instance.EachTablePageCount.Add(i, pages.Count);
                    }
                }
                else
                {
                    //一对多关系
                    if (dataset.MasterTable.Rows.Count > 1 && dataset.DataSet.Tables.Count == 1 && template.ReportKind!=ReportKind.LabelReport)
                    {
                        var validMasterTableRow = dataset.MasterTable.Rows.Count;

                        for (int i = 0; i < validMasterTableRow; i++)
                        {
                            progressor.UpdateStatus(string.Format("正在处理主表记录{0}/{1}", i + 1, validMasterTableRow));
                            Init(0, i);
                            ProduceReportBody();
                            Engine.Instance.EachTablePageCount.Add(i, pages.Count);
                        }
                    }
                    else
                    {
                        int pageCount = template.Pages.Count;
                        for (int i = 0; i < pageCount; i++)
                        {
                            Engine.Instance.CurDetailTableIndex = i;
                            progressor.UpdateStatus(string.Format("正在处理明细表{0}/{1}", i + 1, pageCount));
                            Init(i, 0);
                            ProduceReportBody();
                            Engine.Instance.EachTablePageCount.Add(i, pages.Count);
                        }
                    }
                }
            }

            /// <summary>
            /// For account reports with several master rows, counts how many grid cells this master
            /// row's pages use. For each page it adds the cell index of the page's last element
            /// plus one. For example, with 2 columns, cells 500 high and 400 wide, margins 50 and
            /// 20, a last element at Y 620, X 30 gives row 1 and column 0, so it adds 2 × 1 + 0 + 1
            /// = 3.
            /// </summary>
            private void AddAcoutReportPages(int i)
            {
                if (Engine.Instance.Dataset.MasterTable.Rows.Count > 1 && Engine.Instance.Template.ReportKind == ReportKind.AcountReport)
                {
                    int value = 0;
                    double height = (settings.RealPageHeight - settings.MarginTop - settings.MarginBottom) / Convert.ToDouble(settings.PageRows);
                    double width = (settings.RealPageWidth - settings.MarginLeft - settings.MarginRight) / Convert.ToDouble(settings.PageColumns);

                    foreach (Page virtualPage in pages)
                    {
                        virtualPage.masterTableRowIndex = i;
                        // A page that is not a VirtualPage is passed here as null.
                        ReportElement lastElement = GetLastElement(virtualPage as VirtualPage);
                        // An empty page fills no slot.
                        if (lastElement == null) continue;
                        int offsetY = Convert.ToInt32(Math.Floor((lastElement.Y - settings.MarginTop) / height));
                        int offsetX = Convert.ToInt32(Math.Floor((lastElement.X - settings.MarginLeft) / width));
                        value += settings.PageColumns * offsetY + offsetX + 1;
                    }
                    // Total slot count stored per master row index.
                    Engine.Instance.Template.TotalPageOfEachAcccountReport.Add(i, value);
                }

            }


            /// <summary>
            /// 创建页面及相关的对象实例。
            /// </summary>
            private void Init(int templatePageIndex, int masterIndex)
            {
                // Bands are produced on the template page before the context that reads it is
                // built.
                Page templatePage = template.Pages[templatePageIndex];
                templatePage.Index = templatePageIndex;
                //初始化页面带区
                templatePage.ProduceBands();
                context = new ProducerContext()
                {
                    Template = template,
                    Device = device,
                    DetailTable = dataset.GetDetailTable(templatePageIndex),
                    MasterTable = dataset.MasterTable,
                    TemplatePage = templatePage,
                    MasterIndex = masterIndex,
                    DataSet = dataset,
                    IsAssociateContex = dataset.IsAssociateDataSet,
                    Progressor = progressor
                };

                // Producers are created after context.Init, so they see the prepared context; all
                // per-pass state is recreated here so nothing carries over between passes.
                context.Init();
                this.templatePage = context.TemplatePage;
                pages = new List<Page>();
                pageVariables = new PageVariables();
                pageProducer = new VirtualPageProducer(context);
                pageHeaderProducer = new BandContentProducer(context, BandKind.PageHeader);
                pageFooterProducer = new BandContentProducer(context, BandKind.PageFooter);
            }
            /// <summary>
            /// 生成。
            /// </summary>
            private void ProduceReportBody()
            {
                // Variable names are registered before any page is rendered, so every page
                // attached to pageVariables knows them.
                InitPageVariables();
                context.IsFirstPage = true;
                // A do-while renders at least one page even if the producer has no data.
                do
                {
                    if (context.IsFirstPage)
                    {
                        RenderFirstPage();
                    }
                    else
                    {
                        RenderPage();
                    }
                }
                while (!pageProducer.Eof);

                //当明细表的页内呈现量大于0时，显示该明细表中最后一条数据记录中的变量。
                //但当页内没有呈现明细表时，应从明细表中获取所有的数据记录，来显示变量
                if (context.TemplatePage.TableElement == null)
                {
                    // With no table element on the page, every detail row feeds the variables in
                    // one transaction.
                    pageVariables.BeginTrans();
                    foreach (DataRow dataRow in context.DetailRows)
                    {
                        pageVariables.UpdateValues(dataRow);
                    }
                    pageVariables.CommitTrans();
                }

                // Appends this pass's pages to the shared content after all of them are rendered.
                UpdateContent();
            }


            private void UpdateContent()
            {
                // Index becomes the position in the shared content, so numbering runs on across
                // passes. For example, if the first pass added 3 pages, the next pass's first page
                // gets Index 3.
                for (int i = 0; i < pages.Count; i++)
                {
                    Page newPage = pages[i];
                    newPage.Width = Engine.Instance.Template.PageSettings.RealPageWidth;
                    newPage.Height = Engine.Instance.Template.PageSettings.RealPageHeight;
                    newPage.Index = Engine.Instance.Content.Pages.Count;
                    Engine.Instance.Content.Pages.Add(newPage);
                }
            }

            /// <summary>
            /// 初始化页面变量。
            /// </summary>
            private void InitPageVariables()
            {
                // Walks every band of the current template page and registers variable names for
                // its text elements and row cells.
                for (int i = 0; i < templatePage.Bands.Count; i++)
                {
                    InitPageVariables(templatePage.Bands[i]);
                }
            }
            private void InitPageVariables(Band band)
            {
                for (int i = 0; i < band.Elements.Count; i++)
                {
                    ReportElement element = band.Elements[i];
                    if (element is TextElementBase)
                    {
                        InitTextElementVariable(element as TextElementBase);
                    }
                    else if (element is Row)
                    {
                        Row row = element as Row;
                        for (int j = 0; j < row.Cells.Count; j++)
                        {
                            InitTextElementVariable(row.Cells[j]);
                        }
                    }
                }
            }
            private void InitTextElementVariable(TextElementBase textElement)
            {
                pageVariables.AppendVariableName(textElement.Text, textElement.FieldKind);
            }

            /// <summary>
            /// 生成首页。
            /// </summary>
            private void RenderFirstPage()
            {
                // A contact first page continues on the last page already in the content instead
                // of starting a new one.
                if (context.IsContactFirstPage)
                {
                    RenderContactFirstPage();
                }
                else
                {
                    RenderNormalFirstPage();
                }
                // Cleared so the rest of the loop in ProduceReportBody goes through RenderPage.
                context.IsFirstPage = false;
            }
            /// <summary>
            /// 生成正常的首页。
            /// </summary>
            private void RenderNormalFirstPage()
            {
                // InitProducer is called only on this path, before the first page is rendered.
                pageProducer.InitProducer();
                RenderPage();
            }
            /// <summary>
            /// 生成页面。
            /// </summary>
            private void RenderPage()
            {
                VirtualPage page = NewVirtualPage();
                pageHeaderProducer.Run(page);
                VirtualPage detailPage = new VirtualPage(page);
                double detailPageHeight = detailPage.Height - (context.CalcBandHeight(BandKind.PageHeader) + context.CalcBandHeight(BandKind.PageFooter));
                detailPage.Height = detailPageHeight;
                pageProducer.Run(detailPage);

                // With non-fixed height, any growth of the detail area moves the footer down and
                // enlarges the page. For example, a 1000 page with header 100 and footer 80 plans
                // 820; if the detail grows to 900, the footer moves 80 and the page becomes 1080.
                // Max with 0 means shrinking never pulls the footer up.
                if (!context.Template.PageSettings.FixedHeight)
                {
                    double offsetY = Math.Max(detailPage.Height - detailPageHeight, 0);
                    pageFooterProducer.ProduceOffsetY = offsetY;
                    page.Height += offsetY;
                }
                pageFooterProducer.Run(page);
                // The page joins this pass's list; its content Index is reassigned later by
                // UpdateContent.
                pages.Add(page);

            }
            /// <summary>
            /// Copies size, background and printer offsets from the template page, and attaches the
            /// shared pageVariables.
            /// </summary>
            private VirtualPage NewVirtualPage()
            {
                VirtualPage page = new VirtualPage(context);
                page.Height = templatePage.Height;
                page.Width = templatePage.Width;
                page.Background = templatePage.Background;
                page.IsDisplayBackground = templatePage.IsDisplayBackground;
                page.IsGrayBackground = templatePage.IsGrayBackground;
                //偏移页内所有元素的距离值
                page.OffsetX = 0;
                page.OffsetY = 0;
                page.PrinterOffsetY = templatePage.PrinterOffsetY;
                page.PrinterOffsetHeight = templatePage.PrinterOffsetHeight;
                page.PrinterOffsetX = templatePage.PrinterOffsetX;
                FixPageHeightOnPrintOverprintReport(page);
                // Position within the current pass only; UpdateContent overwrites it with the
                // global position.
                page.Index = pages.Count;
                page.TemplatePageIndex = page.TemplateIndex = context.TemplatePage.Index;
                page.AttachPageVariables(pageVariables);
                return page;
            }
            //对于叠打、交叉报表支持可变高度的打印机需要对页面高度先进行特殊处理
            private void FixPageHeightOnPrintOverprintReport(VirtualPage page)
            {
                // Only printing of overprint or distributing reports gets the extra
                // PrinterOffsetHeight; preview keeps the template height.
                if ((template.ReportKind == ReportKind.OverprintReport || template.ReportKind == ReportKind.DistributingReport) && device.RenderState == RenderState.Print)
                {
                    page.Height += templatePage.PrinterOffsetHeight;
                }
            }
            /// <summary>
            /// 生成联系单首页。
            /// </summary>
            private void RenderContactFirstPage()
            {
                pageVariables.BeginTrans();
                try
                {
                    VirtualPage page = NewContactPage();
                    if (page == null)
                    {
                        pageVariables.RollbackTrans();
                        RenderNormalFirstPage();
                        return;
                    }

                    // Height before production, so the growth can be added to the parent page
                    // afterwards.
                    double delta = page.Height;
                    pageProducer.Run(page);
                    if (context.Template.PageSettings.FixedHeight && page.Y + page.Height < page.ElementsBottom)
                    {
                        pageVariables.RollbackTrans();
                        RenderNormalFirstPage();
                        return;
                    }

                    // On success the contact page is nested in the last content page and is not
                    // added to this pass's pages list.
                    VirtualPage lastPage = GetLastContentPage();

                    lastPage.VirtualPages.Add(page);
                    page.ParentPage = lastPage;
                    pageVariables.CommitTrans();
                    // The first nested page's bottom is moved to the new content's bottom, so a
                    // later contact page starts below it.
                    lastPage.VirtualPages[0].ElementsBottom = page.ElementsBottom;
                    lastPage.Height += Math.Max(page.Height - delta, 0);
                }
                catch
                {
                    pageVariables.RollbackTrans();
                    throw;
                }
            }
            private VirtualPage NewContactPage()
            {
                //上面创建的page肯定是pages中最后一页的第一个虚似页
                VirtualPage lastPage = GetLastContentPage().VirtualPages[0];
                VirtualPage newPage = NewVirtualPage();
                Page templatePageFrom = context.Template.Pages[lastPage.TemplatePageIndex];
                newPage.Y = lastPage.ElementsBottom;
                // The space left between the existing content's bottom and the footer band. For
                // example, with template height 1000, bottom 600 and footer 80, it is 320.
                newPage.Height =
                    templatePageFrom.Height - lastPage.ElementsBottom - templatePageFrom.CalcBandHeight(BandKind.PageFooter);
                // Fixed height rejects a space no bigger than the minimum needed; non-fixed height
                // only clamps a negative height to 0.
                if (context.Template.PageSettings.FixedHeight)
                {
                    double minHeight = GetNewVirtualPageMinHeight();
                    if (newPage.Height.IsLessThanOrClose(minHeight))
                    {
                        return null;
                    }
                }
                else if (newPage.Height < 0)
                {
                    newPage.Height = 0;
                }
                // Shifts elements by the page's position minus the header band height.
                newPage.OffsetY = newPage.Y - context.CalcBandHeight(BandKind.PageHeader);
                return newPage;
            }
            /// <summary>
            /// Minimum room for a contact page: the report header height, plus the table's actual
            /// height and its gap below the detail band top. For example, a header of 50, table Y
            /// 130, band Y 100 and table height 60 give 50 + 60 + 30 = 140.
            /// </summary>
            private double GetNewVirtualPageMinHeight()
            {
                double height = context.ReportHeaderHeight;
                if (context.TableElement != null)
                {
                    double y = context.TemplatePage.Bands[BandKind.PageDetail].Y;
                    height += context.TableElement.ActualHeight() + (context.TableElement.Y - y);
                }
                return height;
            }
            private VirtualPage GetLastContentPage()
            {
                PageCollection pages = Engine.Instance.Content.Pages;
                // Null when the last content page is not a VirtualPage.
                return pages[pages.Count - 1] as VirtualPage;
            }
            ///<summary>
            ///更新变量列表
            ///</summary>
            private void UpdatePageVariables()
            {
                // Clears TotalFieldDic, then resets every virtual content page to the real page
                // size before its elements prepare their data.
                Engine.Instance.TotalFieldDic.Clear();

                foreach (Page page in Engine.Instance.Content.Pages)
                {
                    VirtualPage newPage = page as VirtualPage;
                    if (newPage == null) continue;
                    newPage.Width = Engine.Instance.Template.PageSettings.RealPageWidth;
                    newPage.Height = Engine.Instance.Template.PageSettings.RealPageHeight;
                    // Counts nested pages' elements too, while the index in the per-page method
                    // counts only that page's own elements.
                    curPageAllElementCount = GetPageElements(newPage).Count;
                    UpdatePageVariables(newPage);
                }
            }
            /// <summary>
            /// Lets each element that implements IPrepareRenderData3 prepare its data against the
            /// page. A total row whose index equals the flattened count minus one has its height
            /// recomputed. For example, a page with 5 own elements and no nested pages qualifies
            /// only at index 4. Nested pages are handled recursively and get the parent's master
            /// row index.
            /// </summary>
            private void UpdatePageVariables(VirtualPage page)
            {
                for (int i = 0; i < page.Elements.Count; i++)
                {
                    ReportElement element = page.Elements[i];
                    if (element is IPrepareRenderData3)
                    {
                        ((IPrepareRenderData3)element).PrepareData3(page);
                        if (element is Row && (element as Row).IsTotalRow && i == curPageAllElementCount - 1)
                        {
                            Row row = element as Row;
                            // The height is the largest of the first cell's original height and
                            // each cell's measured text height on this device.
                            double height = row.Cells[0].OrigHeight;
                            foreach (Cell cell in row.Cells)
                            {
                                height = Math.Max(height, Engine.Instance.GetTextHeight(cell, device));
                            }

                            PageSettings set = Engine.Instance.Template.PageSettings;
                            // A fixed-height page's last row is cut to end at the bottom margin.
                            // For example, with RealPageHeight 1100, MarginBottom 50, row Y 1000
                            // and height 80, 1080 exceeds 1050, so the height becomes 50.
                            if (Engine.Instance.Template.PageSettings.FixedHeight && i == page.Elements.Count - 1
                                && (row.Y + height) > (set.RealPageHeight - set.MarginBottom))
                            {
                                height = set.RealPageHeight - set.MarginBottom - row.Y;
                            }
                            row.Height = height;
                            foreach (Cell cell in row.Cells)
                            {
                                // Cells spanning several rows keep their own height.
                                if (cell.RowSpan == 1)
                                    cell.Height = height;
                            }
                        }
                    }

                    // Charts take their data rows from PageVariable for account reports and from
                    // PageVariables otherwise.
                    if (element is ChartElement)
                    {
                        if (context.Template.ReportKind == ReportKind.AcountReport)
                        { (element as ChartElement).DataRows = page.PageVariable.DataRows; }
                        else
                        { (element as ChartElement).DataRows = page.PageVariables.DataRows; }
                    }
                }
                for (int i = 0; i < page.VirtualPages.Count; i++)
                {                   
                    // Nested pages inherit the parent's master row index before their own elements
                    // are prepared.
                    page.VirtualPages[i].masterTableRowIndex = page.masterTableRowIndex;
                    UpdatePageVariables(page.VirtualPages[i]);
                }
            }
        }
}
