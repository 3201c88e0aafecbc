/*
 * A month drop-down with items 1 to 12 shown as two digits, optionally linked by name to a day
 * control on the same form. Setting Month, including after each user change, passes the month to
 * that day control; report text appends the day text after a hyphen when it exists.
 */
using System;
namespace Galbenia.Windows.Controls
{
    public class MonthEdit: DropDownEdit
    {
        private string dayEdit;
        public MonthEdit()
        {
            Width = 60;
            InitMonthEdit();
            Change += OnMonthChange;
        }
        public int Month
        {
            // An empty selection reads as 0, which is not a month.
            get { return Value == null ? 0 : (int)Value; }
            set
            {
                Value = value;
                DayEdit dayEdit = FindDayEdit();
                if (dayEdit != null)
                {
                    dayEdit.Month = value;
                }
            }
        }
        private DayEdit FindDayEdit()
        {
            // The setter rejects empty names, but the field stays null until a name is assigned.
            if (string.IsNullOrEmpty(DayEdit))
            {
                return null;
            }
            else
            {
                return Form.GetControl<DayEdit>(DayEdit);
            }
        }
        protected override string GetReportText()
        {
            string monthText = base.GetReportText();
            DayEdit dayEdit = FindDayEdit();
            if (dayEdit == null)
            {
                return monthText;
            }
            else
            {
                string dayText = dayEdit.Text;
                if (string.IsNullOrEmpty(dayText))
                {
                    return monthText;
                }
                else
                {
                    // For example, texts "03" and "15" give "03-15".
                    return string.Format("{0}-{1}", monthText, dayText);
                }
            }
        }
        public string DayEdit
        {
            get { return dayEdit; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new MissingPropertyException("DayEdit");
                }
                dayEdit = value;
            }
        }
        private void OnMonthChange(object sender, System.EventArgs e)
        {
            // Re-assigning sends the user's pick through the setter so the linked day control
            // follows it.
            Month = Month;
        }
        protected override int FindItemByFirstChar(char ch)
        {
            if (ch >= '1' && ch <= '9')
            {
                // Digits map to item indexes, so '3' gives 2, the third item; months 10 to 12 fall
                // to the base lookup.
                return ch-'1';
            }
            else
            {
                return base.FindItemByFirstChar(ch);
            }
        }
        private void InitMonthEdit()
        {
            Items.Clear();
            for (int i = 1; i <= 12; i++)
            {
                ListItem item = new ListItem(i, i.ToString("D2"));
                Items.Add(item);
            }
        }
    }
}
