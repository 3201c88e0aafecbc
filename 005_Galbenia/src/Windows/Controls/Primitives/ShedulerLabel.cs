/*
 * A clickable schedule text label that raises ShedulerClick on each left press. It raises
 * DoubleShedulerClick when its DoubleClickHelper reports a double click. Both events carry the
 * label's ID, date, title and schedule hash. Hovering turns the text red and the cursor into a
 * hand, and leaving restores the dark text color.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Galbenia.Collections;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 日程标签，支持单击和双击
    /// </summary>
    public sealed class ShedulerLabel : Galbenia.Windows.Controls.Label
    {
        private DoubleClickHelper doubleClickHelper;
        private DateTime shedulerDate;
        private string shedulerID;
        private string title;
        private IHashObject scheduler;

        public event EventHandler<SechedulerEventArgs> ShedulerClick;

        public event EventHandler<SechedulerEventArgs> DoubleShedulerClick;

        public DateTime ShedulerDate
        {
            get { return shedulerDate; }
            set { shedulerDate = value; }
        }

        public string ShedulerID
        {
            get { return shedulerID; }
            set { shedulerID = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public IHashObject Scheduler
        {
            get { return scheduler; }
            set { scheduler = value; }
        }

        public ShedulerLabel()
        {
            // The helper gets this label and the double-click callback. It only sees the presses
            // that OnMouseLeftButtonDown forwards to it.
            doubleClickHelper = new DoubleClickHelper(this, new MouseButtonEventHandler(OnDoubleClick));
            // The starting color matches the one restored when the mouse leaves.
            this.TextColor = "#403c3c";
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EventHandler<SechedulerEventArgs> handler = DoubleShedulerClick;
            if (handler != null)
            {
                handler(this, new SechedulerEventArgs(ShedulerID, ShedulerDate, Title, this.Scheduler));
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            EventHandler<SechedulerEventArgs> handler = ShedulerClick;
            if (handler != null)
            {
                handler(this, new SechedulerEventArgs(ShedulerID, ShedulerDate, Title, this.Scheduler));
            }
            // The single-click event is raised before the press reaches the helper, so the presses
            // that make up a double click also raise ShedulerClick.
            doubleClickHelper.DoMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.TextColor = "#f50e0e";
            this.Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.TextColor = "#403c3c";
        }
    }
}
