/*
 * Dialog for entering table row and column counts; the constructor prefills 3 rows and 5 columns
 * after InitializeComponent creates the text boxes.
 */
using System.Windows;
using System.Windows.Controls;
using Galbenia.Report.Kernel;
using Galbenia.Report.Elements;
using Galbenia.Windows.Controls;


namespace Galbenia.Report.UI
{
    public partial class TableRowColumn : Form
    {
        public TableRowColumn()
        {
            InitializeComponent();
            this.txtTableRows.Text = "3";
            this.txtTableColumns.Text = "5";
        }
    }
}
