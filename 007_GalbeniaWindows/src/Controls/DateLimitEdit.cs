/*
 * Edits a day count measured from a reference date. The reference is the date of the DateEdit on
 * the same form named by the DateEdit property, or today when no name is set or that control has
 * no date. Typing accepts only digits, the calendar drop-down turns a picked date into the number
 * of days after the reference, and Up/Down step the count while the drop-down is closed. The count
 * is held in the nullable value field. RefreshText shows it as a bare number while focused and
 * editable and with a " 天" suffix otherwise, and every text change parses back into the field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;
using Galbenia.Common;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 表示延期控件
    /// </summary>
    public class DateLimitEdit : Galbenia.Windows.Controls.Primitives.DropDownEditBase {
        /// <summary>
        /// Exists only after CreatePopupChild has run, which is why Dispose checks it for null.
        /// </summary>
        private DropDownCalendar calendar;
        /// <summary>
        /// Day offset from the reference date, where null means empty. GetSelectedDate adds it to
        /// the reference date, and DoSelect stores only non-negative offsets.
        /// </summary>
        private int? value;
        private string dateEdit;

        /// <summary>
        /// 初始化 <see cref="DateLimitEdit"/> 类的新实例
        /// </summary>
        public DateLimitEdit() : base() {
            DefaultStyleKey = typeof(DateLimitEdit);
        }

        /// <summary>
        /// 创建下拉窗口内的子元素
        /// </summary>
        /// <returns>返回已创建的子元素</returns>
        protected override FrameworkElement CreatePopupChild() {
            calendar = new DropDownCalendar();
            calendar.Selected += Calendar_Selected;
            return calendar;
        }

        /// <summary>
        /// 执行初始化操作
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            // The input method is turned off and MaxLength 6 caps input at six characters, which
            // DoKeyPress restricts to digits.
            DisableInputMethod();
            MaxLength = 6;
            RefreshText(false);
        }

        /// <summary>
        /// 执行释放操作
        /// </summary>
        protected override void Dispose() {
            if (null != calendar) {
                calendar.Selected -= Calendar_Selected;
            }
            base.Dispose();
        }

        private void Calendar_Selected(object sender, EventArgs e) {
            DoSelect();
        }

        /// <summary>
        /// 初始化下拉框的状态
        /// </summary>
        protected override void InitPopup() {
            base.InitPopup();
            DateTime refDate = GetRefDate();
            calendar.SelectedDate = this.GetSelectedDate(refDate);
        }

        /// <summary>
        /// Maps the stored offset to a calendar date: with value 3 and a reference of the 10th, it
        /// returns the 13th. If AddDays overflows, a message is shown whose callback clears the
        /// value and the text, and this call falls back to tomorrow. It also falls back to tomorrow
        /// when value is null.
        /// </summary>
        private DateTime GetSelectedDate(DateTime refDate) {
            if (this.value != null) {
                try {
                    return refDate.AddDays(value.Value);
                }
                catch (ArgumentOutOfRangeException) {
                    string message = string.Format("天数“{0}”超出了允许范围", value.Value);
                    Galbenia.Windows.Common.MessageBox.Show(message, () => {
                        this.value = null;
                        RefreshText(false);
                    });
                }
            }
            return DateUtils.Today.AddDays(1);
        }

        /// <summary>
        /// The popup is closed and focus returned before the value changes, so RefreshText(true)
        /// shows the bare number already selected for editing.
        /// </summary>
        private void DoSelect() {
            CloseUp();
            Focus();
            DateTime refDate = GetRefDate();
            DateTime selDate = calendar.SelectedDate.Value;
            int days = DateUtils.GetDaysBetween(selDate, refDate);
            // A date before the reference gives a negative count. It is rejected with a message,
            // and the previous value is kept.
            if (days >= 0) {
                this.value = days;
                RefreshText(true);
            }
            else {
                Galbenia.Windows.Common.MessageBox.Show("所选日期不能小于 " + DateUtils.DateToStr(refDate));
            }
        }

        private DateTime GetRefDate() {
            if (!string.IsNullOrEmpty(this.DateEdit)) {
                // The DateEdit is looked up by name on the injected Form on every call, so the
                // reference follows that control's current date.
                DateTime? refDate = Form.GetControl<DateEdit>(this.DateEdit).Date;
                if (refDate.HasValue) {
                    return refDate.Value;
                }
            }
            return DateUtils.Today;
        }

        /// <summary>
        /// 在文本更改时执行操作
        /// </summary>
        protected override void DoTextChanged() {
            base.DoTextChanged();
            // Re-parses the text into value on every change, so value tracks what the user types.
            this.value = NumberUtils.ParseInt(Text);
        }

        /// <summary>
        /// 执行获得焦点的操作
        /// </summary>
        /// <param name="e">用于处理事件的数据</param>
        protected override void DoGotFocus(RoutedEventArgs e) {
            RefreshText(true);
            base.DoGotFocus(e);
        }

        /// <summary>
        /// 执行提交编辑操作
        /// </summary>
        protected override void DoCommitEdit() {
            base.DoCommitEdit();
            RefreshText(false);
        }

        /// <summary>
        /// 响应 KeyDown 事件
        /// </summary>
        /// <param name="e">包含事件数据的 KeyEventArgs</param>
        protected override void DoKeyDown(KeyEventArgs e) {
            bool handled = false;
            bool isDroppedDown = IsDroppedDown;
            switch (e.Key) {
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Right:
                    if (isDroppedDown) {
                        handled = this.ProcessCalendarKey(e);
                    }
                    break;
                case Key.Up:
                    if (isDroppedDown) {
                        handled = this.ProcessCalendarKey(e);
                    }
                    else {
                        // A lifted comparison with null is false, so Up does nothing on an empty
                        // control; otherwise 5 becomes 6. The key is marked handled either way.
                        if (!this.IsReadOnly &&
                            this.GetDays() >= 0) {
                            this.value = this.GetDays() + 1;
                            this.RefreshText(true);
                        }
                        handled = true;
                    }
                    break;
                case Key.Down:
                    if (isDroppedDown) {
                        handled = this.ProcessCalendarKey(e);
                    }
                    else {
                        // Down needs at least 2, so stepping stops at 1. From 2 it goes to 1, from
                        // 1 it stays at 1, and an empty value stays empty.
                        if (!this.IsReadOnly &&
                            this.GetDays() >= 2) {
                            this.value = this.GetDays() - 1;
                            this.RefreshText(true);
                        }
                        handled = true;
                    }
                    break;
                case Key.Enter:
                    if (isDroppedDown) {
                        DoSelect();
                        handled = true;
                    }
                    break;
                // Space toggles the drop-down: when open it accepts the highlighted calendar date,
                // and when closed it opens the drop-down. In both cases the key is consumed.
                case Key.Space:
                    if (isDroppedDown) {
                        this.DoSelect();
                    }
                    else {
                        this.DropDown();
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
            // Keys not handled above fall through to the base editor.
            e.Handled = handled;
            if (!handled) {
                base.DoKeyDown(e);
            }
        }

        private bool ProcessCalendarKey(KeyEventArgs e) {
            return calendar.ProcessCalendarKey(e);
        }

        /// <summary>
        /// 响应 KeyPress 事件
        /// </summary>
        /// <param name="e">包含事件数据的 KeyPressEventArgs</param>
        protected override void DoKeyPress(KeyPressEventArgs e) {
            char c = e.Char;
            bool isDigit = (c >= '0' && c <= '9');
            // Non-digits are swallowed here, so a minus sign or separators can never be typed.
            e.Handled = !isDigit;
            if (isDigit) {
                base.DoKeyPress(e);
            }
        }

        /// <summary>
        /// 取得或设置日期编辑框的名称
        /// </summary>
        public string DateEdit {
            get { return dateEdit; }
            set { dateEdit = value; }
        }

        /// <summary>
        /// 获取或设置该控件的值
        /// </summary>
        public override object Value {
            get {
                return this.value;
            }
            set {
                if (value != null) {
                    // Convert.ToInt32 accepts any convertible value, such as a long or the string
                    // "7". The text is refreshed only after initialization, because Initialize
                    // refreshes it itself.
                    this.value = Convert.ToInt32(value);
                }
                else {
                    this.value = null;
                }
                if (IsInitialized) {
                    RefreshText(false);
                }
            }
        }
        /// <summary>
        /// 执行设置文本操作
        /// </summary>
        /// <param name="value">文本值</param>
        protected override void SetText(string value) {
            // Assigned text goes through Value, so it is parsed to an int and redisplayed in the
            // unfocused format.
            Value = NumberUtils.ParseInt(value);
        }

        private void RefreshText(bool hasFocus) {
            int? days = GetDays();
            // With value 5, the text is "5" while focused and editable and "5 天" otherwise; null
            // gives an empty string.
            RefreshText(days.HasValue ? days.ToString() + (hasFocus && !this.IsReadOnly ? "" : " 天") : string.Empty);
            if (hasFocus) {
                SelectAll();
            }
        }

        private int? GetDays() {
            return (int?)this.Value;
        }

    }
}
