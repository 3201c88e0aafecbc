/*
 * A 15×15 schedule icon that grows to 18×18 while the mouse moves over it and shrinks back when
 * the mouse leaves. A left press raises ShedulerClick, carrying the icon's ID, date, title and
 * schedule hash, all of which are set through its plain properties.
 */
using System;
using System.Windows.Input;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 日程图标，鼠标移入时放大
    /// </summary>
    public sealed class ShedulerImage : ImageFrame
    {
        private DateTime shedulerDate;
        private string shedulerID;
        private string title;
        private IHashObject scheduler;

        public event EventHandler<SechedulerEventArgs> ShedulerClick;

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

        public ShedulerImage()
        {
            this.Width = 15d;
            this.Height = 15d;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // The handler is copied to a local before the null check and the call. Nothing is
            // raised when no one has subscribed.
            EventHandler<SechedulerEventArgs> handler = ShedulerClick;
            if (handler != null)
            {
                handler(this, new SechedulerEventArgs(ShedulerID, ShedulerDate, Title, this.Scheduler));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The size is set on every move, not only when the mouse first enters.
            this.Width = 18d;
            this.Height = 18d;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.Width = 15d;
            this.Height = 15d;
        }
    }
}
