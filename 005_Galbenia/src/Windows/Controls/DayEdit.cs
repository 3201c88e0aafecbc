/*
 * A drop-down day picker whose items run from 1 to the number of days in the current Month.
 * Setting Month rebuilds the item list and clamps a selected day that no longer fits. The
 * constructor starts with 31 items by building the list for month 1. Day reads the underlying
 * Value as an int and gives 0 when nothing is selected.
 */
using System.Windows;
namespace Galbenia.Windows.Controls
{
	public class DayEdit : DropDownEdit
	{
        /// <summary>
        /// Backing value for Month. It stays 0 after construction, because the constructor builds
        /// the list directly without going through Month.
        /// </summary>
        private int month = 0;

        public DayEdit()
        {
            Width = 60;
            RefeshDayWithMonth(1);
        }
        
        public int Day
        {
            get
            {
                // Value must hold an int for the cast to succeed. An empty selection reads as 0.
                if (Value != null)
                {
                    return (int)Value;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// 统计月份，设置、刷新日期显示
        /// </summary>
        public int Month 
        {
            get { return month; }
            set 
            {
                month = value;
                RefeshDayWithMonth(month);
            }
        }

        /// <summary>
        /// 刷新不同月份的日期显示。
        /// </summary>
        private void RefeshDayWithMonth(int month)
        {
            int day = 31;
            // February gets 29 so that a leap day can always be picked, and 4, 6, 9 and 11 get 30.
            // Every other value, including 0 or 13, falls to 31. For example, month 2 yields items
            // 01 to 29.
            switch (month)
            {
                case 2:
                    day = 29;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    day = 30;
                    break;
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                default:
                    day = 31;
                    break;
            }
            // The day is clamped before the list is rebuilt. Switching from day 31 to month 4 sets
            // Day to 30, so the selection stays inside the new range.
            if (Value != null)
            {
                if (Day > day)
                {
                    Day = day;
                }
            }
            Items.Clear();
            for (int i = 1; i <= day; i++)
            {
                // Each item pairs the integer day with a two-digit label, so 7 shows as "07".
                ListItem item = new ListItem(i, i.ToString("D2"));
                this.Items.Add(item);
            }
        }
	}
}
