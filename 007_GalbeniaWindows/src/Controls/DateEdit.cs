/*
 * Edits a date as text with a drop-down calendar. The typed text is parsed on demand into the
 * cached `_value`; text edits clear that cache and reads rebuild it. The calendar is created when
 * the popup first opens and sends its selection back through `Value`. An optional time editor,
 * found on the Form by the name in `TimeEdit`, supplies the time part when the value is read and
 * can be refreshed when the value is written. `GetRealValue` clamps values to
 * `MinValue`/`MaxValue`, and `_defaultValue` fills in when the text doesn't parse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Galbenia.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 时间编辑器
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(Primitives.InnerButtonEdit))]
	public class DateEdit : Primitives.DropDownEditBase
	{
		private DropDownCalendar _calendar;
		/// <summary>
		/// Cached parsed date. Null means the text is empty or has not been parsed since the last
		/// edit; `DoGetDateValue` refills it from `Text`.
		/// </summary>
		private DateTime? _value;
		private DateTime? _defaultValue;
		/// <summary>
		/// Name of a `TimeEdit` control on the Form; an empty name means the control handles the
		/// date only.
		/// </summary>
		private string _timeEdit;
		private DateTime? _minValue;
		private DateTime? _maxValue;
		private ValueType _valueType;

		/// <summary>
		/// 取得或设置一个值，该值表示如何确定控件的值类型。
		/// </summary>
		public ValueType ValueType 
		{
			get { return _valueType; }
			set { _valueType = value; }
		}

		/// <summary>
		/// 初始化 <see cref="DateEdit"/> 类的新实例。
		/// </summary>
		public DateEdit()
		{
			DefaultStyleKey = typeof(DateEdit);
			_valueType = Windows.Controls.ValueType.Default;
		}

		/// <summary>
		/// 创建展开控件。
		/// </summary>
		protected override FrameworkElement CreatePopupChild()
		{
			_calendar = new DropDownCalendar();
			// Unsubscribed in `Dispose`; `_calendar` stays null until the popup is first created,
			// which is why `Dispose` checks it.
			_calendar.Selected += Calendar_Selected;

			return _calendar;
		}

		/// <summary>
		/// 准备初始化。
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			DisableInputMethod();
			InitTimeEditText();

			// Writes a value assigned before initialization into the text, with `refreshTime` true
			// so the linked time editor is updated as well.
			RefreshText(_value, true);
		}

		private void InitTimeEditText()
		{
			if (string.IsNullOrEmpty(TimeEdit))
				return;

			// Resets the linked time editor to its own default before the date value is written.
			TimeEdit edit = Form.GetControl<TimeEdit>(TimeEdit);
			edit.Text = edit.DefaultValue;
		}

		/// <summary>
		/// 做清理工作。
		/// </summary>
		protected override void Dispose()
		{
			if (_calendar != null)
			{
				_calendar.Selected -= Calendar_Selected;
			}

			base.Dispose();
		}

		private void Calendar_Selected(object sender, EventArgs e)
		{
			DoSelect();
		}

		/// <summary>
		/// 窗体展开前调用。
		/// </summary>
		protected override void InitPopup()
		{
			base.InitPopup();

			// The calendar opens on the typed date (with time, without the default value), or on
			// today when the text doesn't parse.
			DateTime date = EditValue ?? DateUtils.Today;
			_calendar.SelectedDate = date;
			_calendar.DisplayDate = date;
		}

		/// <summary>
		/// 取得控件编辑框里的值。
		/// </summary>
		private DateTime? EditValue
		{
			get
			{
				return DoGetValue(false);
			}
		}

		private void DoSelect()
		{
			// The lambda runs later on the dispatcher, so `Focus()` below executes before the
			// popup closes and the value is assigned.
			Dispatcher.BeginInvoke(() =>
			{
				CloseUp();
				// The calendar choice is clamped, e.g. picking 2020-01-05 with `MinValue`
				// 2020-02-01 stores 2020-02-01.
				Value = GetRealValue(_calendar.SelectedDate);
				SelectAll();
			});

			Focus();
		}

		/// <summary>
		/// 按键是响应，如果处理了按键，设置 e.Handled 为真。
		/// </summary>
		protected override void DoKeyDown(KeyEventArgs e)
		{
			bool handled = false;
			bool isDroppedDown = IsDroppedDown;

			switch (e.Key)
			{
				case Key.PageUp:
				case Key.PageDown:
				case Key.End:
				case Key.Home:
				case Key.Left:
				case Key.Right:
					if (isDroppedDown)
					{
						handled = ProcessCalendarKey(e);
					}
					break;

				case Key.Back:
				case Key.Delete:
					// Swallowed while open, so the text can't be edited beneath the calendar.
					if (isDroppedDown)
					{
						handled = true;
					}
					break;

				case Key.Up:
					if (isDroppedDown)
					{
						handled = ProcessCalendarKey(e);
					}
					else
					{
						// When `IsInPlace` is set, Up/Down are not handled here and pass to
						// `base.DoKeyDown`.
						if (!IsInPlace)
						{
							IncYearMonthDay(1);
							handled = true;
						}
					}

					break;

				case Key.Down:
					if (isDroppedDown)
					{
						handled = ProcessCalendarKey(e);
					}
					else
					{
						if (!IsInPlace)
						{
							IncYearMonthDay(-1);
							handled = true;
						}
					}
					break;

				case Key.Enter:
					if (isDroppedDown)
					{
						DoSelect();
						handled = true;
					}
					break;

				case Key.Space:
					if (isDroppedDown)
					{
						DoSelect();
					}
					else
					{
						DropDown();
					}

					// Space is always consumed: it opens the popup or confirms the selection, and
					// never inserts a character.
					handled = true;
					break;

				case Key.Escape:
					if (isDroppedDown)
					{
						CloseUp();
						handled = true;
					}
					break;
			}

			e.Handled = handled;

			if (!handled)
				base.DoKeyDown(e);
		}

		/// <summary>
		/// 输入字符时响应，只接受数字和日期分隔符。
		/// </summary>
		protected override void DoKeyPress(KeyPressEventArgs e)
		{
			bool good;
			char ch = e.Char;
			CaretInfo info = GetCaretInfo();

			if (ch >= '0' && ch <= '9')
			{
				// Digits are accepted only while the caret is before index 10; any character other
				// than a digit or '-' is rejected.
				good = info.CaretPos < 10;
			}
			else if (ch == '-')
			{
				// A '-' is accepted only while the text holds fewer than two dashes.
				good = !info.IsFull;
			}
			else
			{
				good = false;
			}

			e.Handled = !good;

			if (good)
			{
				// Even accepted characters are swallowed while the popup is open.
				if (IsDroppedDown)
				{
					e.Handled = true;
				}
				else
				{
					base.DoKeyPress(e);
				}
			}
		}

		private void IncYearMonthDay(int offset)
		{
			if (IsReadOnly)
			{
				return;
			}

			CaretInfo info = GetCaretInfo();
			// Clearing the cache makes `EditValue` reparse the current text instead of returning a
			// stale date.
			_value = null;

			DateTime? date = EditValue;

			if (date != null)
			{
				DateTime result = date.Value;

				if (info.IsInYear)
				{
					result = result.AddYears(offset);
				}
				else if (info.IsInMonth)
				{
					result = result.AddMonths(offset);
				}
				else if (info.IsInDay)
				{
					result = result.AddDays(offset);
				}

				Value = GetRealValue(result);

				// Keeps the caret at the same distance from the end: if the text grows from 8 to 9
				// characters, caret 7 moves to 8.
				int newPos = (info.CaretPos + Text.Length - info.TextLength);
				SelectionStart = newPos;
				// Calls the base method, skipping this class's clamping step; the value was
				// already clamped above.
				base.DoChange();
			}
		}

		/// <summary>
		/// Finds which date part the caret is in from the dash positions. For "2024-05-17" the
		/// dashes are at 4 and 7, so caret 2 is the year, 5 the month, 9 the day. A caret exactly
		/// at a dash index selects no part. With one dash at index 4 the text reads year-month,
		/// otherwise month-day; with no dash the whole text is the year.
		/// </summary>
		private CaretInfo GetCaretInfo()
		{
			CaretInfo info = new CaretInfo();
			string text = Text;
			info.TextLength = text.Length;
			int caretPos = info.CaretPos = SelectionStart;

			int p1 = text.IndexOf('-');
			int p2 = -1;

			if (p1 >= 0)
				p2 = text.IndexOf('-', p1 + 1);

			info.IsFull = p1 >= 0 && p2 >= 0;

			if (p1 >= 0 && p2 >= 0)
			{
				if (caretPos < p1)
					info.IsInYear = true;
				else if (caretPos > p1 && caretPos < p2)
					info.IsInMonth = true;
				else if (caretPos > p2)
					info.IsInDay = true;
			}
			else if (p1 >= 0)
			{
				if (p1 == 4) // 3000-
				{
					if (caretPos < p1)
						info.IsInYear = true;
					else if (caretPos > p1)
						info.IsInMonth = true;
				}
				else
				{
					if (caretPos < p1)
						info.IsInMonth = true;
					else if (caretPos > p1)
						info.IsInDay = true;
				}
			}
			else if (p1 < 0)
			{
				info.IsInYear = true;
			}

			return info;
		}

		private class CaretInfo
		{
			public int TextLength;
			public int CaretPos;

			public bool IsInYear;
			public bool IsInMonth;
			public bool IsInDay;

			public bool IsFull;
		}

		private bool ProcessCalendarKey(KeyEventArgs e)
		{
			return _calendar.ProcessCalendarKey(e);
		}

		/// <summary>
		/// 文本发生改变。
		/// </summary>
		protected override void DoChange()
		{
			// Clamps only when `_value` is null, which `DoTextChanged` ensures after an edit.
			// Assigning `Value` refills the cache, so this runs once per edit.
			HandleMinValueMaxValue();
			base.DoChange();
		}

		/// <summary>
		/// 执行提交。
		/// </summary>
		protected override void DoCommitEdit()
		{
			base.DoCommitEdit();

			// On commit, clamping happens only when at least one bound is set.
			if (MinValue != null || MaxValue != null)
			{
				HandleMinValueMaxValue();
			}
		}

		private void HandleMinValueMaxValue() 
		{
			if (_value == null)
			{
				Value = GetRealValue(EditValue);
			}
		}

		/// <summary>
		/// 控件失去焦点。
		/// </summary>
		protected override void DoLostFocus(RoutedEventArgs e)
		{
			if (Form != null && Required)
			{
				Form.ClearErrors(this);
			}

			// No default is applied while the popup is open, so moving focus into the calendar
			// leaves the text alone.
			if (IsDroppedDown)
			{
				return;
			}

			// 处理默认值
			if (_defaultValue != null)
			{
				// 刷新一下，将默认值写入
				if (TextToDate(Text) == null)
				{
					// With a default set and unparseable text, `DoGetValue(true)` writes the
					// default into the text.
					DoGetValue(true);
				}
			}

			base.DoLostFocus(e);
		}

		/// <summary>
		/// Null passes through unchanged. `MinValue` is tested first, so if `MinValue` &gt;
		/// `MaxValue`, a value below the minimum returns the minimum.
		/// </summary>
		private DateTime? GetRealValue(DateTime? value)
		{
			if (value == null)
				return value;

			if (MinValue != null)
			{
				if (value < MinValue)
				{
					return MinValue;
				}
			}

			if (MaxValue != null)
			{
				if (value > MaxValue)
				{
					return MaxValue;
				}
			}

			return value;
		}

		/// <summary>
		/// 取得编辑的日期。
		/// </summary>
		public DateTime? Date
		{
			get
			{
				// Before initialization, returns the raw cached value, without the linked time or
				// the default.
				return IsInitialized ? DoGetValue(true) : _value;
			}
		}

		/// <summary>
		/// 取得或设置时间窗体编辑名。
		/// </summary>
		public string TimeEdit
		{
			get { return _timeEdit; }
			set { _timeEdit = value; }
		}

		/// <summary>
		/// 取得或设置一个值，该值表示控件的值。
		/// </summary>
		public override object Value
		{
			get
			{
				DateTime? value = Date;

				// `ValueType.String` yields the formatted text; otherwise a boxed `DateTime?`,
				// which is null when there is no date.
				return ValueType == ValueType.String
					? DateUtils.DateToStr(value)
					: (object)value;
			}
			set
			{
				DateTime? date = null;

				if (value != null)
				{
					if (value.GetType() == typeof(string))
					{
						string s = (string)value;

						// A string with ':' after its first character goes to `DateTime.Parse` and
						// keeps its time; other strings go to `DateUtils.StrToDate`, and
						// non-strings to `Convert.ToDateTime`.
						date = (s.IndexOf(':') > 0)
							? DateTime.Parse(s)
							: DateUtils.StrToDate(s);
					}
					else
					{
						date = Convert.ToDateTime(value);
					}
				}

				// The setter itself does no clamping; callers pass values through `GetRealValue`
				// first.
				_value = date;

				if (IsInitialized)
				{
					// The linked time editor is refreshed from this value only during data
					// binding.
					RefreshText(date, IsDataBinding);
				}
			}
		}

		/// <summary>
		/// 取得控件的显示字符串。
		/// </summary>
		protected override string GetText()
		{
			if (!IsInitialized)
			{
				// Before initialization, the text is formatted from `_value` rather than read from
				// the base.
				return DateUtils.DateToStr(_value);
			}

			return base.GetText();
		}

		/// <summary>
		/// 设置控件的显示字符串。
		/// </summary>
		protected override void SetText(string value)
		{
			// Text assignment goes through `Value`, so parsing and refreshing happen in one place.
			Value = value;
		}

		private void RefreshText(DateTime? value, bool refreshTime)
		{
			RefreshText(DateUtils.DateToStr(value));

			// 刷新时间
			if (refreshTime)
			{
				if (string.IsNullOrEmpty(TimeEdit))
					return;

				string s = DateUtils.TimeToStr(value);
				TimeEdit time = Form.GetControl<TimeEdit>(TimeEdit);

				// Outside data binding, the time text is written only when `HasValue(s)` accepts
				// it.
				if (IsDataBinding || time.HasValue(s))
				{
					time.Text = s;
				}
			}
		}

		/// <summary>
		/// 根据 Text 属性获取 Value 属性
		/// </summary>
		protected override void DoTextChanged()
		{
			base.DoTextChanged();
			// Runs after the base handling, dropping the cache so the next read reparses `Text`.
			_value = null;
		}

		/// <summary>
		/// The date part is formatted, joined with the time editor's text and reparsed, so the
		/// result's time always comes from the linked editor.
		/// </summary>
		private DateTime? DoGetValue(bool useDefaultValue)
		{
			DateTime? value = DoGetDateValue(useDefaultValue);

			if (string.IsNullOrEmpty(TimeEdit))
				return value;

			if (value != null)
			{
				string time = Form.GetControl<TimeEdit>(TimeEdit).Text;
				string s = string.Format("{0} {1}", DateUtils.DateToStr(value), time);
				value = DateTime.Parse(s);
			}

			return value;
		}

		private DateTime? DoGetDateValue(bool useDefaultValue)
		{
			string text = this.Text;

			// Empty text clears the cache. Otherwise an unparsed text is parsed through the
			// `Value` setter, which also rewrites the text once initialized.
			if (string.IsNullOrEmpty(text))
			{
				_value = null;
			}
			else if (_value == null)
			{
				Value = TextToDate(text);
			}

			if (_value != null)
			{
				return _value.Value;
			}

			// The default is returned only when the text is empty or doesn't parse; it is written
			// into the text only after initialization.
			if (useDefaultValue)
			{
				if (IsInitialized)
				{
					RefreshText(_defaultValue, true);
				}
				return _defaultValue;
			}

			return null;
		}

		private static DateTime? TextToDate(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;

			DateTime? date = DateUtils.StrToDate(text);

			// A parsed year below 1900 counts as no date.
			if (date.HasValue && date.Value.Year < 1900)
				date = null;

			return date;
		}

		/// <summary>
		/// 取得或设置默认值。
		/// 支持的格式有：
		/// 1900-01-01 0:00:00
		/// MinValue
		/// MaxValue
		/// Today
		/// </summary>
		public object DefaultValue
		{
			// Returns the stored `DateTime?`, not the string that was assigned.
			get { return _defaultValue; }
			set
			{
				DateTime? date = null;

				if (value != null)
				{
					Type t = value.GetType();

					if (t == typeof(string))
					{
						string s = (string)value;

						// "MinValue" maps to 1900-01-01, the lowest year `TextToDate` accepts.
						// "Today" is fixed when assigned; other types throw and null clears the
						// default.
						if (s == "MinValue")
						{
							date = new DateTime(1900, 1, 1);
						}
						else if (s == "MaxValue")
						{
							date = DateTime.MaxValue;
						}
						else if (s == "Today")
						{
							date = DateUtils.Today;
						}
						else
						{
							date = DateUtils.StrToDate(s);
						}
					}
					else if (t == typeof(DateTime))
					{
						date = Convert.ToDateTime(value);
					}
					else
					{
						throw new ArgumentException("不支持的类型 " + t.Name, "value");
					}
				}

				_defaultValue = date;
			}
		}

		/// <summary>
		/// 取得或设置日期的最小值。
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(Common.NullableDateTimeConverter))]
		public DateTime? MinValue
		{
			// Bounds take effect through `GetRealValue`; null means that side is unbounded.
			get { return _minValue; }
			set { _minValue = value; }
		}

		/// <summary>
		/// 取得或设置日期的最大值。
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(Common.NullableDateTimeConverter))]
		public DateTime? MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; }
		}
	}
}
