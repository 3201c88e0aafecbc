/*
 * Holds a report definition: print and layout flags, page settings, expression fields for data
 * analysis and the page collection, plus counters used while producing output. Pages are created
 * on demand: FirstPage adds a blank page when none exist, and CurrentPage pads the collection with
 * standard default pages up to CurrentPageIndex. Each static factory builds a new report on every
 * read, with default pages for a generic, standard, account or label report, drawing on
 * Engine.Instance where needed. HasEdited is also raised from the undo history's CanUnDo and
 * CanReDo.
 */
using System.Collections.Generic;
using Galbenia.Report.Kernel;
using Galbenia.Serialization.Xml;
using Galbenia.Report.Common.Expression;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 报表定义
    /// </summary>
    public class Report
    {
        /// <summary>
        /// 是否报表页码与报表合计中的数值在同一页中显示
        /// </summary>
        private bool isShowTotalInPage;
        /// <summary>
        /// 是否报表页码与报表合计中的数值在同一页中显示
        /// </summary>
        public bool IsShowTotalInPage
        {
            get { return isShowTotalInPage; }
            set { isShowTotalInPage = value; }
        }
        /// <summary>
        /// 是否报表页头与报表头在同一页上打印
        /// </summary>
        private bool isShowHeaderInPage = true;
        /// <summary>
        /// 是否报表页头与报表头在同一页上打印
        /// </summary>
        [DefaultValue(true)]
        public bool IsShowHeaderInPage
        {
            // The field starts as true, the same value given in DefaultValue.
            get { return isShowHeaderInPage; }
            set { isShowHeaderInPage = value; }
        }
        /// <summary>
        /// 是否去除空行
        /// </summary>
        private bool isRemoveEmptyRows;
        /// <summary>
        /// 是否去除空行
        /// </summary>
        public bool IsRemoveEmptyRows
        {
            get { return isRemoveEmptyRows; }
            set { isRemoveEmptyRows = value; }
        }
        /// <summary>
        /// 报表类型
        /// </summary>
        private ReportKind reportKind = ReportKind.StandardReport;
        /// <summary>
        /// 报表类型
        /// </summary>
        [DefaultValue( ReportKind.StandardReport)]
        public ReportKind ReportKind
        {
            // The field starts as StandardReport, the same value declared in DefaultValue.
            get { return reportKind; }
            set { reportKind = value; }
        }
        /// <summary>
        /// 报表页面集合
        /// </summary>
        private PageCollection pages = new PageCollection();
        /// <summary>
        /// 报表页面集合
        /// </summary>
        public PageCollection Pages
        {
            // There is no setter, so callers can change the collection's contents but never
            // replace it.
            get { return pages; }
        }
        /// <summary>
        /// 页面定义
        /// </summary>
        private PageSettings pageSettings = new PageSettings { MarginBottom = 20, MarginLeft = 10, MarginRight = 10, MarginTop = 20, PageHeight = 297, PageWidth = 210 };
        /// <summary>
        /// 页面定义
        /// </summary>
        public PageSettings PageSettings
        {
            // A new report starts with a page size of 210 by 297, margins of 20 at top and bottom
            // and 10 at left and right. The designer shows no page header caption when MarginTop
            // is 0 and no page footer caption when MarginBottom is 0.
            get { return pageSettings; }
            set { pageSettings = value; }
        }
        /// <summary>
        /// 当前页面索引
        /// </summary>
        private int currentPageIndex = 0;

        /// <summary>
        /// 是否与数据集进行关联,如果是则自动生成field = dsxxx.xxx
        /// </summary>
        private bool isAssociateDataSet;
        /// <summary>
        /// 数据分析公式
        /// </summary>
        private ExpressionFieldCollection expresionFields = new ExpressionFieldCollection();
        /// <summary>
        /// 数据分析公式
        /// </summary>
        public ExpressionFieldCollection ExpressionFields
        {
            // Unlike Pages, the expression field collection can be replaced as a whole through
            // this setter.
            get { return expresionFields; }
            set { expresionFields = value; }
        }
        /// <summary>
        /// 是否与数据集进行关联,如果是则自动生成field = dsxxx.xxx
        /// </summary>
        public bool IsAssociateDataSet
        {
            // Only stores the flag; nothing in this class reads it.
            get { return isAssociateDataSet; }
            set { isAssociateDataSet = value; }
        }
        /// <summary>
        /// 加框合并
        /// </summary>
        private bool isOverPrint;
        /// <summary>
        /// 加框合并
        /// </summary>
        public bool IsOverPrint
        {
            get { return isOverPrint; }
            set { isOverPrint = value; }
        }
        /// <summary>
        /// 打印是否不提示
        /// </summary>
        bool isPrintWithoutDialog_ = false;
        /// <summary>
        /// 打印是否不提示
        /// </summary>
        [DefaultValue(false)]
        public bool IsPrintWithoutDialog
        {
            // The field starts as false, as declared in DefaultValue.
            get { return isPrintWithoutDialog_; }
            set { isPrintWithoutDialog_ = value; }
        }
        /// <summary>
        /// 固定明细行数
        /// </summary>
        bool isFixedRowCount_ = false;
        /// <summary>
        /// 是否固定行数
        /// </summary>
        [DefaultValue(false)]
        public bool IsFixedRowCount
        {
            get { return isFixedRowCount_; }
            set { isFixedRowCount_ = value; }
        }
        /// <summary>
        /// 固定行高
        /// </summary>
        bool isFixedRowHeigt_ = false;
        /// <summary>
        /// 是否固定行高
        /// </summary>
        [DefaultValue(false)]
        public bool IsFixedRowHeigt
        {
            get { return isFixedRowHeigt_; }
            set { isFixedRowHeigt_ = value; }
        }
        /// <summary>
        /// 最大行数
        /// </summary>
        int maxRowCount_;
        /// <summary>
        /// 获取或设置最大行数
        /// </summary>
        [DefaultValue(30)]
        public int MaxRowCount
        {
            get { return maxRowCount_; }
            set { maxRowCount_ = value; }
        }
        /// <summary>
        /// 第一页
        /// </summary>
        internal Page FirstPage
        {
            get
            {
                // Reading FirstPage on an empty report adds a blank Page, so this getter can
                // change Pages.
                if (pages.Count == 0)
                {
                    pages.Add(new Page());
                }
                return pages[0];
            }
        }
        /// <summary>
        /// 当前页面索引
        /// </summary>
        internal int CurrentPageIndex
        {
            // Setting the index creates no pages; padding happens on the next read of CurrentPage.
            get { return currentPageIndex; }
            set { currentPageIndex = value; }
        }
        /// <summary>
        /// 分页数
        /// </summary>
        private int splitPageCount = 1;
        /// <summary>
        /// 分页数
        /// </summary>
        internal int SplitPageCount
        {
            // Starts at 1 for a new report.
            get { return splitPageCount; }
            set { splitPageCount = value; }
        }
        /// <summary>
        /// 当前页面
        /// </summary>
        internal Page CurrentPage
        {
            get
            {
                // Missing pages are filled with standard default pages up to the index. With 1
                // page and index 3, the loop runs 3 - 1 + 1 = 3 times, leaving 4 pages so that
                // pages[3] exists.
                if (currentPageIndex > pages.Count - 1)
                {
                    int defaultPageCount = pages.Count;
                    for (int i = 0; i < currentPageIndex - defaultPageCount + 1; i++)
                    {
                        pages.Add(Page.GetStandardReportDefaultInstance(Engine.Instance));
                    }
                }
                return pages[currentPageIndex];
            }
        }
        /// <summary>
        /// 报表环境中系统变量
        /// </summary>
        private SystemVariables systemVariables = new SystemVariables();
        /// <summary>
        /// 报表环境中系统变量
        /// </summary>
        internal SystemVariables SystemVariables
        {
            // Created with the report and never replaced, since there is no setter.
            get { return systemVariables; }
        }
        /// <summary>
        /// 报表实例
        /// </summary>
        internal static Report DefaultInstance
        {
            get
            {
                // Each read builds a new report, and Page.SetDefaultTable then gives every page in
                // it its default table.
                Report report = new Report();
                Page page = Page.DefaultInstance;
                report.Pages.Add(Page.DefaultInstance);
                foreach (Page p in report.pages)
                {
                    Page.SetDefaultTable(report, p);
                }
                return report;
            }
        }
        /// <summary>
        /// 标准报表
        /// </summary>
        internal static Report StandardReportDefaultInstance
        {
            get
            {
                Report report = new Report();
                // The standard report always gets one default page, and a second one when the
                // engine's data set holds more than two tables.
                Page page = Page.GetStandardReportDefaultInstance(Engine.Instance);
                report.Pages.Add(page);
                if (Engine.Instance.Dataset.DataSet.Tables.Count > 2)
                {
                    page = Page.GetStandardReportDefaultInstance(Engine.Instance);
                    report.Pages.Add(page);
                }
                return report;
            }
        }
        /// <summary>
        /// 帐套报表
        /// </summary>
        internal static Report AccountReportDefaultInstance
        {
            get
            {
                Report report = new Report();
                // Account and label reports each start with a single default page built from the
                // engine.
                report.Pages.Add(Page.GetAccountReportDefaultInstance(Engine.Instance));
                return report;
            }
        }
        /// <summary>
        /// 标签报表
        /// </summary>
        internal static Report LableReportDefaultInstance
        {
            get
            {
                Report report = new Report();
                report.Pages.Add(Page.GetLableReportDefaultInstance(Engine.Instance));
                return report;
            }
        }
        /// <summary>
        /// 该报表的总页数
        /// </summary>
        private int totalPageOfAccountReport;
        /// <summary>
        /// 该报表的总页数
        /// </summary>
        internal int TotalPageOfAcccountReport
        {
            get { return totalPageOfAccountReport; }
            set { totalPageOfAccountReport = value; }
        }
        /// <summary>
        /// 该报表的每个账套的总页数
        /// </summary>
        private IDictionary<int, int> totalPageOfEachAcccountReport;
        /// <summary>
        /// 该报表的每个账套的总页数
        /// </summary>
        internal IDictionary<int, int> TotalPageOfEachAcccountReport
        {
            get
            {
                // The getter creates an empty dictionary whenever the stored one is null,
                // including after null is assigned through the setter, so callers never receive
                // null.
                if (totalPageOfEachAcccountReport == null)
                {
                    totalPageOfEachAcccountReport = new Dictionary<int, int>();
                }
                return totalPageOfEachAcccountReport;
            }
            set { totalPageOfEachAcccountReport = value; }
        }
        /// <summary>
        /// 总共要生成的行
        /// </summary>
        private int producedRowsCount;
        /// <summary>
        /// 总共要生成的行
        /// </summary>
        internal int ProducedRowsCount
        {
            get { return producedRowsCount; }
            set { producedRowsCount = value; }
        }
        /// <summary>
        /// 是否被编辑
        /// </summary>
        private bool hasEdited_ = false;
        /// <summary>
        /// 是否被编辑
        /// </summary>
        internal bool HasEdited
        {
            // HandleStep's CanUnDo and CanReDo set this to true when an undo or redo move is
            // available; they never set it back to false.
            get { return hasEdited_; }
            set { hasEdited_ = value; }
        }

        /// <summary>
        /// A separate, publicly assignable page collection that starts empty and is independent of
        /// Pages.
        /// </summary>
        public PageCollection TempPages = new PageCollection();
    }
}
