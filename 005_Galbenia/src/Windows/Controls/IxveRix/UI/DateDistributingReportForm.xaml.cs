/*
 * Binds the date-distribution report form: a hidden field, the grid, its pager, two print buttons
 * with their report actions, and an unnamed button, then routes grid, pager and button events to
 * DateDistributingReportAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class DateDistributingReportForm {
        public DateDistributingReportForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // ExistsOtherDate, reportActionCurrent and reportAction are kept in fields but get no
            // handlers here.
            ExistsOtherDate = GetControl<global::Galbenia.Windows.Controls.HiddenField>("ExistsOtherDate");
            grid = GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            pgCustomer = GetControl<global::Galbenia.Windows.Controls.DataPager>("pgCustomer");
            btnCurrentPagePrint = GetControl<global::Galbenia.Windows.Controls.XWPrintButton>("btnCurrentPagePrint");
            reportActionCurrent = GetControl<global::Galbenia.Windows.Controls.ReportAction>("reportActionCurrent");
            btnFullDataPrint = GetControl<global::Galbenia.Windows.Controls.XWPrintButton>("btnFullDataPrint");
            reportAction = GetControl<global::Galbenia.Windows.Controls.ReportAction>("reportAction");
			// __button1 is held only in a local and is wired to DoChart.
			var button = GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            DateDistributingReportAction action = (DateDistributingReportAction)Action;
            grid.SummaryLoaded += new System.EventHandler(action.DoSummaryLoaded);
            pgCustomer.PageIndexChanged += new System.EventHandler(action.DoCustomerPageIndexChanged);
            // The current-page print button gets only an AfterClick handler, while the full-data
            // button below gets both Click and AfterClick handlers; AfterClick handlers take
            // PrintButtonEventArgs from the Primitives namespace.
            btnCurrentPagePrint.AfterClick += new System.EventHandler<PrintButtonEventArgs>(action.DoPrintCurPageAfterClick);
            btnFullDataPrint.Click += new System.EventHandler(action.DoPrintAll);
            btnFullDataPrint.AfterClick += new System.EventHandler<PrintButtonEventArgs>(action.DoPrintAllAfterClick);
            button.Click += new System.EventHandler(action.DoChart);
        }
    }
}
