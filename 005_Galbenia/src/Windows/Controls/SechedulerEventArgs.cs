/*
 * Carries one scheduler entry's id, date, title, optional content and data record to event
 * handlers. The constructor is internal, so only its own assembly can create instances. Every
 * property is settable, so a handler can change the values it receives.
 */
namespace Galbenia.Windows.Controls
{
    using Galbenia.Collections;
    using System;

    public class SechedulerEventArgs : EventArgs
    {
        private DateTime date;
        private string shedulerID;
        private string title;
        /// <summary>
        /// Not set by the constructor, so it stays null until Content is assigned.
        /// </summary>
        private string content;
        /// <summary>
        /// The entry's whole record, stored by reference, so handlers see the same object the
        /// caller passed in.
        /// </summary>
        private IHashObject scheduler;

        /// <summary>
        /// The id comes before the date in the parameter list, and Content has no parameter here.
        /// </summary>
        internal SechedulerEventArgs(string shedulerID, DateTime date, string title, IHashObject scheduler)
        {
            this.date = date;
            this.shedulerID = shedulerID;
            this.title = title;
            this.scheduler = scheduler;
        }

        public DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }

        public string ShedulerID
        {
            get
            {
                return this.shedulerID;
            }
            set
            {
                this.shedulerID = value;
            }
        }

        public IHashObject Scheduler
        {
            get
            {
                return this.scheduler;
            }
            set
            {
                this.scheduler = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }
    }
}
