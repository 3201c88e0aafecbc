/*
 * Holds the state that a report production pass reads and updates: the template and current page,
 * the dataset with its master and detail tables, the output device, a progress reporter and page
 * flags. Derived properties choose which rows to print and measure bands from the current template
 * page, and PageDetailData is built lazily on first use. TemplatePage and Template must be set
 * before most properties are read, and Init needs TemplatePage to compute the minimal body height.
 */
using System;
using Galbenia.Report.Elements;
using Galbenia.Data;
using System.Windows;
using Galbenia.Windows.Common;
using Galbenia.Report.Devices;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// This class used to save producing informations.
    /// </summary>
    public class ProducerContext
    {
        private Galbenia.Report.Elements.Report template;
        private Page templatePage;
        private PageDetailData pageDetailData;

        private double minBodyPageHeight;

        private Dataset dataSet;
        private DataTable masterTable;
        private int masterIndex;
        private DataTable detailTable;
        /// <summary>
        /// When true, detail rows come from PageDetailData built for the current master row rather
        /// than from DetailTable.
        /// </summary>
        private bool isAssociateContex;

        private bool isFirstPage = false;
        private Device device;

        /// <summary>
        /// Group Index.
        /// </summary>
        private int curProduceGroupIndex;
        private bool isEmptyDetail;

        private IWaitingProgressor progressor;
        internal IWaitingProgressor Progressor
        {
            get { return progressor; }
            // A null value is ignored, so once a progressor is set this setter cannot clear it.
            set { if (value == null)return; progressor = value; }
        }

        internal ProducerContext() { }

        /// <summary>
        /// Template, DataSet, IsFirstPage, the group index and the empty-detail flag are not copied
        /// and stay at their defaults. Reading PageDetailData on the source may create its detail
        /// data there before it is shared with the new context.
        /// </summary>
        internal ProducerContext(ProducerContext producerContext)
        {
            this.TemplatePage = producerContext.TemplatePage;
            this.MasterIndex = producerContext.MasterIndex;
            this.MasterTable = producerContext.MasterTable;
            this.Device = producerContext.Device;
            this.DetailTable = producerContext.DetailTable;
            this.pageDetailData = producerContext.PageDetailData;
            this.IsAssociateContex = producerContext.IsAssociateContex;
            this.Progressor = producerContext.Progressor;
        }

        #region Internal property

        internal Galbenia.Report.Elements.Report Template { get => template; set => template = value; }

        /// <summary>
        /// Whether the report only print one row footer.
        /// </summary>
        internal bool PageOnlyOneFooterRows
        {
            get
            {
                return Template.ReportKind == ReportKind.DetailSpliteColumnReport;
            }
        }

        internal bool IsRenderGroupPage
        {
            get
            {
                // True only when grouping is allowed, groups are not shown as totals only, and
                // IsGroupingLink is false.
                return TemplatePage.GetIsAllowGrouping()
                    && !TemplatePage.IsShowGroupingTotalOnly
                    && !TemplatePage.IsGroupingLink;
            }
        }

        internal Page TemplatePage { get { return templatePage; } set { templatePage = value; } }

        internal int TableBandColCount { get { return 1; } }

        /// <summary>
        /// Clamped to at least one, so a PageRows of 0 yields 1 and 3 yields 3; DetailBandColCount
        /// does the same with PageColumns.
        /// </summary>
        internal int DetailBandRowCount { get { return Math.Max(1, Template.PageSettings.PageRows); } }

        internal int DetailBandColCount { get { return Math.Max(1, Template.PageSettings.PageColumns); } }

        /// <summary>
        /// Minimal content height of body page.
        /// (one page).
        /// </summary>
        internal double MinBodyPageHeight { get => minBodyPageHeight; private set => minBodyPageHeight = value; }

        /// <summary>
        /// Data.
        /// </summary>
        internal Dataset DataSet { get => dataSet; set => dataSet = value; }
        internal DataTable MasterTable { get => masterTable; set => masterTable = value; }
        internal int MasterIndex { get => masterIndex; set => masterIndex = value; }
        internal DataTable DetailTable { get => detailTable; set => detailTable = value; }

        /// <summary>
        /// Returns all detail rows that will printing.
        /// </summary>
        internal DataRowCollection DetailRows
        {
            // Sources are tried in order. Associate mode uses the view of the master row's detail
            // data, and grouping shown as totals only uses the total rows. With no detail table
            // the result is an empty collection from a new table, and otherwise every row of
            // DetailTable.
            get
            {
                if (IsAssociateContex) return PageDetailData.DataView.Rows;
                else
                {
                    if (templatePage.GetIsAllowGrouping()
                        && templatePage.IsShowGroupingTotalOnly)
                        return PageDetailData.TotalTable.Rows;
                    else if (DetailTable == null)
                        return new DataTable().Rows;
                    return DetailTable.Rows;
                }
            }
        }
        internal bool IsAssociateContex { get => isAssociateContex; set => isAssociateContex = value; }
        internal bool IsSingleDataTable
        {
            get
            {
                return this.DataSet.DataSet.Tables.Count == 1;
            }
        }

        internal bool IsPrintingLabel
        {
            get
            {
                // A report whose current template page has no table element is treated as a label
                // report as well.
                return this.Template.ReportKind == ReportKind.LabelReport
                    || this.TableElement == null;
            }
        }

        internal TableElement TableElement
        {
            get
            {
                return TemplatePage.TableElement;
            }
        }

        internal PageDetailData PageDetailData
        {
            get
            {
                // CreatePageDetailData leaves the field null when the context is not associate and
                // the page has neither grouping nor detail ordering, so this getter can return
                // null and retries creation on each read.
                if (pageDetailData == null) CreatePageDetailData();
                return pageDetailData;
            }
        }

        internal bool IsContactFirstPage
        {
            get
            {
                // True only on a first page with continuous printing on that is not the start of
                // the output. In associate mode a MasterIndex of 2 qualifies but 0 does not;
                // otherwise the template page index decides.
                if (!IsFirstPage) return false;
                if (!Template.PageSettings.ContinuousPrintPages) return false;
                if (IsAssociateContex) return MasterIndex > 0;
                return TemplatePage.Index > 0;
            }
        }

        internal bool IsFirstPage { get => isFirstPage; set => isFirstPage = value; }

        #endregion

        #region Internal method

        internal void Init()
        {
            if (TableElement == null)
            {
                MinBodyPageHeight = 0;
                return;
            }
            // The lowest bottom among the table and every PageBodyFooter element wins. Example: a
            // table bottom of 300 and a footer element at Y 310 with Height 20 give 330, and with
            // PageDetail at Y 50 the minimal body height is 280.
            double height = this.TableElement.Bottom;
            Band band = templatePage.Bands[BandKind.PageBodyFooter];
            for (int i = 0; i < band.Elements.Count; i++)
            {
                ReportElement el = band.Elements[i];
                if (height < el.Y + el.Height)
                    height = el.Y + el.Height;
            }
            MinBodyPageHeight = height - PageDetail.Y;
        }

        private void CreatePageDetailData()
        {
            if(IsAssociateContex)pageDetailData = new PageDetailData(templatePage, DataSet, MasterIndex);
            else if (templatePage.GetIsAllowGrouping()
                || templatePage.GetIsAllowDetailOrder())
                pageDetailData = new PageDetailData(templatePage, DetailTable);
        }

        internal Band PageDetail
        {
            get
            {
                return templatePage.Bands[BandKind.PageDetail];
            }
        }

        internal Band ReportFooter
        {
            get
            {
                return templatePage.Bands[BandKind.ReportFooter];
            }
        }

        internal double ReportHeaderHeight
        {
            get
            {
                return CalcBandHeight(BandKind.ReportHeader);
            }
        }
        internal double ReportFooterHeight
        {
            get
            {
                return CalcBandHeight(BandKind.ReportFooter);
            }
        }

        internal double CalcBandHeight(BandKind bandKind)
        {
            return TemplatePage.CalcBandHeight(bandKind);
        }

        #endregion

        /// <summary>
        /// Printing device.
        /// </summary>
        internal Device Device { get => device; set => device = value; }

        /// <summary>
        /// Group Index.
        /// </summary>
        internal int CurProduceGroupIndex { get => curProduceGroupIndex; set => curProduceGroupIndex = value; }
        internal bool IsEmptyDetail { get => isEmptyDetail; set => isEmptyDetail = value; }
    }
}
