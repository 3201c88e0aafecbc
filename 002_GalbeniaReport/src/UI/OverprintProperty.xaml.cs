/*
 * Edits the overprint settings of the template's current page. The constructor copies the page's
 * background, display flags and printer offsets into the form. The pick and clear buttons change
 * only a local copy of the background. Sure_Click, wired to the form's Ok event, writes everything
 * back, marks the template edited and redraws the editor background.
 */
using System;
using Galbenia.Windows.Controls;
using Galbenia.Report.Common;
using Galbenia.Report.Controls;
using Galbenia.Report.Controls.Internal;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.UI
{
    /// <summary>
    /// 套打属性：当前页的背景图片(套打的票据样张，只用于对位，不打印)及其显示方式，
    /// 以及打印时的位置偏移和纸张高度的调整。确定时写回当前模板页并重绘编辑器的背景。
    /// </summary>
    public partial class OverprintProperty : Form
    {
        private ReportEditor reportEditor;
        private Page page;
        /// <summary>
        /// Working copy of the page background; page.Background is set only in Sure_Click, so
        /// picking or clearing an image without confirming leaves the page as it was.
        /// </summary>
        private string background;

        public OverprintProperty(ReportEditor reportEditor)
        {
            InitializeComponent();
            this.Ok += new EventHandler<System.ComponentModel.CancelEventArgs>(this.Sure_Click);
            this.reportEditor = reportEditor;
            page = Engine.Instance.Template.CurrentPage;
            background = page.Background;

            chkDisplayBackground.IsChecked = page.IsDisplayBackground;
            chkGrayBackground.IsChecked = page.IsGrayBackground;
            txtPrinterOffsetX.Value = page.PrinterOffsetX;
            txtPrinterOffsetY.Value = page.PrinterOffsetY;
            txtPrinterOffsetWidth.Value = page.PrinterOffsetWidth;
            txtPrinterOffsetHeight.Value = page.PrinterOffsetHeight;
        }

        private void btnBackground_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "(*.jpg,*.png)|*.jpg;*.png";
            if (dialog.ShowDialog() == true)
            {
                // The chosen image's bytes are kept as a string, and displaying is switched on so
                // the new image shows once confirmed.
                background = ConvertUtils.BytesToString(ReportService.Instance.LoadBinaryFile(dialog.FullName));
                chkDisplayBackground.IsChecked = true;
            }
        }

        private void btnClearBackground_Click(object sender, EventArgs e)
        {
            // Only the working copy is cleared; the display checkbox keeps its state.
            background = string.Empty;
        }

        private void Sure_Click(object sender, EventArgs e)
        {
            page.Background = background;
            page.IsDisplayBackground = chkDisplayBackground.IsChecked;
            page.IsGrayBackground = chkGrayBackground.IsChecked;
            page.PrinterOffsetX = Convert.ToDouble(txtPrinterOffsetX.Value);
            page.PrinterOffsetY = Convert.ToDouble(txtPrinterOffsetY.Value);
            page.PrinterOffsetWidth = Convert.ToDouble(txtPrinterOffsetWidth.Value);
            page.PrinterOffsetHeight = Convert.ToDouble(txtPrinterOffsetHeight.Value);
            Engine.Instance.Template.HasEdited = true;
            reportEditor.RenderBackground();
            this.Close();
        }
    }
}
