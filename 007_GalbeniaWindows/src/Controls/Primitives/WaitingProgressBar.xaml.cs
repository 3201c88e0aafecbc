/*
 * Shows a spinner with a status line while work runs. Start makes the control visible and starts
 * the spin, UpdateStatus changes only the text, and Stop hides the control and halts the spin.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
	internal partial class WaitingProgressBar : UserControl
	{
		public WaitingProgressBar()
		{
			InitializeComponent();
		}

		public void Start(string status)
		{

			// A null or empty status is rejected before anything becomes visible.
			if (string.IsNullOrEmpty(status))
			{
				throw new ArgumentNullException("status");
			}

			this.Visibility = Visibility.Visible;

			UpdateStatus(status);

			this.LoadingSpin.Start();

		}

		public void UpdateStatus(string status)
		{
			// Appends an ellipsis, so "Loading" is shown as "Loading...".
			StatusLabel.Text = status + "...";
		}

		public void Stop()
		{
			this.Visibility = Visibility.Collapsed;
			this.LoadingSpin.Stop();
		}
	}
}
