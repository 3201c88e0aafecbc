/*
 * A calendar with today shown that raises Selected when a day button is released or Enter or Space
 * is pressed, so the code hosting it can react to the picked date.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    internal class DropDownCalendar : InnerCalendar
    {
        public DropDownCalendar()
        {
            UISkin.InitFormFont(this);

            ShowToday = true;

            DayButtonMouseUp += DoDayButtonMouseUp;
            KeyDown += DoKeyDown;
        }

        private void DoDayButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is released before Selected runs, so its handlers see a calendar that no
            // longer holds the mouse.
            ReleaseMouseCapture();
            RaiseSelected();
        }

        private void DoKeyDown(object sender, KeyEventArgs e)
        {
            // Keys already marked handled by an earlier handler are ignored.
            if (!e.Handled)
            {
                if ((e.Key == Key.Enter) || (e.Key == Key.Space))
                {
                    RaiseSelected();
                }
            }
        }

        public event EventHandler Selected;

        private void RaiseSelected()
        {
            // The local copy keeps an unsubscribe between the null check and the call from causing
            // a null reference.
            var handler = Selected;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
