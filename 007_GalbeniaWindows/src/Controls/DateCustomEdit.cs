/*
 * Drop-down date editor that keeps a cached string value next to its editable text and a popup
 * DropDownCalendar. Typed or assigned input goes through ForMatDateString, which normalizes
 * yyyy-MM-dd or yyyy-MM forms and clamps the month and day, and the result is stored in the value
 * field. DoTextChanged clears that cache, so DoGetDateValue rebuilds it from Text on the next
 * read. Keystrokes are limited to digits and hyphens, and navigation keys go to the calendar while
 * it is open. Picking a date closes the popup and assigns it clamped to MinValue and MaxValue, and
 * a TimeEdit control named on the same Form may receive the text on refresh.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Threading;
using Galbenia;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 下拉日历编辑框。
    /// </summary>
    [TemplatePart(Name = "InnerControl", Type = typeof(InnerButtonEdit))]
    public class DateCustomEdit : DropDownEditBase {

        #region Initialize

        /// <summary>
        /// Assigned only in CreatePopupChild, so it stays null until the popup child is built;
        /// Dispose checks for this.
        /// </summary>
        private DropDownCalendar calendar;
        /// <summary>
        /// Cached normalized value string. Null means "rebuild from Text", and DoTextChanged,
        /// IncYearMonthDay and DoGetDateValue depend on that. An empty string counts as non-null.
        /// </summary>
        private object value;

        /// <summary>
        /// 初始化类型 <see cref="DateCustomEdit"/> 的新实例。
        /// </summary>
        public DateCustomEdit() {
            DefaultStyleKey = typeof(DateCustomEdit);
        }

        /// <summary>
        /// 创建 Popup 的内容。
        /// </summary>
        protected override FrameworkElement CreatePopupChild() {
            // The Selected handler is attached here and removed in Dispose.
            calendar = new DropDownCalendar();
            calendar.Selected += Calendar_Selected;
            return calendar;
        }

        /// <summary>
        /// 初始化完成。
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            //为了能使用数字键小键盘，这里关闭输入法。
            DisableInputMethod();
            // The linked time editor is reset to its default first; the RefreshText call below may
            // then overwrite it with the date text.
            InitTimeEditText();
            // Pushes a value assigned before initialization into the text, because the Value
            // setter refreshes only once IsInitialized is true.
            RefreshText(value,true);
        }

        private void InitTimeEditText() {
            // TimeEdit holds the name of a control looked up on Form; with no name there is
            // nothing to reset.
            if (string.IsNullOrEmpty(TimeEdit))
                return;
            var timeEdit = Form.GetControl<TimeEdit>(TimeEdit);
            timeEdit.Text = timeEdit.DefaultValue;
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        protected override void Dispose() {
            if (calendar != null) {
                calendar.Selected -= Calendar_Selected;
            }
            base.Dispose();
        }

        #endregion

        #region Event

        /// <summary>
        /// 选择日历事件。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="e">事件参数。</param>
        private void Calendar_Selected(object sender, EventArgs e) {
            DoSelect();
        }

        /// <summary>
        /// 初始化下拉窗口。
        /// </summary>
        protected override void InitPopup() {
            base.InitPopup();
            // EditValue reads the text without applying the default. ReturnCustDate also accepts
            // partial year-month input, and anything it cannot turn into a date opens the calendar
            // on today.
            DateTime? custDate = ReturnCustDate(EditValue);
            DateTime seletedValue = custDate.HasValue ? custDate.GetValueOrDefault() : DateUtils.Today;
            calendar.SelectedDate = seletedValue;
            calendar.DisplayDate = seletedValue;
        }

        /// <summary>
        /// 编辑值。
        /// </summary>
        private object EditValue { get { return DoGetValue(false); } }

        /// <summary>
        /// 执行选择。
        /// </summary>
        private void DoSelect() {
            // The close, the assignment and the text selection are queued on the dispatcher and
            // run after the current calendar or key handling returns, while focus moves to the
            // editor right away.
            Dispatcher.BeginInvoke(new Action(() => {
                CloseUp();
                // The chosen date is clamped to MinValue and MaxValue before it goes through the
                // normalizing Value setter.
                Value = GetRealValue(calendar.SelectedDate);
                SelectAll();
            }));
            Focus();
        }

        #endregion

        # region KeyEvent

        /// <summary>
        /// 处理键按下。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected override void DoKeyDown(KeyEventArgs e) {
            // Keys are consumed only in the cases below; anything left unhandled falls through to
            // the base editor.
            bool handled = false;
            bool isDroppedDown = IsDroppedDown;
            switch (e.Key) {
                // Horizontal and paging keys move within the calendar only while it is open;
                // otherwise they reach the base text editor.
                case Key.Left:
                case Key.Right:
                case Key.PageUp:
                case Key.PageDown:
                case Key.Home:
                case Key.End:
                    if (isDroppedDown) {
                        handled = ProcessCalendarKey(e);
                    }
                    break;
                // Back and Delete are swallowed while the popup is open, so they cannot change the
                // text behind it.
                case Key.Back:
                case Key.Delete:
                    if (isDroppedDown) {
                        handled = true;
                    }
                    break;
                // When the popup is closed, Up and Down are swallowed unless the editor is in
                // place, in which case they fall through to the base handler.
                case Key.Up:
                    if (isDroppedDown) {
                        handled = ProcessCalendarKey(e);
                    } else {
                        if (!IsInPlace) {
                            handled = true;
                        }
                    }
                    break;
                case Key.Down:
                    if (isDroppedDown) {
                        handled = ProcessCalendarKey(e);
                    } else {
                        if (!IsInPlace) {
                            handled = true;
                        }
                    }
                    break;
                case Key.Enter:
                    if (isDroppedDown) {
                        DoSelect();
                        handled = true;
                    }
                    break;
                // Space always counts as handled: it picks the highlighted date when the popup is
                // open and opens the popup when it is closed.
                case Key.Space:
                    if (isDroppedDown) {
                        DoSelect();
                    } else {
                        DropDown();
                    }
                    handled = true;
                    break;
                case Key.Escape:
                    if (isDroppedDown) {
                        CloseUp();
                        handled = true;
                    }
                    break;
            }
            e.Handled = handled;
            if (!handled) {
                base.DoKeyDown(e);
            }
        }

        /// <summary>
        /// 处理 KeyPress 事件。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected override void DoKeyPress(KeyPressEventArgs e) {
            // Only digits typed with the caret before index 10, and a hyphen typed while the text
            // has fewer than two hyphens, are let through. With the caret at index 10, just past a
            // full ten-character yyyy-MM-dd, digits are refused.
            bool handled;
            char c = e.Char;
            CaretInfo caretInfo = GetCaretInfo();
            if (c >= '0' && c <= '9') {
                handled = caretInfo.CaretPos < 10;
            } else if (c == '-') {
                handled = !caretInfo.IsFull;
            } else {
                handled = false;
            }
            // The flag is inverted here: e.Handled set to true means the character is rejected.
            e.Handled = !handled;
            if (handled) {
                // Even an allowed character is dropped while the popup is open.
                if (IsDroppedDown) {
                    //下拉框打开后，不处理。
                    e.Handled = true;
                } else {
                    base.DoKeyPress(e);
                }
            }
        }

        #endregion KeyEvent

        #region 处理日期加减

        /// <summary>
        /// 增加年月或天数。
        /// </summary>
        /// <param name="offset">增加偏移量。</param>
        private void IncYearMonthDay(int offset) {
            if (IsReadOnly) return;

            CaretInfo caretInfo = GetCaretInfo();

            // Clearing the cache makes EditValue re-read Text, so the offset applies to what is
            // shown now.
            value = null;   // 确保重新计算
            var dt = TextToDate(EditValue.ToString());
            if (dt.HasValue) {
                DateTime d = dt.Value;
                if (caretInfo.IsInYear) {
                    d = d.AddDays(offset);
                }else if (caretInfo.IsInMonth) {
                    d = d.AddMonths(offset);
                }else if (caretInfo.IsInDay) {
                    d = d.AddDays(offset);
                }
                Value = d;
                // The caret moves by the change in text length; if the length grows from 9 to 10
                // with the caret at 6, the caret is placed at 7.
                int pos = caretInfo.CaretPos + Text.Length - caretInfo.TextLength;  // 根据文本长度变化调整光标位置。
                SelectionStart = pos;
                base.DoChange();
            }
        }

        #endregion

        #region 加强日期加减

        /// <summary>
        /// 获取光标位置信息。
        /// </summary>
        private CaretInfo GetCaretInfo() {
            // Segments are found by the first two hyphens, p1 and p2. With both present, the caret
            // is in the year before p1, in the month strictly between them and in the day after
            // p2. A caret sitting exactly on a hyphen sets no flag.
            CaretInfo caretInfo = new CaretInfo();
            string text = Text;
            caretInfo.TextLength = text.Length;
            int caretPos = caretInfo.CaretPos = SelectionStart;
            int p1 = text.IndexOf('-');
            int p2 = -1;
            if (p1 >= 0) {
                p2 = text.IndexOf('-', p1 + 1);
            }
            // IsFull means two hyphens are present, and DoKeyPress uses it to refuse a third.
            caretInfo.IsFull = p1 >= 0 && p2 >= 0;
            if (p1 >= 0 && p2 >= 0) {
                if (caretPos < p1) {
                    caretInfo.IsInYear = true;
                } else if (caretPos > p1 && caretPos < p2) {
                    caretInfo.IsInMonth = true;
                }else if (caretPos > p2) {
                    caretInfo.IsInDay = true;
                }
            } else if(p1 >= 0){
                
                // With one hyphen at index 4, the text is read as year-month; a hyphen anywhere
                // else is read as month-day.
                if (p1 == 4) {
                    if (caretPos < p1) {
                        caretInfo.IsInYear = true;
                    } else if (caretPos > p1) {
                        caretInfo.IsInMonth = true;
                    }
                }else {
                    if (caretPos < p1) {
                        caretInfo.IsInMonth = true;
                    } else if (caretPos > p1) {
                        caretInfo.IsInDay = true;
                    }
                }
            } else if (p1 < 0) {
                // With no hyphen at all, the caret is in the year whatever its position, including
                // when the text is empty.
                caretInfo.IsInYear = true;
            }
            return caretInfo;
        }

        #endregion

        #region 处理日历键盘

        /// <summary>
        /// 处理日历键盘。
        /// </summary>
        /// <param name="e">事件参数。</param>
        private bool ProcessCalendarKey(KeyEventArgs e) {
            // Delegates to the calendar; the returned flag decides whether DoKeyDown marks the key
            // handled.
            return calendar.ProcessCalendarKey(e);
        }

        #endregion

        #region 处理Value

        /// <summary>
        /// 数据改变。
        /// </summary>
        protected override void DoChange() {
            // Min and max clamping is applied on every change, before the base change handling
            // runs.
            HandleMinValueMaxValue();
            base.DoChange();
        }

        /// <summary>
        /// 提交编辑。
        /// </summary>
        protected override void DoCommitEdit() {
            base.DoCommitEdit();
            // On commit, clamping is skipped when neither bound is set, since GetRealValue would
            // then return the date unchanged.
            if (MinValue.HasValue || MaxValue.HasValue) {
                HandleMinValueMaxValue();
            }
        }

        /// <summary>
        /// 处理 MinValue 和 MaxValue。
        /// </summary>
        private void HandleMinValueMaxValue() {
            // Rebuilds the cache from the current text if it was cleared.
            if (value == null) {
                Value = EditValue;
            }
            var dt = TextToDate(ObjToString(EditValue));
            var clamped = GetRealValue(dt);
            // A parsed date is written back, formatted by DateToStr, only when the bounds actually
            // move it; a date typed earlier than MinValue becomes MinValue.
            if (dt.HasValue && clamped != dt) {
                Value = DateUtils.DateToStr(clamped);
            }
        }

        /// <summary>
        /// 处理失去焦点。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected override void DoLostFocus(RoutedEventArgs e) {
            // Errors on a required field are cleared before the early return, so they are cleared
            // even while the popup stays open.
            if (Form != null && this.Required)
                Form.ClearErrors(this);
            if (IsDroppedDown)
                return;

            // Leaving an empty editor that has a default makes DoGetValue(true) write the default
            // into the text and the linked time editor.
            if (defaultValue != null && string.IsNullOrEmpty(Text)) {
                DoGetValue(true);
            }
            base.DoLostFocus(e);
            
        }
        /// <summary>
        /// Null passes through. A date below MinValue or above MaxValue is replaced by that bound,
        /// and MinValue is checked first.
        /// </summary>
        private DateTime? GetRealValue(DateTime? value) {
            if (!value.HasValue) {
                return value;
            }
            if (MinValue != null && value < MinValue) {
                return MinValue;
            }
            if (MaxValue != null && value > MaxValue) {
                return MaxValue;
            }
            return value;
        }
        #endregion

        #region Text

        /// <summary>
        /// 文本。
        /// </summary>
        public String Date {
            get {
                // Before initialization, the cached value is returned directly, because DoGetValue
                // reads Text and may refresh the controls.
                return IsInitialized ? DoGetValue(true) : ObjToString(value);
            }
        }

        public string TimeEdit { get; set; }

        /// <summary>
        /// 值。
        /// </summary>
        public override Object Value {
            get {
                return Date;
            }
            set {
                // Every assignment is normalized, and input that cannot be normalized is cached as
                // an empty string.
                this.value = ForMatDateString(value);
                if (IsInitialized) {
                    // RefreshText updates the linked time editor only when IsDataBinding is true.
                    RefreshText(ForMatDateString(value), IsDataBinding);
                }
            }
        }

        /// <summary>
        /// 获取文本。
        /// </summary>
        protected override string GetText() {
            if (!IsInitialized)
                return DateUtils.DateToStr(value);
            return base.GetText();
        }

        /// <summary>
        /// 设置文本。
        /// </summary>
        /// <param name="value"></param>
        protected override void SetText(string value) {
            // Sending text through Value applies the same normalization as assigning a value.
            Value = value;
        }

        /// <summary>
        /// 刷新文本。
        /// </summary>
        /// <param name="value">数值。</param>
        /// <param name="refreshTime">是否刷新时间</param>
        private void RefreshText(Object value, bool refreshTime) {
            RefreshText(ObjToString(value));
            if (refreshTime) {
                if (string.IsNullOrEmpty(TimeEdit))
                    return;
                string str = ObjToString(value);
                var et = Form.GetControl<TimeEdit>(TimeEdit);
                // When refreshTime is true outside data binding, the time editor is set only if
                // its HasValue check accepts the string.
                if (IsDataBinding || et.HasValue(str)) {
                    et.Text = str;
                }
            }
        }

        /// <summary>
        /// 文本改变。
        /// </summary>
        protected override void DoTextChanged() {
            base.DoTextChanged();
            // Any edit invalidates the cache so the next read parses Text again; the base handler
            // runs first.
            value = null;  // 当 Text 发生改变时，修改value。
        }

        #endregion

        #region 功能

        /// <summary>
        /// 获取值。
        /// </summary>
        private String DoGetValue(bool useDefaultValue) {
            string dtValue =DoGetDateValue( useDefaultValue);
            if (string.IsNullOrEmpty(TimeEdit))
                return dtValue;
            return dtValue;
        }
        /// <summary>
        /// Empty text resets the cache to null. Non-empty text with no cache is normalized through
        /// the Value setter, which also refreshes the displayed text. If there is still no value,
        /// useDefaultValue returns the default as a string, first writing it into the controls when
        /// initialized; otherwise the result is null.
        /// </summary>
        private String DoGetDateValue(bool useDefaultValue) {
            String text = Text;
            if (string.IsNullOrEmpty(text))
                value = null;
            else {
                if (value == null) {
                    Value = text;
                }
            }
            if (value != null) {
                return ObjToString(value);
            } else {
                if (useDefaultValue) {
                    if (IsInitialized) {
                        RefreshText(defaultValue, true);
                    }
                    return ObjToString(defaultValue);
                } else {
                    return null;
                }
            }
        }
        private static DateTime? TextToDate(String text) {
            if (string.IsNullOrEmpty(text)) {
                return null;
            } else {
                var dt = DateUtils.StrToDate(text);
                // Parsed years before 1900 are treated as no date.
                if (dt.HasValue && dt.Value.Year < 1900)
                    dt = null;
                return dt;
            }
        }

        #endregion

        #region Default Date

        /// <summary>
        /// Holds a boxed DateTime or null; the setter never keeps the original string.
        /// </summary>
        private object defaultValue;

        /// <summary>   
        /// 默认日期。        
        /// 如果为&quot;MinValue&quot;则为"1900-01-01";
        /// 如果为&quot;MaxValue&quot;则为"9999-12-31";
        /// 如果为&quot;Today&quot;则为当前日期。
        /// </summary>
        public object DefaultValue {
            get {
                return defaultValue;
            }
            set {
                // Strings are compared to the three keywords exactly and with case. Other strings
                // go through StrToDate, and one that cannot be parsed leaves the default null. A
                // DateTime is stored as is, null clears the default, and any other type throws
                // ArgumentException.
                DateTime? dt = null;
                if (value != null) {
                    Type valueType = value.GetType();
                    if (valueType == typeof(String)) {
                        String str = (String)value;
                        if (str == "MinValue") {
                            dt = new DateTime(1900, 1, 1);
                        } else if (str == "MaxValue") {
                            dt = DateTime.MaxValue;
                        } else if (str == "Today") {
                            dt = DateUtils.Today;
                        } else {
                            dt = DateUtils.StrToDate(str);
                        }
                    } else if (valueType == typeof(DateTime)) {
                        dt = Convert.ToDateTime(value);
                    } else {
                        throw new ArgumentException("不支持的类型 " + valueType.Name, "value");
                    }
                } 
                defaultValue = dt;
            }
        }
        /// <summary>
        /// Tries a full parse first. Otherwise it accepts year-month input and gives the last day
        /// of that month by taking the first of the following month minus one day; month 2 of a
        /// leap year gives the 29th. The year is capped at 9999 and the month at 12.
        /// </summary>
        private DateTime? ReturnCustDate(Object obj) {
            if (obj == null)
                return null;
            var str = obj.ToString();
            var dt = DateUtils.StrToDate(str);
            if (!dt.HasValue) {
                var strarr = str.Split('-');
                if (strarr.Length<2)
                    return null;
                if (string.IsNullOrEmpty(strarr[0]) || string.IsNullOrEmpty(strarr[1]))
                    return null;
                var s = Convert.ToInt32(strarr[0]);
                if (s > 9999)
                    s = 9999;
                var m = Convert.ToInt32(strarr[1]);
                if (m > 12)
                    m = 12;
                // Month 12 is formatted with day 31 directly, because building the first of month
                // 13 is not possible.
                if (m < 12) {
                    var dat = new DateTime(s, (m + 1), 1).AddDays(-1); //取该月的最后一天
                    str = dat.ToString("yyyy-MM-dd");
                } else
                    str = s + "-" + m + "-" + 31; //如果是12月那么自动转一下
            } else
                return dt;
            // The rebuilt string still goes through TextToDate, so years before 1900 come back
            // null.
            return TextToDate(str);
        }
        
        #endregion

        #region 项目特殊处理相关


        /// <summary>
        /// 最小值。
        /// </summary>
        [TypeConverter(typeof(NullableDateTimeConverter))]
        public DateTime? MinValue { get; set; }

        /// <summary>
        /// 最大值。
        /// </summary>
        [TypeConverter(typeof(NullableDateTimeConverter))]
        public DateTime? MaxValue { get; set; }



        /// <summary>
        /// Null becomes an empty string rather than null, which keeps the text-refresh paths free
        /// of null checks.
        /// </summary>
        private string ObjToString(object obj) {
            if (obj == null)
                return string.Empty;
            return obj.ToString();
        }

        /// <summary>
        /// Parseable input is reformatted by DateToStr. Otherwise a hyphen-free string of 6
        /// characters becomes yyyy-MM, one of 8 becomes yyyy-MM-dd, and any other length becomes
        /// empty. An 8-digit string with month 13 and day 40 becomes month 12, day 31.
        /// </summary>
        private string ForMatDateString(object obj) {
            if (obj == null)
                return string.Empty;
            var str = obj.ToString();
            var dt = DateUtils.StrToDate(str);
            if (dt == null)
            {
                // A hyphen at index 0 is handled the same as no hyphen.
                if (str.IndexOf('-') <= 0)
                {
                    switch (str.Length)
                    {
                        case 6:
                            string d1 = int.Parse(str.Substring(4, 2)) > 12 ? "12" : str.Substring(4, 2);
                            str = string.Format("{0}-{1}", str.Substring(0, 4), d1);
                            break;
                        case 8:
                            string d2 = int.Parse(str.Substring(4, 2)) > 12 ? "12" : (int.Parse(str.Substring(4, 2)) < 1 ? "01" : str.Substring(4, 2));
                            // The day limit comes from the clamped month, so day 31 in month 04 is
                            // reduced to 30.
                            int d3 = DateTime.DaysInMonth(int.Parse(str.Substring(0, 4)), int.Parse(d2));
                            string d = int.Parse(str.Substring(6, 2)) > d3 ? d3.ToString() : str.Substring(6, 2);
                            str = string.Format("{0}-{1}-{2}", str.Substring(0, 4), d2, d);
                            break;
                        default:
                            str = string.Empty;
                            break;
                    }

                }
                else
                {
                    // Hyphenated input needs two or three parts: a 4-character year, a 2-character
                    // month clamped to 01–12, and an optional 2-character day capped at the
                    // month's length. Any part-length mismatch returns empty at once, and fewer
                    // than two or more than three parts also yields empty.
                    string[] strarr = str.Split('-');
                    if (strarr.Length < 2) str = string.Empty;
                    if (strarr.Length > 3) str = string.Empty;
                    for (int i = 0; i < strarr.Length; i++)
                    {
                        string s = strarr[i];
                        if (i == 0 && s.Length != 4) return str = string.Empty;
                        if (i == 1)
                        {
                            if (s.Length != 2) return str = string.Empty;
                            strarr[1] = int.Parse(strarr[1]) > 12 ? "12" : (int.Parse(strarr[1]) < 1 ? "01" : strarr[1]);
                        }
                        if (i == 2)
                        {
                            if (s.Length != 2) return str = string.Empty;
                            //计算天数
                            int dd = DateTime.DaysInMonth(int.Parse(strarr[0]), int.Parse(strarr[1]));
                            strarr[2] = int.Parse(strarr[2]) > dd ? dd.ToString() : strarr[2];
                        }
                    }
                    // An empty str here means the part count was rejected, and that empty result
                    // is kept.
                    if (!string.IsNullOrEmpty(str))
                    {
                        if (strarr.Length == 2)
                            str = string.Format("{0}-{1}", strarr[0], strarr[1]);
                        else
                            str = string.Format("{0}-{1}-{2}", strarr[0], strarr[1], strarr[2]);
                    }
                }
            }
            else
                str = DateUtils.DateToStr(dt);

            return str;
        }

        #endregion

        #region CaretInfo

        /// <summary>
        /// 光标位置信息。
        /// </summary>
        private class CaretInfo {
            /// <summary>
            /// 文本长度。
            /// </summary>
            public int TextLength;

            /// <summary>
            /// 光标位置。
            /// </summary>
            public int CaretPos;

            /// <summary>
            /// 是否在年。
            /// </summary>
            public bool IsInYear;

            /// <summary>
            /// 是否在月。
            /// </summary>
            public bool IsInMonth;

            /// <summary>
            /// 是否在日。
            /// </summary>
            public bool IsInDay;

            /// <summary>
            /// 是否完整的文本。
            /// </summary>
            public bool IsFull;
        }

        #endregion
    }
}
