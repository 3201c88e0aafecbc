/*
 * Form constructor fills the page-columns box with the template's column count, showing 2 when
 * that count is one or fewer.
 */
using Galbenia.Windows.Controls;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.UI
{
    public partial class ReportDetailProperty : Form
    {
        public ReportDetailProperty() {
            InitializeComponent();

            int cols = Engine.Instance.Template.PageSettings.PageColumns;
            txtPageColumns.Text = cols > 1 ? cols.ToString() : "2";
        }
    }
}
