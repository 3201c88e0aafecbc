/*
 * Dialog for a report editor's display settings: table lines, page title and grid size. The
 * constructor copies the editor's current values into the controls. When the form raises Ok,
 * Sure_Click writes the values back and closes it.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace Galbenia.Report.UI
{
    public partial class DesignSelecte : Galbenia.Windows.Controls.Form
    {
        private Galbenia.Report.Controls.ReportEditor reportEditor;
        public DesignSelecte(Galbenia.Report.Controls.ReportEditor reportEditor)
        {
            this.InitializeComponent();
            this.Ok += new EventHandler<System.ComponentModel.CancelEventArgs>(this.Sure_Click);
            this.reportEditor = reportEditor;
            IsShow.IsChecked = reportEditor.IsShowTableLines;
            IsShowPageTitle.IsChecked = reportEditor.IsShowTitle;
            // The grid size is cast to int to choose a radio button, so 8.5 selects the 8 option,
            // and any size other than 4, 8 or 18 also checks 8.
            switch ((int)reportEditor.GriddingSize)
            {
                case 4: Radio4.IsChecked = true; break;
                case 8: Radio8.IsChecked = true; break;
                case 18: Radio18.IsChecked = true; break;
                default: Radio8.IsChecked = true; break;
            }
        }
        private void Sure_Click(object sender, EventArgs e)
        {
            reportEditor.IsShowTableLines = IsShow.IsChecked;
            // The size is parsed from the checked button's text, so that text must be numeric; if
            // several buttons are checked, the last one wins.
            if (Radio4.IsChecked)
            {
                reportEditor.GriddingSize = double.Parse(Radio4.Text);
            }
            if (Radio8.IsChecked)
            {
                reportEditor.GriddingSize = double.Parse(Radio8.Text);
            }
            if (Radio18.IsChecked)
            {
                reportEditor.GriddingSize =double.Parse(Radio18.Text);
            }
            reportEditor.IsShowTitle = IsShowPageTitle.IsChecked;
            this.Close();
        }
    }
}
