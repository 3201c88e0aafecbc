/*
 * Splits the span between a minimum and a maximum date into consecutive day, week, month, quarter
 * or year periods. It returns one hash per period with a display name, a startdate and an enddate.
 * GetDateList picks the builder by DateType and returns null for any other value. Each builder
 * walks the shared minDate field forward until it passes maxDate.
 */
using System;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    internal class GroupDateList
    {
        /// <summary>
        /// Works as a cursor that the builders move forward. After any builder returns, it lies
        /// past maxDate, so a second GetDateList call on the same instance yields an empty list.
        /// </summary>
        private DateTime minDate;
        private DateTime maxDate;

        public GroupDateList(DateTime minDate, DateTime maxDate)
        {
            this.minDate = minDate;
            this.maxDate = maxDate;
        }

        public IHashObjectList GetDateList(DateType queryType)
        {
            if (queryType == DateType.Day)
                return this.GetDays();
            if (queryType == DateType.Week)
                return this.GetWeeks();
            else if (queryType == DateType.Month)
                return this.GetMonths();
            else if (queryType == DateType.Quarter)
                return this.GetQuarters();
            else if (queryType == DateType.Year)
                return this.GetYears();
            else
                return null;
        }


        private IHashObjectList GetDays()
        {
            IHashObjectList list = new HashObjectList();
            int day = 0;
            // Each day is its own period with equal start and end. The time of day in minDate is
            // kept, and the labels count days from 1.
            while (this.minDate <= this.maxDate)
            {
                day++;
                IHashObject temp = new HashObject();
                temp.Add("name", "第" + day.ToString() + "天");
                temp.Add("startdate", this.minDate);
                temp.Add("enddate", this.minDate);
                this.minDate = this.minDate.AddDays(1);
                list.Add(temp);
            }

            return list;
        }
        private IHashObjectList GetWeeks()
        {
            IHashObjectList list = new HashObjectList();
            int week = 0;

            //计算起始周的开始时间
            this.minDate = this.minDate.AddDays(-1 * ((this.minDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)this.minDate.DayOfWeek)) + 1);

            // The step above moves back to the Monday of the start week by treating Sunday as day
            // 7. A Wednesday (3) moves by -3+1 = -2 days; a Sunday moves by -7+1 = -6.
            while (this.minDate <= this.maxDate)
            {
                week++;
                IHashObject temp = new HashObject();
                temp.Add("name", "第" + week.ToString() + "周");
                temp.Add("startdate", this.minDate);
                // The end is six days after the start, so weeks run Monday to Sunday, and the last
                // week may end after maxDate.
                this.minDate = this.minDate.AddDays(6);
                temp.Add("enddate", this.minDate);
                this.minDate = this.minDate.AddDays(1);
                list.Add(temp);
            }

            return list;
        }
        private IHashObjectList GetMonths()
        {
            IHashObjectList list = new HashObjectList();
            // Rebuilds the date as the first of its month and drops the time of day;
            // Convert.ToDateTime parses the string under the current culture.
            this.minDate = Convert.ToDateTime(this.minDate.Year.ToString() + "-" + this.minDate.Month.ToString("00") + "-01");
            while (this.minDate <= this.maxDate)
            {
                string monthValue = this.minDate.ToString("yyyy年MM月");
                IHashObject temp = new HashObject();
                temp.Add("name", monthValue);
                temp.Add("startdate", this.minDate);
                // Adding a month and then subtracting a day gives the month's last day whatever
                // its length; adding a day back starts the next month.
                this.minDate = this.minDate.AddMonths(1).AddDays(-1);
                temp.Add("enddate", this.minDate);
                this.minDate = this.minDate.AddDays(1);
                list.Add(temp);
            }
            return list;
        }
        private IHashObjectList GetQuarters()
        {
            IHashObjectList list = new HashObjectList();
            // Zero-based quarter of the start month: May gives (5-1)/3 = 1, so the start becomes
            // the first of month 1*3+1 = 4.
            int minQuarter = (this.minDate.Month - 1) / 3;
            this.minDate = Convert.ToDateTime(this.minDate.Year.ToString() + "-" + (minQuarter * 3 + 1).ToString("00") + "-01");
            while (this.minDate <= this.maxDate)
            {
                minQuarter++;
                // The label counts from 1 after the increment and wraps past 4, since 5/4 = 1, so
                // the next year's first quarter is labelled 1 again.
                if (minQuarter > 4) minQuarter = minQuarter / 4;
                string quarterValue = this.minDate.ToString("yyyy年") + "第" + minQuarter.ToString() + "季度";
                IHashObject temp = new HashObject();
                temp.Add("name", quarterValue);
                temp.Add("startdate", this.minDate);
                this.minDate = this.minDate.AddMonths(3).AddDays(-1);
                temp.Add("enddate", this.minDate);
                this.minDate = this.minDate.AddDays(1);
                list.Add(temp);
            }
            return list;
        }
        private IHashObjectList GetYears()
        {
            IHashObjectList list = new HashObjectList();
            // Starts at the first day of the start year; each period then ends on the last day of
            // its year.
            this.minDate = Convert.ToDateTime(this.minDate.Year.ToString() + "-01-01");
            while (this.minDate <= this.maxDate)
            {
                string year = this.minDate.ToString("yyyy年");
                IHashObject temp = new HashObject();
                temp.Add("name", year);
                temp.Add("startdate", this.minDate);

                this.minDate = this.minDate.AddYears(1).AddDays(-1);
                temp.Add("enddate", this.minDate);
                this.minDate = this.minDate.AddDays(1);
                list.Add(temp);
            }
            return list;
        }
    }
}
