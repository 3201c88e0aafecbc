/*
 * Shows upload progress in a popup centered in the application host and lets the user ask to
 * cancel. Show resets both progress bars, hiding the total-bytes bar and status for a single file,
 * then wraps the form in a new popup. Hide closes that popup and detaches the form. DoCancel asks
 * for confirmation before disabling the cancel button and raising UploadCancelled. The popup lives
 * in a static field, so every instance shares it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Common;
using Galbenia.Web.Script.Proxy;

namespace Galbenia.Windows.Controls.Primitives
{
    public partial class MultiFileUploadProgressor : Form
    {
        internal event EventHandler UploadCancelled;

        public MultiFileUploadProgressor()
        {
            InitializeComponent();
        }

        private void DoCancel(object sender, EventArgs e)
        {
            Galbenia.Windows.Common.MessageBox.Confirm("您确认要取消上传吗？",
                delegate(bool result)
                {
                    if (result)
                    {
                        btnCancel.IsEnabled = false;
                        btnCancel.Text = "正在停止";
                        // The handler is copied to a local first, so a handler removed between the
                        // null check and the call cannot cause a null reference.
                        EventHandler onUploadCancelled = UploadCancelled;
                        if (onUploadCancelled != null)
                            onUploadCancelled(this, EventArgs.Empty);

                    }
                });
        }

        internal void Show(bool hasMultiFile, long totalBytes)
        {
            UIUtils.SetElementVisible(this.totalFileStatus, hasMultiFile);
            UIUtils.SetElementVisible(this.totalFileProgress, hasMultiFile);
 
            this.totalFileProgress.Minimum = 0;
            this.totalFileProgress.Maximum = totalBytes;
            this.totalFileProgress.Value = 0;

            // The current-file bar runs on a 0 to 100 scale, while the total bar counts bytes up
            // to totalBytes.
            this.currentFileProgress.Maximum = 100;
            this.currentFileProgress.Minimum = 0;
            this.currentFileProgress.Value = 0;

            this.Visibility = Visibility.Visible;

            waitingPopup = new Popup();
            waitingPopup.Child = this;
            // Measuring with unlimited space gives the form's natural size, which is then used to
            // center it. For example, a 400x200 form in an 800x600 host gets offsets 200 and 200.
            // A form larger than the host is clamped to offset 0.
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double w = DesiredSize.Width;
            double h = DesiredSize.Height;
            Size size = UIUtils.ApplicationHostSize;
            double x = (size.Width - w) / 2;
            double y = (size.Height - h) / 2;
            waitingPopup.HorizontalOffset = Math.Max(x, 0);
            waitingPopup.VerticalOffset = Math.Max(y, 0);

            waitingPopup.IsOpen = true;
        }

        internal void Hide()
        {
            if (waitingPopup != null)
            {
                this.Visibility = Visibility.Collapsed;
                waitingPopup.IsOpen = false;                
                // Clearing Child releases the form from the old popup, so the next Show can make
                // it the child of a new one.
                waitingPopup.Child = null;
            }
        }

        static private Popup waitingPopup = null;
    }
}
