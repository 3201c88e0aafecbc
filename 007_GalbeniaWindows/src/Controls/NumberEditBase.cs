/*
 * Numeric text editor base that filters keystrokes, turns the typed text into a decimal and clamps
 * it to optional bounds. Keystrokes are checked by DoKeyPress and CanInputNewDigit before they
 * reach the text box. Reading Decimal runs DoGetValue, which cleans the text with TrimNumber (in
 * expression mode it can evaluate arithmetic in the browser), rounds it with FormatValue and may
 * write the cleaned text back to the box. RefreshText keeps the value and savedText fields in
 * step, and a non-empty ReplaceText is shown in place of the formatted number. Bounds are applied
 * by HandleMinValueMaxValue on change and on commit; before Initialize has run, reads and writes
 * use only the stored value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Common;
using System.ComponentModel;
using System.Windows.Browser;
using Galbenia.Windows.Common;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Data;
using Galbenia.Windows.Editors;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 控件基类
    /// </summary>
    public abstract class NumberEditBase : TextEditBase, ISupportsDefaultValue
    {
        private NumberType numberType = NumberType.Float;
        private NumberRoundMode roundMode = Common.ClientSettings.DefaultNumberRoundMode;
        /// <summary>
        /// Stored value set by Value and HandleMinValueMaxValue; Decimal returns it unchanged
        /// before initialization, and also while replace text is shown on a read-only or disabled
        /// control.
        /// </summary>
        protected decimal? value;

        private int decimalDigits;
        /// <summary>
        /// -1 means unset, so DecimalScale falls back to 0 for integer types or to
        /// ClientSettings.DecimalScale otherwise.
        /// </summary>
        private int decimalScale = -1;
        /// <summary>
        /// A value of 0 or less makes DecimalPrecision fall back to
        /// ClientSettings.DecimalPrecision.
        /// </summary>
        private int decimalPrecision;

        private decimal? minValue;
        private decimal? maxValue;

        private string replaceText;
        /// <summary>
        /// Formatted text of the stored value, kept even while ReplaceText is displayed so that
        /// GetText can return it before initialization.
        /// </summary>
        protected string savedText;
        bool _CaclulateExpression = false;

        protected NumberEditBase()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            DisableInputMethod();
            // A scale of 0 allows no fraction, so float types are demoted to their integer
            // counterparts; this happens before MaxLength is set so that the PositiveInt branch
            // below can apply.
            int decimalScale = DecimalScale;
            if (decimalScale == 0)
            {
                if (this.NumberType == NumberType.Float)
                    this.NumberType = NumberType.Int;
                else if (this.NumberType == NumberType.PositiveFloat)
                    this.NumberType = NumberType.PositiveInt;
            }

            int decimalPrecision = DecimalPrecision;

            if (this.NumberType == NumberType.PositiveInt)
            {
                // Example: with MaxValue 500 the box accepts at most 3 characters; without
                // MaxValue the limit is IntegerDigits.
                this.textBox.MaxLength = this.MaxValue.HasValue ? this.MaxValue.ToString().Length : IntegerDigits;//正整数的时候设置MaxLength不然最大最小无效
            }
            else if (decimalPrecision > 0)
            {
                // Example: precision 10 gives a cap of 11 for PositiveFloat, and 12 for Float or
                // Int because of the leading minus.
                int maxLength = decimalPrecision + 1; // 再加一位是小数点
                if (NumberType == NumberType.Float || NumberType == NumberType.Int)
                {
                    maxLength++; // 可能还要加一位是负号
                }
                textBox.MaxLength = maxLength;
            }


            // Now that the text box exists, the stored value is formatted into it.
            this.RefreshText(this.value);
        }

        protected internal void RefreshText(decimal? value)
        {
            // The formatted text is always saved, but it is displayed only when there is no
            // replace text.
            string text = this.FormatValue(value);
            this.savedText = text;

            base.RefreshText(this.HasReplaceText ? this.ReplaceText : text);
        }

        protected internal string FormatValue(object value)
        {
            // Rounds to DecimalDigits and DecimalScale using RoundMode; DoGetValue also uses this
            // to normalize typed text.
            return NumberUtils.Format(value, this.DecimalDigits, this.DecimalScale, this.RoundMode);
        }

        #region ------------ Public Properties --------------
        public NumberType NumberType
        {
            get { return this.numberType; }
            set { this.numberType = value; }
        }

        public NumberRoundMode RoundMode
        {
            get { return this.roundMode; }
            set { this.roundMode = value; }
        }

        public decimal? Decimal
        {
            get
            {
                // Otherwise the value is parsed from the current text, which can also rewrite that
                // text as a side effect.
                if (!this.IsInitialized || (this.HasReplaceText && (this.IsReadOnly || !IsEnabled)))
                    return this.value;

                return this.DoGetValue(false);
            }
        }

        object ISupportsDefaultValue.GetValue(bool useDefaultValue)
        {
            decimal? v = this.Decimal;
            // With useDefaultValue set, an empty editor reports 0 instead of null.
            return (!useDefaultValue) ? v : (v ?? new decimal(0));
        }

        public override object Value
        {
            get
            {
                return this.Decimal;
            }
            set
            {
                decimal? d = null;
                if (value != null)
                {
                    // An empty string gives null and an all-asterisk string such as "***" gives 0.
                    // Any other string goes to decimal.Parse with the current culture and throws
                    // if it is not a number. Non-strings go through Convert.ToDecimal.
                    if (value.GetType() == typeof(string))
                    {
                        string text = (string)value;
                        if (!string.IsNullOrEmpty(text))
                        {
                            if (text.Trim('*').Length == 0)
                            {
                                d = new decimal(0);
                            }
                            else
                            {
                                d = decimal.Parse(text);
                            }
                        }
                    }
                    else
                    {
                        d = Convert.ToDecimal(value);
                    }
                }

                this.value = d;
                // Before initialization only the field is set, and Initialize formats it later.
                if (this.IsInitialized)
                    this.RefreshText(d);
            }
        }

        protected override string GetText()
        {
            // Before the text box exists, the text is produced from the stored value instead of
            // being read from the box.
            if (!this.IsInitialized)
            {
                RefreshText(this.value);
                return this.HasReplaceText ? this.ReplaceText : this.savedText;
            }
            return base.GetText();
        }

        protected override void SetText(string value)
        {
            // Text assignments go through the Value setter, so strings are parsed and reformatted
            // there.
            this.Value = value;
        }

        /// <summary>
        /// Cleans the current text and parses it with the invariant culture. Empty input gives
        /// null, or the real minimum when MinValue is set, and that minimum is also written into
        /// the box.
        /// </summary>
        private decimal? DoGetValue(bool useDefaultValue)
        {
            string text = this.Text;
            decimal? v = useDefaultValue ? new decimal(0) : ((decimal?)null);
            if (!string.IsNullOrEmpty(text))
            {
                string beforeTrim = text;
                text = TrimNumber(text);
                decimal? newValue = !string.IsNullOrEmpty(text) ? decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : v;

                // Any zero result, such as "0.000" or "-0", is displayed as "0".
                if (newValue == 0 && newValue != null)
                {
                    text = "0";
                }

                // When DecimalDigits is above 0, the number is rounded by FormatValue and parsed
                // back, so the returned value matches the displayed text.
                if (this.DecimalDigits > 0)
                {
                    text = this.FormatValue(newValue);
                    newValue = !string.IsNullOrEmpty(text) ? decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : v;
                }

                // The box is rewritten only when cleaning changed the text; isForceChanged then
                // records whether the new number differs from the stored value.
                if (text != beforeTrim)
                {
                    base.RefreshText(text);
                    this.isForceChanged = !IsEqual(newValue, this.value);
                }

                return newValue;
            }
            else
            {
                if (this.MinValue.HasValue)
                {
                    decimal min = GetRealMinValue();
                    base.RefreshText(min.ToString());
                    return min;
                }
                return v;
            }
        }

        private static bool IsEqual(decimal? d1, decimal? d2)
        {
            // Two nulls count as equal, and a null never equals a value.
            if (d1.HasValue && d2.HasValue)
                return decimal.Equals(d1.Value, d2.Value);
            else if (!d1.HasValue && !d2.HasValue)
                return true;
            return false;
        }

        private decimal GetRealMinValue()
        {
            // A negative minimum is raised to min(0, MaxValue or 0): min -5 with max 10 gives 0,
            // min -5 with max -2 gives -2, and min -5 with no max gives 0.
            decimal min = MinValue.Value;
            if (min < 0)
            {
                decimal max = MaxValue.HasValue ? MaxValue.Value : 0;
                min = Math.Min(0, max);
            }
            return min;
        }

        private string TrimNumber(string text)
        {
            // Filters characters, caps integer and fraction lengths, and strips leading zeros. Any
            // letter, or a leading minus where it isn't allowed, turns the whole input into an
            // empty string.
            string result = string.Empty;
            if (string.IsNullOrEmpty(text))
                return result;

            NumberType nt = NumberType;
            bool hasDot = false; // 是否有小数点
            var tmEXC = "+-*/()";

            // before0 stays true unless the text starts with '0' and contains only digits; only
            // that case skips expression evaluation below.
            bool before0 = true;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[0] == '0')
                {
                    char c1 = text[i];
                    if (c1 < '0' || c1 > '9')
                    {
                        before0 = true;
                        break;
                    }
                    else
                    {
                        before0 = false;
                    }
                }
            }
            for (int i = 0; i < text.Length; i++)
            {
                // Outside expression mode, digits are kept, a minus is kept only at position 0 for
                // signed types, and only the first dot is kept, so "1.2.3" becomes "1.23" and
                // Float "1-2" becomes "12".
                char c = text[i];
                bool flag = false;
                if (c >= '0' && c <= '9')
                {
                    flag = true;
                }
                else if (CaclulateExpression && tmEXC.Contains(c.ToString()))
                {
                    flag = true;
                }
                else if (c == '-')
                {
                    flag = (nt == NumberType.Float || nt == NumberType.Int) && i == 0;
                    // For unsigned types a leading minus followed by more characters rejects the
                    // input entirely.
                    if (!flag && i == 0 && text.Length >= 2)
                    {
                        return string.Empty;
                    }
                }
                else if (c == '.')
                {
                    if (!CaclulateExpression) flag = !hasDot;
                    else
                        flag = true;
                    hasDot = true;
                }
                else
                {
                    return string.Empty;
                }

                if (flag)
                {
                    result += c;
                }
            }
            if (CaclulateExpression && before0)
            {
                // The filtered expression is replaced by its computed result, formatted with the
                // invariant culture.
                result = DoCaculateExpression(result).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(result))
            {
                // A lone sign or dot becomes a number: "-" gives "-0", "-." gives "-.0" and "."
                // gives "0".
                if (result == "-" || result == "-.")
                {
                    result = result + "0";
                }
                else if (result == ".")
                {
                    result = "0";
                }
                else
                {
                    // Length caps and zero stripping apply only when IntegerDigits is positive;
                    // otherwise the filtered text is returned as is.
                    int intDigits = this.IntegerDigits;
                    if (intDigits > 0)
                    {
                        string[] strs = result.Split('.');
                        if (strs[0].Length > 0 && strs[0][0] == '-')
                        {
                            intDigits++;
                        }
                        // Example with IntegerDigits 3: "12345.67" is cut to "123" and its
                        // fraction becomes "0", giving "123.0"; a leading minus adds one to the
                        // allowance.
                        if (strs[0].Length > intDigits)
                        {
                            strs[0] = strs[0].Substring(0, intDigits);
                            if (strs.Length >= 2)
                            {
                                strs[1] = "0";
                            }
                        }
                        else
                        {
                            if (strs[0].Length == 0)
                            {
                                strs[0] = "0";
                            }
                        }
                        // Example for Float with scale 2 and IntegerDigits 5: "-0012.345" becomes
                        // "-12.34". Integer types keep only the part before the dot.
                        if (nt == NumberType.Float || nt == NumberType.PositiveFloat)
                        {
                            int intScale = this.DecimalScale;
                            if (intScale > 0 && strs.Length >= 2 && strs[1].Length > intScale)
                            {
                                strs[1] = strs[1].Substring(0, intScale);
                            }
                            strs[0] = CheckIntegerPart(strs[0]);
                            result = string.Join(".", strs);
                            if (result.EndsWith(".")) result = result.Substring(0, result.Length - 1);
                        }
                        else
                        {
                            result = CheckIntegerPart(strs[0]);
                        }
                        //正整数的时候不应该出现负数
                        if (CaclulateExpression && (nt == NumberType.PositiveFloat || nt == NumberType.PositiveInt)
                            && result.Split('-').Length > 1)
                        {
                            // In expression mode, a positive type whose result still contains a
                            // minus is forced to 0.
                            result = "0";
                        }

                    }
                }
            }

            return result;
        }
        private decimal DoCaculateExpression(string expression)
        {
            // Injects a script element holding the calculation function into the page body, then
            // calls the global CaculateExpression function with the expression. A null result or
            // any exception yields 0.
            try
            {
                var func = ExpressionUtils.GetFunctionContent_CaculateExpression();
                var scriptele = HtmlPage.Document.CreateElement("Script");
                scriptele.SetAttribute("type", "text/javascript");
                (scriptele as ScriptObject).SetProperty("text", func);
                HtmlPage.Document.Body.AppendChild(scriptele);
                var result = (HtmlPage.Window as ScriptObject).Invoke("CaculateExpression", new string[] { expression });
                return Convert.ToDecimal(result ?? 0);
            }
            catch
            {
                return 0;
            }
        }

        private static string CheckIntegerPart(string str)
        {
            // The sign is removed before trimming zeros and put back afterwards: "007" gives "7",
            // and "-000" gives "-0".
            string symbol = null;
            if (!string.IsNullOrEmpty(str) && str[0] == '-')
            {
                symbol = "-";
                str = str.Substring(1);
            }
            if (!string.IsNullOrEmpty(str))
            {
                str = str.TrimStart('0');
            }
            if (string.IsNullOrEmpty(str))
            {
                str = "0";
            }
            return symbol + str;
        }

        /// <summary>
        /// 小数位数，希望多少位小数，则设置成多少，默认为0
        /// </summary>
        public int DecimalDigits
        {
            get
            {
                return this.decimalDigits;
            }
            set
            {
                this.decimalDigits = value;
            }
        }

        /// <summary>
        /// 数值精度
        /// </summary>
        public int DecimalPrecision
        {
            get
            {
                // A value of 0 or less means unset, and ClientSettings supplies the precision.
                return this.decimalPrecision > 0 ? this.decimalPrecision : ClientSettings.DecimalPrecision;
            }
            set
            {
                this.decimalPrecision = value;
            }
        }
        internal protected bool CaclulateExpression
        {
            get { return _CaclulateExpression; }
            set { _CaclulateExpression = value; }
        }

        public int DecimalScale
        {
            get
            {
                // Integer types default to a scale of 0; an explicit value of 0 or more always
                // wins.
                return this.decimalScale >= 0 ? this.decimalScale
                    : (this.NumberType == NumberType.Int || this.NumberType == NumberType.PositiveInt) ? 0 : ClientSettings.DecimalScale;
            }
            set
            {
                this.decimalScale = value;
            }
        }

        protected internal int IntegerDigits
        {
            get
            {
                int decimalPrecision = this.DecimalPrecision;
                int decimalScale = this.DecimalScale;
                // Digits allowed before the dot, e.g. precision 18 and scale 2 give 16; the result
                // is 0 (no cap) when precision is not greater than scale.
                return decimalPrecision > 0 && (decimalScale >= 0 && decimalPrecision > decimalScale) ? decimalPrecision - decimalScale : 0;
            }
        }

        [TypeConverter(typeof(Common.NullableDecimalConverter))]
        public decimal? MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }

        [TypeConverter(typeof(Common.NullableDecimalConverter))]
        public decimal? MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }

        protected internal bool HasReplaceText
        {
            get
            {
                // An empty string counts as no replace text.
                return !string.IsNullOrEmpty(this.ReplaceText);
            }
        }

        public string ReplaceText
        {
            get
            {
                return this.replaceText;
            }
            set
            {
                // A real change redraws the text at once if the control is initialized; otherwise
                // Initialize shows it later.
                if (this.replaceText != value)
                {
                    this.replaceText = value;
                    if (this.IsInitialized)
                    {
                        this.RefreshText(this.value);
                    }
                }
            }
        }
        #endregion

        #region ------------ Private Methods --------------

        protected override void DoKeyPress(KeyPressEventArgs e)
        {
            bool flag = true;
            char ch = e.Char;
            // Control characters below 32 always pass; printable ones are checked against the
            // number type and the text that would result.
            if (ch >= 32)
            {
                NumberType nType = this.NumberType;
                int start = SelectionStart;
                string selectedText = SelectedText;
                int length = selectedText.Length;
                string text = Text;
                bool hasSeldText = length > 0;
                bool selectAll = length == text.Length;

                var tmEXC = "+-*/()";
                if (ch >= '0' && ch <= '9')
                {
                    flag = true;
                    if (!selectAll)
                    {
                        // Typing replaces the selection, so the net growth is 1 minus the selected
                        // length; with all text selected no length check is made.
                        flag = this.CanInputNewDigit(1 - length);
                    }
                }
                else if (ch == '-')
                {
                    // A minus is allowed only for signed types, and only at the start or over a
                    // full selection; expression mode accepts it anywhere.
                    flag = (nType == NumberType.Float || nType == NumberType.Int) && (selectAll || start == 0);
                    if (CaclulateExpression) flag = true;
                }
                else if (ch == '.')
                {
                    // A dot is allowed only for float types and only when the result still has at
                    // most one dot, for example when the selection covers the existing dot.
                    // Expression mode ignores existing dots.
                    bool canInputDot = nType == NumberType.Float || nType == NumberType.PositiveFloat;
                    bool textHasDot = text.IndexOf('.') >= 0 && !this.CaclulateExpression;
                    if (!hasSeldText)
                    {
                        flag = canInputDot && !textHasDot;
                    }
                    else
                    {
                        if (selectAll)
                        {
                            flag = canInputDot;
                        }
                        else
                        {
                            flag = canInputDot && (!textHasDot || selectedText.IndexOf('.') >= 0);
                        }
                    }
                }
                else if (CaclulateExpression && tmEXC.Contains(ch.ToString()))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }

            // Rejected keys are marked handled and never reach the base handler.
            e.Handled = !flag;

            if (flag)
            {
                base.DoKeyPress(e);
            }
        }

        private bool CanInputNewDigit(int addTextLen)
        {
            // Checks whether adding addTextLen characters at the caret keeps the integer part
            // within precision minus scale, or the fraction within scale.
            bool flag1 = true;
            int decimalPrecision = this.DecimalPrecision;
            if (CaclulateExpression)
            {
                // Expression mode lifts the length cap to 10000 and accepts every digit.
                this.textBox.MaxLength = 10000;
                return true;
            }
            if (decimalPrecision > 0)
            {
                int decimalScale = this.DecimalScale;
                decimalPrecision -= decimalScale;
                string text = this.Text;
                int length = text.Length;
                int xpos = text.IndexOf('.');
                int xStart = this.SelectionStart;
                // Example with precision 10 and scale 2: text "12345678" with the caret before the
                // dot gives 8 + 1 > 8, so the digit is refused. The minus sign does not count
                // toward the length.
                if (xpos < 0 || xStart <= xpos)
                {
                    int intPartLen = xpos >= 0 ? xpos : length;
                    if (text[0] == '-')
                    {
                        intPartLen--;
                    }
                    flag1 = intPartLen + addTextLen <= decimalPrecision;
                }
                else
                {
                    // With the caret after the dot, the fraction "1.25" with scale 2 gives 2 + 1 >
                    // 2, so a third decimal digit is refused.
                    if (xpos >= 0 && xStart > xpos && decimalScale > 0)
                    {
                        int scaleLen = length - xpos - 1;
                        flag1 = scaleLen + addTextLen <= decimalScale;
                    }
                }
            }
            return flag1;
        }

        protected internal virtual bool DoGetIsDroppedDown()
        {
            return false;
        }

        protected override void DoChange()
        {
            // Nothing is processed while a subclass reports its drop-down as open. Bounds are
            // skipped while replace text is shown.
            if (this.DoGetIsDroppedDown())
                return;

            if (!this.HasReplaceText)
            {
                HandleMinValueMaxValue();
            }
            base.DoChange();
        }

        protected override void DoCommitEdit()
        {
            // The base commit runs first, then the value is clamped only when a bound exists.
            base.DoCommitEdit();

            if (!this.HasReplaceText && (this.MinValue.HasValue || this.MaxValue.HasValue))
            {
                HandleMinValueMaxValue();
            }
        }

        private void HandleMinValueMaxValue()
        {
            // The parsed text becomes the stored value unless the control is read-only, and is
            // then checked against the bounds.
            var vv = this.DoGetValue(false);
            if (!IsReadOnly)
                this.value = vv;

            decimal? max = this.MaxValue;
            decimal? min = this.MinValue;
            // Equal bounds and a null value are never clamped. With min 1 and max 100, "250"
            // becomes 100; with min -5 and max 10, "-8" becomes 0 through GetRealMinValue.
            if (max.HasValue && max != min && vv > max)
            {
                this.Value = max.Value;
                this.isForceChanged = true;
            }
            else if (min.HasValue && min != max && vv < min)
            {
                this.Value = this.GetRealMinValue();
                this.isForceChanged = true;
            }
        }
        #endregion

        #region ------------ Events --------------

        public event EventHandler DoubleClick;

        protected override void DoDoubleClick()
        {
            // The handler is copied to a local before it is invoked, so the null check and the
            // call see the same delegate.
            EventHandler doubleClick = this.DoubleClick;
            if (doubleClick != null)
            {
                doubleClick(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
