#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class DistributingReportForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "distList" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.HiddenField distList;
        /// <summary>
        /// Gets the control named "grid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWGrid grid;
        /// <summary>
        /// Gets the control named "pgCustomer" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DataPager pgCustomer;
        /// <summary>
        /// Gets the control named "btnCurrentPagePrint" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWPrintButton btnCurrentPagePrint;
        /// <summary>
        /// Gets the control named "reportActionCurrent" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.ReportAction reportActionCurrent;
        /// <summary>
        /// Gets the control named "btnFullDataPrint" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWPrintButton btnFullDataPrint;
        /// <summary>
        /// Gets the control named "reportAction" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.ReportAction reportAction;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.distList = this.GetControl<global::Galbenia.Windows.Controls.HiddenField>("distList");
            this.grid = this.GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            this.pgCustomer = this.GetControl<global::Galbenia.Windows.Controls.DataPager>("pgCustomer");
            this.btnCurrentPagePrint = this.GetControl<global::Galbenia.Windows.Controls.XWPrintButton>("btnCurrentPagePrint");
            this.reportActionCurrent = this.GetControl<global::Galbenia.Windows.Controls.ReportAction>("reportActionCurrent");
            this.btnFullDataPrint = this.GetControl<global::Galbenia.Windows.Controls.XWPrintButton>("btnFullDataPrint");
            this.reportAction = this.GetControl<global::Galbenia.Windows.Controls.ReportAction>("reportAction");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            
            DistributingReportAction action = (DistributingReportAction)this.Action;
            
            
            this.grid.SummaryLoaded += new global::System.EventHandler(action.DoSummaryLoaded);
            this.pgCustomer.PageIndexChanged += new global::System.EventHandler(action.DoCustomerPageIndexChanged);
            this.btnCurrentPagePrint.AfterClick += new global::System.EventHandler<PrintButtonEventArgs>(action.DoPrintCurPageAfterClick);
            this.btnFullDataPrint.Click += new global::System.EventHandler(action.DoPrintAll);
            this.btnFullDataPrint.AfterClick += new global::System.EventHandler<PrintButtonEventArgs>(action.DoPrintAllAfterClick);
            __button1.Click += new global::System.EventHandler(action.DoChart);
        }
    }
}

#pragma warning restore 1591
