/*
 * Sets up the report style dialog from the template held by the engine singleton. It picks a style
 * name for the report kind and fills the page row and column fields. Standard reports start from
 * fixed defaults. Overprint and distributing reports are locked to one cell. Other kinds show the
 * template's current page settings for editing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.UI
{
    public partial class SetReportStypeType : Form
    {
        public SetReportStypeType()
        {
            InitializeComponent();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Every branch below keys on this kind. A kind that matches none of the five checks
            // leaves newStyleName as it was.
            var reportKind = Galbenia.Report.Kernel.Engine.Instance.Template.ReportKind;

            if (reportKind == ReportKind.StandardReport) newStyleName.Text = "标准报表类型样式";
            if (reportKind == ReportKind.LabelReport) newStyleName.Text = "标签报表类型样式";
            if (reportKind == ReportKind.AcountReport) newStyleName.Text = "凭证报表类型样式";
            if (reportKind == ReportKind.OverprintReport) newStyleName.Text = "套打报表类型样式";
            if (reportKind == ReportKind.DistributingReport) newStyleName.Text = "横向分页套打样式";

            if (reportKind == ReportKind.StandardReport)
            {
                rowLable.Text = "表格行数";
                columnLable.Text = "表格列数";
                // Standard reports ignore the template's page settings and start at 5 columns by 3
                // rows, each capped at 50. This branch does not touch IsEnabled.
                txtPageRows.MaxValue = 50;
                txtPageColumns.MaxValue = 50;
                txtPageColumns.Text = "5";
                txtPageRows.Text = "3";
            }
            else
            {
                // Both values are read for every non-standard kind but used only in the editable
                // branch.
                var pageColomns = Galbenia.Report.Kernel.Engine.Instance.Template.PageSettings.PageColumns;
                var pageRows = Galbenia.Report.Kernel.Engine.Instance.Template.PageSettings.PageRows;

                if (reportKind == ReportKind.OverprintReport ||
                    reportKind == ReportKind.DistributingReport)
                {
                    // These two kinds are fixed at one column and one row, with the fields
                    // disabled so the values can't be changed.
                    txtPageColumns.Text = "1";
                    txtPageRows.Text = "1";
                    txtPageColumns.IsEnabled = false;
                    txtPageRows.IsEnabled = false;
                }
                else
                {
                    txtPageColumns.Text = pageColomns.ToString();
                    txtPageRows.Text = pageRows.ToString();
                    // The template's current counts stay editable for the remaining kinds.
                    txtPageColumns.IsEnabled = true;
                    txtPageRows.IsEnabled = true;
                }
            }
        }
    }
}
