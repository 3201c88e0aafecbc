/*
 * Shows a text tooltip at a mouse position after a 100 ms delay, and the static activeHint keeps
 * at most one hint tracked at a time. Show hides the previous hint and arms the timer. On the
 * tick, the ToolTip is built only if the target's form is found and active; otherwise the hint
 * hides. Hide stops and drops the timer and tooltip and clears activeHint.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using Galbenia.Windows.Controls.Primitives;
using ToolTip = Galbenia.Windows.Controls.Primitives.ToolTip;

namespace Galbenia.Windows.Common
{
	class HintHelper
	{
		public static HintHelper ShowNew(UIElement placementTarget, Point mousePosition, string hintText)
		{
			var hintHelper = new HintHelper();
			hintHelper.Show(placementTarget, mousePosition, hintText);
			return hintHelper;
		}

		static HintHelper activeHint;
		UIElement placementTarget;
		Point mousePosition;
		string hintText;
		DispatcherTimer showHintTimer;
		ToolTip hint;

		public void Show(UIElement placementTarget, Point mousePosition, string hintText)
		{
			// If this instance is the active hint, this call nulls its timer, so the check below
			// creates a fresh one.
			HideActiveHint();
			activeHint = this;

			this.placementTarget = placementTarget;
			this.mousePosition = mousePosition;
			this.hintText = hintText;
			if (showHintTimer == null)
			{
				showHintTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
				showHintTimer.Tick += DoShowHintForTimer;
				showHintTimer.Start();
			}
		}

		private void DoShowHintForTimer(object sender, EventArgs e)
		{
			if (showHintTimer == null) return;
            var form = UIUtils.FindForm(placementTarget);
            if (form == null || !form.IsActive)
			{
				Hide();
				return;
			}
			// Stopping the timer makes the tooltip open once per Show instead of every 100 ms.
			showHintTimer.Stop();
			if (hint == null)
			{
				hint = new ToolTip(mousePosition);
			}
			TextBlock tb = new TextBlock();
			tb.Text = hintText;
			tb.TextWrapping = TextWrapping.Wrap;
			hint.Content = tb;
			hint.IsOpen = true;
		}

		public void Hide()
		{
			if (showHintTimer != null)
			{
				showHintTimer.Stop();
				showHintTimer = null;
			}
			if (hint != null)
			{
				hint.IsOpen = false;
				hint.Content = null;
				hint = null;
			}
			placementTarget = null;
			activeHint = null;
		}

		internal static void HideActiveHint()
		{
			if (activeHint != null)
			{
				activeHint.Hide();
			}
		}
	}
}
