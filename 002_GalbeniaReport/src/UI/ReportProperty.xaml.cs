/*
 * Dialog that edits the page settings of the engine's current template. The constructor runs
 * DataBind, which copies the settings into the check boxes and the row-count box and applies the
 * rules for which options are enabled. Initialize hooks DoOk to the Ok event; DoOk writes every
 * control back through CommitChange and sets the engine's re-render flag. The POS and barcode
 * printer options are kept mutually exclusive by their change handlers, which DataBind also calls
 * directly.
 */
using System;
using System.Collections.Generic;

using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;

using Galbenia.Windows.Controls;


namespace Galbenia.Report.UI
{
    public partial class ReportProperty : Form
    {
        public ReportProperty(Galbenia.Report.Elements.Report report, IList<string> fields)
        {
            InitializeComponent();
            this.DataBind();

            // The barcode box is hidden after binding, but its checked state is still loaded and
            // written back on OK.
            chkUseBarcodePrinter.IsVisible = false;
        }

        public override void Initialize()
        {
            base.Initialize();
            this.Ok += DoOk;
        }


        private void DataBind()
        {
            ReportKind reportKind = Engine.Instance.Template.ReportKind;
            Dataset dataset = Engine.Instance.Dataset;
            // POS printing is allowed only for a dataset with two to four tables that is not an
            // associated dataset; for example, one table or five tables leave the option disabled.
            bool canUsePosPrint = dataset.DataSet.Tables.Count > 1 && dataset.DataSet.Tables.Count <= 4 && (!dataset.IsAssociateDataSet);

            this.chkUsePosPrinter.IsEnabled = canUsePosPrint;
            this.chkFixedRowCount.IsChecked= Engine.Instance.Template.PageSettings.IsFixedRowCount;
            this.chkFixedRowHeigt.IsChecked = Engine.Instance.Template.PageSettings.IsFixedRowHeigt;
            // A stored count of zero or less is shown as 30.
            this.MaxRowCount.Value = (Engine.Instance.Template.PageSettings.MaxRowCount > 0 ? Engine.Instance.Template.PageSettings.MaxRowCount : 30);
            this.MaxRowCount.IsEnabled = this.chkFixedRowCount.IsChecked;
            this.chkShowTotalInPage.IsChecked = Engine.Instance.Template.PageSettings.IsShowTotalInPage;
            this.chkShowHeaderInPage.IsChecked = Engine.Instance.Template.PageSettings.IsShowHeaderInPage;
            // The load order decides conflicts. If both printer flags are stored as true, the POS
            // handler first clears barcode, then barcode is set back to true and its handler
            // clears POS, so barcode wins.
            this.chkUsePosPrinter.IsChecked = Engine.Instance.Template.PageSettings.UsePosPrint;
            this.usePosPrintChanged(null, null);
            this.chkUseBarcodePrinter.IsChecked = Engine.Instance.Template.PageSettings.UseBarcodePrint;
            this.useBarcodePrintChanged(null, null);

            this.chkPageIsFixedHeight.IsChecked = Engine.Instance.Template.PageSettings.FixedHeight;
            this.chkQuickPrint.IsChecked = Engine.Instance.Template.PageSettings.IsPrintWithoutDialog;
            this.chkRemoveEmptyRows.IsChecked = Engine.Instance.Template.PageSettings.IsRemoveEmptyRows;
            // For these report kinds the fixed page height is forced on and locked, overriding the
            // stored value; CommitChange then saves it as true.
            switch (reportKind)
            {
                case ReportKind.AcountReport:
                case ReportKind.LabelReport:
                case ReportKind.DetailSpliteColumnReport:
                case ReportKind.OverprintReport:
                case ReportKind.DistributingReport:
                    this.chkPageIsFixedHeight.IsChecked = true;
                    this.chkPageIsFixedHeight.IsEnabled = false;
                    break;
                default: break;

            }
        }

        /// <summary>
        /// Every control is written back without exception, including MaxRowCount when fixed row
        /// count is off, so the stored count is kept even while that option is unused.
        /// </summary>
        private void CommitChange()
        {
            Engine.Instance.Template.PageSettings.IsShowTotalInPage = this.chkShowTotalInPage.IsChecked;
            Engine.Instance.Template.PageSettings.IsShowHeaderInPage = this.chkShowHeaderInPage.IsChecked;
            Engine.Instance.Template.PageSettings.FixedHeight = this.chkPageIsFixedHeight.IsChecked;
            Engine.Instance.Template.PageSettings.IsPrintWithoutDialog = this.chkQuickPrint.IsChecked;

            Engine.Instance.Template.PageSettings.IsRemoveEmptyRows = this.chkRemoveEmptyRows.IsChecked;
            Engine.Instance.Template.PageSettings.IsFixedRowHeigt = this.chkFixedRowHeigt.IsChecked;
            Engine.Instance.Template.PageSettings.IsFixedRowCount = this.chkFixedRowCount.IsChecked;
            Engine.Instance.Template.PageSettings.MaxRowCount = Convert.ToInt32(this.MaxRowCount.Value);
            Engine.Instance.Template.PageSettings.UsePosPrint = this.chkUsePosPrinter.IsChecked;
            Engine.Instance.Template.PageSettings.UseBarcodePrint = this.chkUseBarcodePrinter.IsChecked;
        }

        /// <summary>
        /// Commits the edits first, then sets IsNeedReRender, so the flag is raised only after the
        /// new settings are in place.
        /// </summary>
        private void DoOk(object sender, System.EventArgs e)
        {
            CommitChange();
            Engine.Instance.IsNeedReRender = true;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Applies the same rule as DataBind: the row count can be edited only while fixed row
        /// count is checked.
        /// </summary>
        private void chkFixedRowCountChanged(object sender, System.EventArgs e)
        {
            this.MaxRowCount.IsEnabled = this.chkFixedRowCount.IsChecked;
        }

        /// <summary>
        /// Checking POS clears barcode; unchecking it leaves barcode as it is. The barcode handler
        /// below mirrors this.
        /// </summary>
        private void usePosPrintChanged(object sender, System.EventArgs e)
        {
            if (this.chkUsePosPrinter.IsChecked)
            {
                this.chkUseBarcodePrinter.IsChecked = false;
            }
        }

        private void useBarcodePrintChanged(object sender, System.EventArgs e)
        {
            if (this.chkUseBarcodePrinter.IsChecked)
            {
                this.chkUsePosPrinter.IsChecked = false;
            }
        }
    }
}
