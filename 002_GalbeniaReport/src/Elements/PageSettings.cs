/*
 * Page and print options for one report, held as plain get/set properties. RealPageWidth and
 * RealPageHeight swap the stored page size when orientation is not Portrait. UsePosPrint also
 * honours an engine-wide default. Several properties carry DefaultValue attributes. Only
 * FixedHeight, IsShowHeaderInPage, PageColumns and PageRows have field initialisers, and these
 * match their attributes. The others start at their type's default (null, 0 or false) unless
 * something else assigns them. MaxHeightPage is a VirtualPage subclass whose AddElement just
 * forwards to the base.
 */
using System.Windows;
using Galbenia.Data;
using Galbenia.Report.Kernel;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.Elements
{
    public class PageSettings
    {
        private string printerName;
        public string PrinterName
        {
            get { return printerName; }
            set { printerName = value; }
        }

        private string paperTypeName;
        /// <summary>
        /// The attribute declares "A4", but the field has no initialiser, so a new instance holds
        /// null until it is assigned.
        /// </summary>
        [DefaultValue("A4")]
        public string PaperTypeName
        {
            get { return paperTypeName; }
            set { paperTypeName = value; }
        }
        private bool allowSavePrinterName;
        public bool AllowSavePrinterName
        {
            get { return allowSavePrinterName; }
            set { allowSavePrinterName = value; }
        }
        private double marginLeft;

        public double MarginLeft
        {
            get { return marginLeft; }
            set { marginLeft = value; }
        }
        private double marginTop;

        public double MarginTop
        {
            get { return marginTop; }
            set { marginTop = value; }
        }
        private double marginRight;

        public double MarginRight
        {
            get { return marginRight; }
            set { marginRight = value; }
        }
        private double marginBottom;

        public double MarginBottom
        {
            get { return marginBottom; }
            set { marginBottom = value; }
        }
        private PageOrientation pageOrientation;
        /// <summary>
        /// Portrait is the only value the Real* properties leave unswapped; any other value swaps
        /// width and height.
        /// </summary>
        [DefaultValue(PageOrientation.Portrait)]
        public PageOrientation PageOrientation
        {
            get { return pageOrientation; }
            set { pageOrientation = value; }
        }
        private int paperSizeIndex;
        [DefaultValue(0)]
        public int PaperSizeIndex
        {
            get { return paperSizeIndex; }
            set { paperSizeIndex = value; }
        }
        /// <summary>
        /// PageWidth and PageHeight are kept as entered. RealPageWidth and RealPageHeight apply the
        /// orientation when reading them.
        /// </summary>
        private double pageWidth;
        public double PageWidth
        {
            get { return pageWidth; }
            set { pageWidth = value; }
        }
        private double pageHeight;
        public double PageHeight
        {
            get { return pageHeight; }
            set { pageHeight = value; }
        }
        /// <summary>
        /// Portrait returns PageWidth, and any other orientation returns PageHeight. For example,
        /// 210 by 297 in landscape gives 297.
        /// </summary>
        internal double RealPageWidth
        {
            get
            {
                return this.PageOrientation == PageOrientation.Portrait ? this.PageWidth : this.PageHeight;
            }
        }

        /// <summary>
        /// Mirror of RealPageWidth: 210 by 297 in landscape gives 210.
        /// </summary>
        internal double RealPageHeight
        {
            get
            {
                return this.PageOrientation == PageOrientation.Portrait ? this.PageHeight : this.PageWidth;
            }
        }

        /// <summary>
        /// The initialiser matches the declared default of true.
        /// </summary>
        private bool fixedHeight = true;
        /// <summary>
        /// 强制使用打印纸张高，如果打印纸的高度小于设计高度，则使用多打印纸张打印
        /// 如果取消此属性，则允许延长打印页面高度，打印结果可能是一张纸以上
        /// </summary>
        [DefaultValue(true)]
        public bool FixedHeight
        {
            get { return fixedHeight; }
            set { fixedHeight = value; }
        }

        /// <summary>
        /// Internal and without an attribute; its value comes only from whatever code assigns it.
        /// </summary>
        private double unFixedPrinterPageHeight;
        /// <summary>
        /// 报表允许的放宽打印的高度
        /// </summary>
        internal double UnFixedPrinterPageHeight
        {
            get { return unFixedPrinterPageHeight; }
            set { unFixedPrinterPageHeight = value; }
        }

        private bool isFixedRowCount;
        /// <summary>
        /// 报表是否按行数分页
        /// </summary>
        [DefaultValue(false)]
        public bool IsFixedRowCount
        {
            get { return isFixedRowCount; }
            set { isFixedRowCount = value; }
        }

        private bool isFixedRowHeigt;
        /// <summary>
        /// 报表是否按行高分页
        /// </summary>
        [DefaultValue(false)]
        public bool IsFixedRowHeigt
        {
            get { return isFixedRowHeigt; }
            set { isFixedRowHeigt = value; }
        }

        /// <summary>
        /// The attribute declares 30, but the field starts at 0 unless assigned.
        /// </summary>
        private int maxRowCount;

        /// <summary>
        /// 每页最大行数
        /// 报表在按行数或者按行高分页时有效
        /// </summary>
        [DefaultValue(30)]
        public int MaxRowCount
        {
            get { return maxRowCount; }
            set { maxRowCount = value; }
        }

        private bool isShowTotalInPage;

        public bool IsShowTotalInPage
        {
            get { return isShowTotalInPage; }
            set { isShowTotalInPage = value; }
        }

        /// <summary>
        /// The initialiser matches the declared default of true.
        /// </summary>
        private bool isShowHeaderInPage = true;
        /// <summary>
        /// 是否每页显示标题栏
        /// </summary>
        [DefaultValue(true)]
        public bool IsShowHeaderInPage
        {
            get { return isShowHeaderInPage; }
            set { isShowHeaderInPage = value; }
        }
        private bool isRemoveEmptyRows;
        public bool IsRemoveEmptyRows
        {
            get { return isRemoveEmptyRows; }
            set { isRemoveEmptyRows = value; }
        }
        private bool isPrintWithoutDialog;
        /// <summary>
        /// 是否不弹出打印对话框直接打印
        /// </summary>
        [DefaultValue(false)]
        public bool IsPrintWithoutDialog
        {
            get { return isPrintWithoutDialog; }
            set { isPrintWithoutDialog = value; }
        }

        private int paperBinIndex;

        public int PaperBinIndex
        {
            get { return paperBinIndex; }
            set { this.paperBinIndex = value; }
        }

        private bool continuousPrintPages;

        public bool ContinuousPrintPages
        {
            get { return continuousPrintPages; }
            set { continuousPrintPages = value; }
        }

        private bool acountReportContinuPrint;//账单打印时，不启用页眉页脚，连续打印

        public bool AcountReportContinuPrint
        {
            get { return this.acountReportContinuPrint; }
            set { this.acountReportContinuPrint = value; }
        }

        private bool confirmControlPosition;

        public bool ConfirmControlPosition
        {
            get { return confirmControlPosition; }
            set { confirmControlPosition = value; }
        }

        /// <summary>
        /// 使用POS打印方式
        /// </summary>
        private bool usePosPrint = false;

        /// <summary>
        /// Reads true when either this report's flag or the engine's DefaultUsePosPrint is set.
        /// Writing false therefore reads back as true while the engine default is on.
        /// </summary>
        public bool UsePosPrint
        {
            get { return usePosPrint || Engine.Instance.DefaultUsePosPrint; }
            set { usePosPrint = value; }
        }

        private bool useBarcodePrint;

        /// <summary>
        /// 使用条码打印机
        /// </summary>
        public bool UseBarcodePrint
        {
            get { return useBarcodePrint; }
            set { useBarcodePrint = value; }
        }

        /// <summary>
        /// The initialiser of 1 matches the attribute; PageRows below follows the same pattern.
        /// </summary>
        private int pageColumns = 1;

        /// <summary>
        /// 页面列数，用于标签打印
        /// </summary>
        [DefaultValue(1)]
        public int PageColumns
        {
            get { return pageColumns; }
            set { pageColumns = value; }
        }

        private int pageRows = 1;
        /// <summary>
        /// 页面行数，用于标签打印
        /// </summary>
        [DefaultValue(1)]
        public int PageRows
        {
            get { return pageRows; }
            set { pageRows = value; }
        }

        bool isShowGridding;
        /// <summary>
        /// 是否显示网格线
        /// </summary>
        [DefaultValue(false)]
        internal bool IsShowGridding
        {
            get { return isShowGridding; }
            set { isShowGridding = value; }
        }

        bool isShowBandCaption;
        /// <summary>
        /// The attribute declares true, but the field starts false unless assigned.
        /// </summary>
        [DefaultValue(true)]
        internal bool IsShowBandCaption
        {
            get { return isShowBandCaption; }
            set { isShowBandCaption = value; }
        }

        /// <summary>
        /// The attribute declares 8 mm, but the field starts at 0 unless assigned.
        /// </summary>
        double griddingSize;
        /// <summary>
        /// 网格大小。单位为MM
        /// </summary>
        [DefaultValue(8)]
        internal double GriddingSize
        {
            get { return griddingSize; }
            set { griddingSize = value; }
        }

    }
    /// <summary>
    /// Built from a ProducerContext passed to VirtualPage. Adding elements behaves exactly as in
    /// the base class.
    /// </summary>
    class MaxHeightPage : VirtualPage
    {
        public MaxHeightPage(ProducerContext context)
            : base(context)
        {
        }
        internal override void AddElement(ReportElement reportElement)
        {
            base.AddElement(reportElement);
        }
    }
}
