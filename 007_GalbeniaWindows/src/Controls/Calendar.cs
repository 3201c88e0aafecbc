/*
 * Wraps the templated InnerCalendar as an EditBase editor whose value is a nullable selected date.
 * Once Initialize has taken the template part, selection changes are reported through DoChange.
 * Each day-rendering callback is raised again with this control as sender. The selected day's
 * background color can be read and set as a string through the inner calendar's day buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Common;
using Galbenia.Windows.Controls.Primitives;
namespace Galbenia.Windows.Controls{
    [TemplatePart(Name = "InnerControl", Type = typeof(InnerCalendar))]
    public class Calendar : EditBase{
        private InnerCalendar calendar;
        public event EventHandler<CalendarDayRenderingEventArgs> DayRendering;
        /// <summary>
        /// IsShowDayBgColorInFocus is copied to the inner calendar only in Initialize, so it must
        /// be set before the template is applied to take effect.
        /// </summary>
        public Calendar(){ HorizontalAlignment = HorizontalAlignment.Left; VerticalAlignment = VerticalAlignment.Top; DefaultStyleKey = typeof(Calendar); IsShowDayBgColorInFocus = false; }
        protected override void Initialize() {
            base.Initialize();
            calendar = innerControl as InnerCalendar;
            calendar.SelectedDatesChanged += delegate{ DoChange();};
            calendar.DayRendering += new EventHandler<CalendarDayRenderingEventArgs>(DoDayRendering);
            calendar.IsShowDayBgColorInFocus = IsShowDayBgColorInFocus;
        }
        public override object Value
        {
            get { return SelectedDate; }
            // Accepts null or a boxed DateTime; any other type fails the cast.
            set { SelectedDate = (DateTime?)value; }
        }
        public DateTime? SelectedDate
        {
            get { return calendar.SelectedDate; }
            // The display date follows the selection so that its month is shown. Clearing the
            // selection moves the view to DateUtils.Today.
            set{ calendar.SelectedDate = value; calendar.DisplayDate = value ?? DateUtils.Today; }
        }
        public override string Text
        {
            get { return DateUtils.DateToStr(calendar.SelectedDate); }
            set { calendar.SelectedDate = DateUtils.StrToDate(value); }
        }
        private void DoDayRendering(object sender, CalendarDayRenderingEventArgs e) { if (DayRendering != null) DayRendering(this, e);}
        public string SelectedDayBgColor{
            get{
                Galbenia.Windows.Controls.Primitives.CalendarDayButton selected = SelectedDayButton;
                return selected != null ? GetColor(selected) : null;
            }
            set{
                Galbenia.Windows.Controls.Primitives.CalendarDayButton selected = SelectedDayButton;
                if (selected != null) InnerCalendar.SetDayButtonBgColor(selected, value);
            }
        }
        private static string GetColor(Galbenia.Windows.Controls.Primitives.CalendarDayButton button){
            string color = (button.NormalBackground as System.Windows.Media.SolidColorBrush).Color.ToString();
            // Color.ToString gives #AARRGGBB. A fully opaque color drops its alpha pair, so
            // #FF336699 becomes #336699, while #80336699 stays as it is.
            if (color.Length == 9 && color.Substring(1, 2) == "FF") color = "#" + color.Substring(3);
            return color;
        }
        /// <summary>
        /// Null before Initialize or when no date is selected.
        /// </summary>
        private Galbenia.Windows.Controls.Primitives.CalendarDayButton SelectedDayButton{get{ DateTime? date = SelectedDate; return calendar != null && date != null ? calendar.FindDayButton(date.Value) : null;}}
        public void UpdateMonths(){ if (calendar != null) calendar.UpdateMonths(); }
        public bool IsShowDayBgColorInFocus { get; set; }
    }
    public class CalendarDayRenderingEventArgs : EventArgs{
        private DateTime date;
        private string bgColor;
        internal CalendarDayRenderingEventArgs(DateTime date) { this.date = date; }
        public DateTime Date { get { return date;}}
        public string BgColor { get { return bgColor; } set { bgColor = value; } }
    }
}
