/*
 * Dialog for choosing a row height in millimetres between a minimum and a maximum. OK is refused
 * with a message showing the range when the value falls outside it.
 */
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using System;

namespace Galbenia.Report.UI
{
    public partial class SetRowHeight : Form
    {
        double minHeight = 0;
        double maxHeight = 0;
        public SetRowHeight()
        {
            this.InitializeComponent();
        }
        public SetRowHeight(double rowHeight, double minHeight, double maxHeight)
        {
            this.InitializeComponent();
            this.RowHeight.Value = Math.Round(rowHeight, 2);
            this.minHeight = minHeight;
            // The upper bound never sits below the current height. For example, a row of 30 with a
            // maximum of 25 allows up to 30.
            this.maxHeight = Math.Max(rowHeight, maxHeight);
        }

        private void BtnSureClick(object sender, EventArgs e)
        {
            // Both bounds are rounded to two decimals before comparing. For example, a minimum of
            // 4.996 becomes 5.
            if (Convert.ToDouble(this.RowHeight.Value) < Math.Round(minHeight, 2) || Convert.ToDouble(this.RowHeight.Value) > Math.Round(maxHeight, 2))
            {
                MessageBox.Show(string.Format("设置的行高已超出范围{0}mm-{1}mm,请修改！", Math.Round(minHeight, 2), Math.Round(maxHeight, 2)));
                return;
            }
            DoOk();
        }
    }
}
