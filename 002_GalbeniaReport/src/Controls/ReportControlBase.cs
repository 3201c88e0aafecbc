/*
 * Turns raw mouse button events into Click, DoubleClick and RightClick events for report controls.
 * A press followed by any mouse movement before release counts as a drag and raises nothing. Click
 * and RightClick are raised on release, and each Click also drives a 200 ms timer that decides
 * whether the next Click becomes a DoubleClick.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Report.Elements;
using Galbenia.Report.Controls;
using System.Windows.Threading;
using System;

namespace Galbenia.Report.Controls
{
    public abstract class ReportControlBase : Control
    {
        public ReportControlBase()
        {
            // The timer only marks a time window. Starting it opens a 200 ms period and its first
            // Tick stops it, so IsEnabled tells whether the previous Click fell within that
            // period.
            doubleClickTimer = new DispatcherTimer();
            doubleClickTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            doubleClickTimer.Tick += (sender, e) => doubleClickTimer.Stop();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(ReportControl_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(ReportControl_MouseLeftButtonUp);
            this.MouseMove += new MouseEventHandler(ReportControl_MouseMove);

            this.MouseRightButtonDown += new MouseButtonEventHandler(ReportControl_MouseRightButtonDown);
            this.MouseRightButtonUp += new MouseButtonEventHandler(ReportControl_MouseRightButtonUp);
            // Because the control subscribes to its own Click here, the double-click check sits
            // first in the invocation list and runs before any handlers attached later by users of
            // the control.
            this.Click += new MouseButtonEventHandler(ReportControl_OnClick);
        }

        /// <summary>
        /// Any MouseMove sets both flags and each press clears its own, so a flag means the pointer
        /// moved since the last press of that button.
        /// </summary>
        private bool isMouseMoveAfterLeftMouseDown;
        private bool isMouseMoveAfterRightMouseDown;

        private void ReportControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseMoveAfterRightMouseDown) return;
            if(RightClick!=null)RightClick(this, e);
        }

        private void ReportControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseMoveAfterRightMouseDown = false;
        }


        #region Events

        public event MouseButtonEventHandler DoubleClick;
        public event MouseButtonEventHandler Click;
        public event MouseButtonEventHandler RightClick;

        /// <summary>
        /// Example: a Click at 0 ms starts the timer, and a Click at 150 ms finds it enabled, stops
        /// it and raises DoubleClick. A Click at 250 ms finds it already stopped by Tick and opens
        /// a new window.
        /// </summary>
        private void ReportControl_OnClick(object sender, MouseButtonEventArgs e)
        {
            if (doubleClickTimer.IsEnabled)
            {
                doubleClickTimer.Stop();
                if (DoubleClick != null) DoubleClick(this, e);
            }
            else doubleClickTimer.Start();
        }

        private void ReportControl_MouseMove(object sender, MouseEventArgs e)
        {
            this.isMouseMoveAfterLeftMouseDown = true;
            this.isMouseMoveAfterRightMouseDown = true;
        }

        private void ReportControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseMoveAfterLeftMouseDown) return;
            if (Click != null) Click(this, e);
        }

        private void ReportControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.isMouseMoveAfterLeftMouseDown = false;
        }

        private DispatcherTimer doubleClickTimer;

        #endregion
    }

}
