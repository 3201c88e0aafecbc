/*
 * OnApplyTemplate unhooks the previous template parts and looks up and hooks the new ones. It then
 * builds the grid of day buttons, sets the today text and draws the month, in that order. Two
 * fields drive every redraw: selectedDate and displayDate. Each day button carries its date in
 * Tag, and that value is read back for selection, lookup and clicks. Mouse clicks and navigation
 * keys all go through SelectDate, which sets the selection and turns to the date's month when it
 * differs. Until a template with MonthView is applied, dayButtons is null and the drawing methods
 * do nothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Month calendar: a header with the month and buttons to the previous and next month, the
	/// names of the week days, and six weeks of CalendarDayButtons, built in code into the
	/// MonthView grid of the template.
	/// </summary>
	[TemplatePart(Name = "MonthView", Type = typeof(Grid))]
	[TemplatePart(Name = "HeaderText", Type = typeof(TextBlock))]
	[TemplatePart(Name = "PreviousButton", Type = typeof(System.Windows.Controls.Primitives.ButtonBase))]
	[TemplatePart(Name = "NextButton", Type = typeof(System.Windows.Controls.Primitives.ButtonBase))]
	[TemplatePart(Name = "TodayText", Type = typeof(TextBlock))]
	public class InnerCalendar : System.Windows.Controls.Control
	{
		/// <summary>
		/// Six weeks of seven days give 42 cells. That covers the worst case: a 31-day month
		/// starting in the last column needs 6 + 31 = 37 cells.
		/// </summary>
		private const int RowCount = 6;
		private const int ColumnCount = 7;

		private Grid monthView;
		private TextBlock headerText;
		private System.Windows.Controls.Primitives.ButtonBase previousButton;
		private System.Windows.Controls.Primitives.ButtonBase nextButton;
		private TextBlock todayText;
		private CalendarDayButton[] dayButtons;

		private DateTime? selectedDate;
		/// <summary>
		/// Only the year and month of this date matter for drawing; the setter strips the time.
		/// </summary>
		private DateTime displayDate = DateTime.Today;
		private bool showToday;

		/// <summary>
		/// 选中日期改变时发生
		/// </summary>
		public event EventHandler SelectedDatesChanged;

		/// <summary>
		/// 显示每一天时发生，处理程序可以设置该天的背景色
		/// </summary>
		public event EventHandler<CalendarDayRenderingEventArgs> DayRendering;

		/// <summary>
		/// 在某一天上松开鼠标左键时发生，这时该天已被选中
		/// </summary>
		public event MouseButtonEventHandler DayButtonMouseUp;

		public InnerCalendar()
		{
			DefaultStyleKey = typeof(InnerCalendar);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Handlers are removed from the parts of any earlier template, so applying a template
			// again does not subscribe twice or leave old parts active.
			if (previousButton != null)
			{
				previousButton.Click -= PreviousButton_Click;
			}
			if (nextButton != null)
			{
				nextButton.Click -= NextButton_Click;
			}
			if (todayText != null)
			{
				todayText.MouseLeftButtonUp -= TodayText_MouseLeftButtonUp;
			}

			monthView = GetTemplateChild("MonthView") as Grid;
			headerText = GetTemplateChild("HeaderText") as TextBlock;
			previousButton = GetTemplateChild("PreviousButton") as System.Windows.Controls.Primitives.ButtonBase;
			nextButton = GetTemplateChild("NextButton") as System.Windows.Controls.Primitives.ButtonBase;
			todayText = GetTemplateChild("TodayText") as TextBlock;

			if (previousButton != null)
			{
				previousButton.Click += PreviousButton_Click;
			}
			if (nextButton != null)
			{
				nextButton.Click += NextButton_Click;
			}
			if (todayText != null)
			{
				todayText.MouseLeftButtonUp += TodayText_MouseLeftButtonUp;
			}

			// BuildMonthView must come first: UpdateMonths returns at once while dayButtons is
			// null.
			BuildMonthView();
			RefreshToday();
			UpdateMonths();
		}

		/// <summary>
		/// One row of week-day names, then six rows of seven day buttons.
		/// </summary>
		private void BuildMonthView()
		{
			// Cleared first, so a template without MonthView leaves the calendar in its
			// untemplated state instead of keeping buttons from an older template.
			dayButtons = null;
			if (monthView == null) return;

			monthView.Children.Clear();
			monthView.RowDefinitions.Clear();
			monthView.ColumnDefinitions.Clear();
			// The loop runs to RowCount inclusive, giving seven rows: row 0 holds the day names
			// and rows 1 to 6 hold the buttons.
			for (int i = 0; i <= RowCount; i++)
			{
				monthView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}
			for (int i = 0; i < ColumnCount; i++)
			{
				monthView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			}

			DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
			// DayOfWeek numbers Sunday as 0. With Monday (1) first, column 0 shows
			// ShortestDayNames[1] and column 6 shows [(1+6)%7] = [0], Sunday.
			int firstDay = (int)format.FirstDayOfWeek;
			for (int i = 0; i < ColumnCount; i++)
			{
				TextBlock dayName = new TextBlock
				{
					Text = format.ShortestDayNames[(firstDay + i) % ColumnCount],
					HorizontalAlignment = HorizontalAlignment.Center
				};
				Grid.SetColumn(dayName, i);
				monthView.Children.Add(dayName);
			}

			dayButtons = new CalendarDayButton[RowCount * ColumnCount];
			for (int i = 0; i < dayButtons.Length; i++)
			{
				CalendarDayButton button = new CalendarDayButton();
				button.Owner = this;
				button.Index = i;
				button.CalendarDayButtonMouseUp += DayButton_MouseUp;
				// The +1 skips the row of names: button 8 goes to row 2, column 1.
				Grid.SetRow(button, i / ColumnCount + 1);
				Grid.SetColumn(button, i % ColumnCount);
				monthView.Children.Add(button);
				dayButtons[i] = button;
			}
		}

		#region 属性

		/// <summary>
		/// 选中的日期（只取日期部分），null 表示未选中。
		/// </summary>
		public DateTime? SelectedDate
		{
			get { return selectedDate; }
			set
			{
				// The time of day is dropped so the value compares equal to the midnight dates in
				// the buttons' Tags. Setting the same date again, or null when nothing is
				// selected, returns without raising the event.
				DateTime? date = value.HasValue ? value.Value.Date : (DateTime?)null;
				if (date == selectedDate) return;
				selectedDate = date;
				// Buttons are updated before the handlers run, so handlers see the new selection
				// already drawn.
				RefreshSelection();
				EventHandler handler = SelectedDatesChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 显示的月份由该日期决定。
		/// </summary>
		public DateTime DisplayDate
		{
			get { return displayDate; }
			set
			{
				// There is no equality check: every assignment redraws all 42 buttons and raises
				// DayRendering for each of them.
				displayDate = value.Date;
				UpdateMonths();
			}
		}

		/// <summary>
		/// 选中的一天获得焦点时是否仍显示它的背景色（隐藏选中背景）。
		/// </summary>
		public bool IsShowDayBgColorInFocus { get; set; }

		/// <summary>
		/// 是否在底部显示今天的日期；单击它选中今天。
		/// </summary>
		public bool ShowToday
		{
			get { return showToday; }
			set
			{
				showToday = value;
				RefreshToday();
			}
		}

		#endregion

		#region 显示

		private void RefreshToday()
		{
			if (todayText == null) return;
			// The date format is fixed rather than taken from the culture, and Today is read only
			// when this method runs.
			todayText.Text = "今天：" + DateTime.Today.ToString("yyyy-MM-dd");
			todayText.Visibility = showToday ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Redraws the shown month: day numbers, the days of the neighbouring months as inactive,
		/// today, the selection, and the background colours that DayRendering handlers give.
		/// Does nothing before the template is applied.
		/// </summary>
		public void UpdateMonths()
		{
			if (dayButtons == null) return;

			DateTime first = new DateTime(displayDate.Year, displayDate.Month, 1);
			if (headerText != null)
			{
				headerText.Text = first.ToString("yyyy年M月");
			}

			int firstDay = (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
			// Counts the cells before day 1. If the 1st is a Wednesday (3) and Monday (1) comes
			// first, (3-1+7)%7 = 2, so the grid starts on the Monday before it. If the 1st is a
			// Sunday, (0-1+7)%7 = 6. Adding ColumnCount keeps the result non-negative.
			int offset = ((int)first.DayOfWeek - firstDay + ColumnCount) % ColumnCount;
			DateTime start = first.AddDays(-offset);
			DateTime today = DateTime.Today;
			EventHandler<CalendarDayRenderingEventArgs> rendering = DayRendering;

			for (int i = 0; i < dayButtons.Length; i++)
			{
				DateTime date = start.AddDays(i);
				CalendarDayButton button = dayButtons[i];
				// RefreshSelection, FindDayButton and DayButton_MouseUp all read this Tag back as
				// a DateTime.
				button.Tag = date;
				button.Content = date.Day.ToString(CultureInfo.CurrentCulture);
				button.IsInactive = date.Month != first.Month;
				button.IsToday = date == today;
				// Both comparisons are false for every button when nothing is selected.
				button.IsSelected = date == selectedDate;
				button.IsCurrent = date == selectedDate;

				// Each button gets its own event args. When no handler exists, or a handler leaves
				// the colour null or empty, any earlier colour is cleared.
				string bgColor = null;
				if (rendering != null)
				{
					CalendarDayRenderingEventArgs e = new CalendarDayRenderingEventArgs(date);
					rendering(this, e);
					bgColor = e.BgColor;
				}
				SetDayButtonBgColor(button, bgColor);
			}
		}

		private void RefreshSelection()
		{
			if (dayButtons == null) return;
			foreach (CalendarDayButton button in dayButtons)
			{
				// Tag is filled in by UpdateMonths, which OnApplyTemplate runs right after the
				// buttons are built.
				bool isSelected = (DateTime)button.Tag == selectedDate;
				button.IsSelected = isSelected;
				button.IsCurrent = isSelected;
			}
		}

		/// <summary>
		/// 查找显示某天的按钮；该天不在显示的六周内时返回 null。
		/// </summary>
		public CalendarDayButton FindDayButton(DateTime date)
		{
			if (dayButtons == null) return null;
			foreach (CalendarDayButton button in dayButtons)
			{
				// Only the date part of the argument is compared, so a value carrying a time of
				// day still finds its day.
				if ((DateTime)button.Tag == date.Date)
				{
					return button;
				}
			}
			return null;
		}

		/// <summary>
		/// 设置某天按钮的背景色；null 或空串恢复模板的背景。
		/// </summary>
		public static void SetDayButtonBgColor(CalendarDayButton button, string color)
		{
			if (string.IsNullOrEmpty(color))
			{
				// ClearValue brings back the value from the style or template instead of putting a
				// brush in its place.
				button.ClearValue(CalendarDayButton.NormalBackgroundProperty);
			}
			else
			{
				button.NormalBackground = ColorUtils.CreateSolidColorBrush(color);
			}
		}

		#endregion

		#region 鼠标与键盘

		private void PreviousButton_Click(object sender, RoutedEventArgs e)
		{
			// AddMonths clamps to the month's last day, so 31 March goes to 28 or 29 February;
			// only the month affects the drawing.
			DisplayDate = displayDate.AddMonths(-1);
		}

		private void NextButton_Click(object sender, RoutedEventArgs e)
		{
			DisplayDate = displayDate.AddMonths(1);
		}

		private void TodayText_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Clicking the today text acts like a click on a day: it selects the date, then
			// forwards the same mouse arguments.
			SelectDate(DateTime.Today);
			RaiseDayButtonMouseUp(e);
		}

		/// <summary>
		/// A day of the previous or next month also turns the calendar to that month.
		/// </summary>
		private void DayButton_MouseUp(object sender, MouseButtonEventArgs e)
		{
			SelectDate((DateTime)((CalendarDayButton)sender).Tag);
			RaiseDayButtonMouseUp(e);
		}

		private void RaiseDayButtonMouseUp(MouseButtonEventArgs e)
		{
			MouseButtonEventHandler handler = DayButtonMouseUp;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void SelectDate(DateTime date)
		{
			// The selection is set first, so SelectedDatesChanged handlers run while the old month
			// is still shown. The month switch afterwards redraws with the new selection.
			SelectedDate = date;
			if (date.Year != displayDate.Year || date.Month != displayDate.Month)
			{
				DisplayDate = date;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Only keys that the base class left unhandled move the selection.
			if (!e.Handled)
			{
				e.Handled = ProcessCalendarKey(e);
			}
		}

		/// <summary>
		/// 处理移动选中日期的按键：左右一天，上下一周，PageUp/PageDown 一个月，Home/End 本月首尾。
		/// 没有选中日期时从显示的月份的第一天起算。处理了返回 true。
		/// </summary>
		public bool ProcessCalendarKey(KeyEventArgs e)
		{
			// The steps start from the selected date, so Up from 3 March selects 24 February and
			// turns the calendar to February. End from 10 February 2024 gives 29 February 2024,
			// and PageDown from 31 January lands on the last day of February.
			DateTime date = selectedDate ?? new DateTime(displayDate.Year, displayDate.Month, 1);
			switch (e.Key)
			{
				case Key.Left:
					date = date.AddDays(-1);
					break;
				case Key.Right:
					date = date.AddDays(1);
					break;
				case Key.Up:
					date = date.AddDays(-ColumnCount);
					break;
				case Key.Down:
					date = date.AddDays(ColumnCount);
					break;
				case Key.PageUp:
					date = date.AddMonths(-1);
					break;
				case Key.PageDown:
					date = date.AddMonths(1);
					break;
				case Key.Home:
					date = new DateTime(date.Year, date.Month, 1);
					break;
				case Key.End:
					date = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
					break;
				default:
					// Any other key leaves the selection and the month unchanged, and returns
					// false so the key stays unhandled.
					return false;
			}
			SelectDate(date);
			return true;
		}

		#endregion
	}
}
