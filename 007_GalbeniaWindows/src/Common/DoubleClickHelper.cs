/*
 * Detects two left clicks within 500 ms using a DispatcherTimer that stops itself when it fires,
 * so a running timer means the previous click is still recent. IsDoubleClick also checks that both
 * clicks hit the same element. DoMouseLeftButtonDown, used with the two-argument constructor,
 * raises the stored handler with the stored element.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Galbenia.Windows.Common
{
	class DoubleClickHelper
	{
		private static DispatcherTimer CreateDoubleClickTimer()
		{
			DispatcherTimer timer = new DispatcherTimer { Interval = new System.TimeSpan(0, 0, 0, 0, 500) };
			timer.Tick += delegate(object sender, System.EventArgs e)
			{
				timer.Stop();
			};
			return timer;
		}

		public DoubleClickHelper()
		{
		}

		internal bool IsDoubleClick(FrameworkElement element)
		{
			if (clickedElement == element && timer != null && timer.IsEnabled)
			{
				clickedElement = null;
				timer.Stop();
				return true;
			}
			else
			{
				clickedElement = element;
				if (timer == null)
				{
					timer = CreateDoubleClickTimer();
				}
				timer.Start();
				return false;
			}
		}

		DispatcherTimer timer;

		FrameworkElement clickedElement;
		MouseButtonEventHandler onDoubleClick;

		public DoubleClickHelper(FrameworkElement element, MouseButtonEventHandler onDoubleClick)
		{
			clickedElement = element;
			this.onDoubleClick = onDoubleClick;
			timer = CreateDoubleClickTimer();
		}

        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DoMouseLeftButtonDown(e);
		}

		internal void DoMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// With three quick clicks, the first starts the timer, the second stops it and raises
			// the handler, and the third starts a new window.
			if (timer.IsEnabled)
			{
				timer.Stop();
				DoDoubleClick(e);
			}
			else
			{
				timer.Start();
			}
		}

		private void DoDoubleClick(MouseButtonEventArgs e)
		{
			if (onDoubleClick != null)
			{
				onDoubleClick(clickedElement, e);
			}
		}
	}
}
