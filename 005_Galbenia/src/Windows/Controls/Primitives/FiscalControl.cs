/*
 * Control that shows a monetary amount in twelve digit cells drawn on a templated Canvas, with two
 * implied fractional places. The amount is kept as a digit string with the decimal point removed,
 * and the sign is kept separately as the red-word flag; SetValue and SetText fill the string, and
 * GetValue divides it back by 100. Nothing is drawn until OnApplyTemplate finds the "canvas" part;
 * after that, each change to the text or the red flag clears and rebuilds every canvas child.
 * While editing, key presses and clicks move a right-based caret index and overwrite, insert or
 * delete digits, or toggle the sign; foreign cells also show a sign label and a rate box in the
 * lower half.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    public class FiscalControl : Control, IEditControl
    {
        private const double DBL_DefaultWidth = 122.0;
        private const double DBL_DefaultHeight = 40;
        private const int INT_BorderWidth = 2;
        private const double DBL_CellLineThinkness = 0.7;
        private const int INT_MaxCellCount = 12;
        /// <summary>
        /// One character per cell; the cell at rightIndex 0 shows the last character, so the string
        /// reads left to right across the cells.
        /// </summary>
        private const string STR_HeaderText = "十亿千百十万千百十个角分";
        private FiscalControlType controlType;
        private bool isRedWord;
        private bool isInitialized;
        private bool isEditing;
        private bool isEditingForeign;
        /// <summary>
        /// Caret position counted from the right: 0 is the last fractional digit, 2 is the units
        /// digit.
        /// </summary>
        private int editingIndex;
        /// <summary>
        /// Digits of the absolute amount without the decimal point; 12.5 is held as "1250", and its
        /// sign lives in isRedWord.
        /// </summary>
        private string text;
        private Canvas grid;
        private string foreignSign;
        private decimal? rate;
        private bool showZero;

        private FiscalControl()
            : this(FiscalControlType.Header, "")
        { 
        }

        public FiscalControl(FiscalControlType type, object value)
            : this(type, value, DBL_DefaultWidth, DBL_DefaultHeight)
        {
        }

        /// <summary>
        /// controlType must be set before Value, because SetText branches on IsHeader; no rendering
        /// happens here, since IsInitialized stays false until OnApplyTemplate.
        /// </summary>
        public FiscalControl(FiscalControlType type, object value, double width, double height)
        {
            this.DefaultStyleKey = typeof(FiscalControl);
            this.Background = ColorUtils.CreateSolidColorBrush("White");
            this.KeyDown += FiscalControl_KeyDown;

            this.controlType = type;
            this.Value = value;
            this.Width = width;
            this.Height = height;
        }

        public Canvas Canvas
        {
            get
            {
                return grid;
            }
        }

        public FiscalControlType ControlType
        {
            get
            {
                return controlType;
            }
        }

        private string Text
        {
            get
            {
                // A lone "0" is hidden only outside editing; null is also mapped to the empty
                // string.
                if (!isEditing && text == "0")
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(text))
                {
                    return string.Empty;
                }

                return text;
            }
            set
            {
                SetText(value);
            }
        }

        private string ForeignSign
        {
            get { return foreignSign; }
            set { foreignSign = value; }
        }

        private decimal? Rate
        {
            get { return rate; }
            set { rate = value; }
        }

        public object Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                SetValue(value);
            }
        }

        public double FiscalCellWidth
        {
            get
            {
                // With the default width: (122 - 2) / 12 = 10 per cell.
                return (Width - INT_BorderWidth) / INT_MaxCellCount;
            }
        }

        public bool IsRedWord
        {
            get
            {
                return isRedWord;
            }
            set
            {
                isRedWord = value;

                // Refersh does nothing before the template is applied, so setting this early only
                // stores the flag.
                Refersh();
            }
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
            private set { isInitialized = value; }
        }

        public bool IsEditing
        {
            get
            {
                return isEditing;
            }
            set
            {
                isEditing = value;
                if (isEditing)
                {
                    // Entering edit mode puts the caret on the units digit, just left of the two
                    // fractional digits.
                    editingIndex = 2;
                }
            }
        }

        public bool ShowZero
        {
            get { return showZero; }
            set { showZero = value; }
        }

        public int EditingIndex
        { 
            get
            {
                return editingIndex;
            }
            set
            {
                editingIndex = value;
            }
        }

        private bool IsHeader
        {
            get
            {
                // Both header kinds store their text verbatim (see SetText) and draw it as a
                // caption instead of digits.
                if (ControlType == FiscalControlType.Header || ControlType == FiscalControlType.TextHeader)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsForeignCell
        {
            get
            {
                return ControlType == FiscalControlType.ForeignCell;
            }
        }


        public bool IsEditingForeign
        {
            get { return isEditingForeign; }
            set { isEditingForeign = value; }
        }


        public Brush FiscalCellColor
        {
            get
            {
                if (IsRedWord)
                {
                    return ColorUtils.CreateSolidColorBrush("Red");
                }
                return ColorUtils.CreateSolidColorBrush("Black");
            }
        }

        private TextBox rateBox = null;
        /// <summary>
        /// Gets or sets the rate box.
        /// </summary>
        /// <value>The rate box.</value>
        public TextBox RateBox
        {
            get
            {
                if (rateBox == null)
                {
                    // The box exists only after RenderRate has run for a foreign cell in editing
                    // mode; before that, reading it throws.
                    throw new InvalidOperationException();
                }
                return rateBox;
            }
            set
            {
                if (rateBox == value) return;
                rateBox = value;
            }
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The control template must contain a Canvas named "canvas"; otherwise
            // InvalidProgramException is thrown.
            grid = GetTemplateChild("canvas") as Canvas;
            if (grid == null)
            {
                throw new InvalidProgramException();
            }

            // Render runs before IsInitialized is set, so text assigned before the template is
            // applied is drawn here for the first time.
            Render();
            IsInitialized = true;
        }
        
        /// <summary>
        /// Null clears the amount, a string goes through SetText, and anything else is treated as a
        /// FiscalControlValue.
        /// </summary>
        private void SetValue(object obj)
        {
            if (obj == null)
            {
                Text = string.Empty;
            }
            else if (obj is string)
            {
                Text = obj as string;
            }
            else
            {
                try
                {
                    // A value of any other type fails this cast; the exception is swallowed, and
                    // the control keeps its previous amount, sign and rate.
                    FiscalControlValue liv = (FiscalControlValue)obj;
                    // Sign and rate are stored before Text, because assigning Text triggers
                    // Render, which draws ForeignSign and Rate.
                    ForeignSign = liv.Sign;
                    Rate = liv.Rate;
                    Text = liv.ValueString;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Headers keep the text as is. Numbers are stored as absolute digits times 100: "-12"
        /// takes the int path, turns red and becomes "1200"; "3.456" takes the decimal path, is
        /// rounded to "3.46" and stored as "346". Non-numeric text throws InvalidProgramException.
        /// </summary>
        private void SetText(string text)
        {
            if (IsHeader)
            {
                InternalText = text;
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                InternalText = string.Empty;
                return;
            }

            int intValue;
            decimal decimalValue;

            if (int.TryParse(text, out intValue))
            {
                IsRedWord = intValue < 0;
                InternalText = Math.Abs(intValue).ToString() + "00";
            }
            else if (decimal.TryParse(text, out decimalValue))
            {
                IsRedWord = decimalValue < 0m;
                InternalText = Math.Abs(decimalValue).ToString("F02").Replace(".", "");
            }
            else
            {
                throw new InvalidProgramException();
            }
        }

        private string InternalText
        {
            get
            {
                // Text already hides a lone "0" outside editing; the checks below add padding for
                // all-zero values.
                string txt = Text;
                // With ShowZero set, or while editing, an empty or all-zero amount shows as "000",
                // so the units and both fractional cells read 0. Outside editing, without
                // ShowZero, "000" displays as empty.
                if (ShowZero && IsZeroText(txt))
                {
                    return "000";
                }

                if (!IsEditing && IsZeroText(txt))
                {
                    return string.Empty;
                }

                if (isEditing && IsZeroText(txt))
                {
                    return "000";
                }

                return txt;
            }
            set
            {
                // Stores the raw digits and redraws only once the template is in place.
                text = value;
                if (IsInitialized)
                {
                    Render();
                }
            }
        }

        /// <summary>
        /// Converts the digit string back to an amount; "1250" with the red flag set gives -12.50.
        /// Only ForeignCell returns a foreign value with sign and rate.
        /// </summary>
        private FiscalControlValue GetValue()
        {
            if (ControlType == FiscalControlType.ForeignCell)
            {
                return new FiscalControlValue(GetValue(Text, IsRedWord), ForeignSign, GetRate());
            }

            return new FiscalControlValue(GetValue(Text, IsRedWord));
        }

        private decimal? GetRate()
        {
            // While editing, the rate is read from the live rate box rather than the stored field.
            if (!IsEditing)
            {
                return Rate;
            }
            return GetRate(RateBox.Text);
        }

        private decimal? GetRate(string text)
        {
            decimal d;
            if (decimal.TryParse(text, out d))
            {
                return d;
            }

            return null;
        }

        /// <summary>
        /// Divides by 100 to restore the two fractional places and applies the sign: "346" with
        /// isRed gives -3.46. Empty text gives 0, and unparseable text throws
        /// InvalidOperationException.
        /// </summary>
        private static decimal GetValue(string text, bool isRed)
        {
            int i = isRed ? -1 : 1;
            if (string.IsNullOrEmpty(text))
            {
                return 0m;
            }

            decimal d;
            if (decimal.TryParse(text, out d))
            {
                return i * d / 100m;
            }

            throw new InvalidOperationException();
        }

        public void Refersh()
        {
            if (!IsInitialized)
            {
                return;
            }

            Render();
        }

        private void Render()
        {
            // Every render discards all children, including any rate box from the previous render,
            // and rebuilds them. Borders come first, then the header caption, then the digit
            // cells.
            Canvas.Children.Clear();
            
            RenderBorders();
            RenderHeader();

            if (ControlType == FiscalControlType.ForeignCell)
            {
                RenderForeign();
            }
            else if (ControlType == FiscalControlType.Cell)
            {
                RenderCells(0, Height, InternalText);
            }
            else if (ControlType == FiscalControlType.Header)
            {
                // A Header draws the twelve place names in the lower half under its caption; a
                // TextHeader draws only the full-height caption.
                RenderCells(Height / 2, Height / 2, STR_HeaderText);
            }
        }

        /// <summary>
        /// Digits take the upper half; the sign and rate share the lower half.
        /// </summary>
        private void RenderForeign()
        {
            RenderCells(0, Height / 2, text);
            RenderForeignLine();
            RenderSign();
            RenderRate();
        }

        /// <summary>
        /// The first cell draws the horizontal line between the halves; the second draws a vertical
        /// divider four cells plus 2 in from the left, separating the sign from the rate.
        /// </summary>
        private void RenderForeignLine()
        {
            FiscalControlCell a = new FiscalControlCell();
            a.Width = Width;
            a.Height = Height / 2;
            a.BorderThickness = new Thickness(0, 0, 0, 1);
            a.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");
            Canvas.Children.Add(a);

            FiscalControlCell b = new FiscalControlCell();
            b.Width = (FiscalCellWidth * 4) + 2;
            b.Height = Height / 2;
            b.BorderThickness = new Thickness(0, 0, 1, 0);
            b.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");

            Canvas.Children.Add(b);
            Canvas.SetTop(b, Height / 2);
        }

        private void RenderSign()
        {
            FiscalControlCell signCell = new FiscalControlCell();
            signCell.Width = FiscalCellWidth * 4;
            signCell.Height = Height / 2;
            signCell.BorderThickness = new Thickness(0);
            signCell.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");
            signCell.Text = ForeignSign;

            Canvas.Children.Add(signCell);
            Canvas.SetTop(signCell, Height / 2);
        }

        /// <summary>
        /// The rate sits right of the four-cell sign area. With the default size it starts at 4 ×
        /// 10 + 2 = 42, and its width is 122 - 40 - 2 = 80.
        /// </summary>
        private void RenderRate()
        {
            if (isEditing && ControlType == FiscalControlType.ForeignCell)
            {
                TextBox textBox = new TextBox();
                textBox.Width = Width - (FiscalCellWidth * 4) - 2;
                textBox.Height = Height / 2;
                textBox.BorderThickness = new Thickness(0);
                textBox.Padding = new Thickness(0);
                textBox.Text = this.Rate == null ? string.Empty : this.Rate.ToString();
                textBox.FontSize = 10;
                textBox.TextAlignment = TextAlignment.Left;
                textBox.Foreground = ColorUtils.CreateSolidColorBrush("Blue");

                // Focus on the rate box sets IsEditingForeign, which stops digit cells from
                // showing the caret and redirects key handling in ForeignCellKeyDown.
                textBox.GotFocus += (sender, e) =>
                {
                    this.IsEditingForeign = true;
                };

                textBox.LostFocus += (sender, e) =>
                {
                    this.IsEditingForeign = false;
                };

                // Each edit reparses the rate; text that does not parse stores null.
                textBox.TextChanged += (sender, e) =>
                {
                    this.Rate = GetRate(textBox.Text);
                };

                // Each editing render creates a new box and replaces RateBox, so it always refers
                // to the box currently on the canvas.
                this.RateBox = textBox;

                Canvas.Children.Add(textBox);
                Canvas.SetTop(textBox, Height / 2);
                Canvas.SetLeft(textBox, FiscalCellWidth * 4 + 2);
            }
            else
            {
                FiscalControlCell rateCell = new FiscalControlCell();
                rateCell.Width = Width - (FiscalCellWidth * 4) - 2;
                rateCell.Height = Height / 2;
                rateCell.BorderThickness = new Thickness(0);
                rateCell.Foreground = ColorUtils.CreateSolidColorBrush("Blue");
                rateCell.Text = this.Rate == null ? string.Empty : this.Rate.ToString();
                rateCell.TextAlignment = TextAlignment.Left;

                Canvas.Children.Add(rateCell);
                Canvas.SetTop(rateCell, Height / 2);
                Canvas.SetLeft(rateCell, FiscalCellWidth * 4 + 2);
            }
        }

        private void RenderBorders()
        {
            FiscalControlCell cell = new FiscalControlCell();
            cell.Width = Width;
            cell.Height = Height;
            cell.BorderThickness = new Thickness(1, 0, 1, 0);
            cell.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");

            cell.Text = string.Empty;

            Canvas.Children.Add(cell);
        }

        private void RenderHeader()
        {
            if (!IsHeader)
            {
                return;
            }

            FiscalControlCell headerCell = new FiscalControlCell();
            headerCell.Width = Width;
            headerCell.BorderBrush = ColorUtils.CreateSolidColorBrush("Black");
            headerCell.Foreground = ColorUtils.CreateSolidColorBrush("Black");
            headerCell.Text = this.Text;
            headerCell.Height = Height / 2;
            headerCell.BorderThickness = new Thickness(0, 0, 0, 1);

            if (ControlType == FiscalControlType.TextHeader)
            {
                headerCell.Height = Height;
                headerCell.BorderThickness = new Thickness(0);
            }

            Canvas.Children.Add(headerCell);
        }

        private void RenderCells(double top, double height, string text)
        {
            // i is the right-based index, so the loop fills cells from right to left. With the
            // default size, i = 0 sits at 122 - 1 - 10 = 111, and i = 11 sits at 1.
            for (int i = 0; i < INT_MaxCellCount; i++)
            {
                string cellText = GetCellText(text, i);
                FiscalControlCell cell = new FiscalControlCell();
                cell.Width = FiscalCellWidth;
                cell.Height = height;
                cell.Text = cellText;
                cell.BorderBrush = GetBorderBrush(i);
                cell.BorderThickness = new Thickness(DBL_CellLineThinkness, 0, 0, 0);
                cell.Foreground = FiscalCellColor;

                cell.IsEditing = GetCellIsEditing(i);

                cell.RightIndex = i;
                // Clicks move the caret only in edit mode, jumping it to the clicked cell.
                cell.MouseLeftButtonDown += (sender, e) =>
                {
                    if (!IsEditing)
                    {
                        return;
                    }
                    EditingIndex = (sender as FiscalControlCell).RightIndex;

                    Refersh();
                };

                Canvas.Children.Add(cell);
                Canvas.SetTop(cell, top);
                Canvas.SetLeft(cell, GetCellLeft(i));
            }
        }

        /// <summary>
        /// No digit cell shows the caret while the rate box has focus.
        /// </summary>
        private bool GetCellIsEditing(int rightIndex)
        {
            if (IsEditingForeign)
            {
                return false;
            }

            return IsEditing & rightIndex == EditingIndex;
        }

        /// <summary>
        /// This colours each cell's left border. rightIndex 1 gives the red line between units and
        /// the fractional digits. rightIndex 4, 7 and 10 give green lines after each group of three
        /// integer digits.
        /// </summary>
        private Brush GetBorderBrush(int rightIndex)
        {
            if (rightIndex == 1)
            {
                return ColorUtils.CreateSolidColorBrush("Red");
            }
            else if ((rightIndex - 1) % 3 == 0)
            {
                return ColorUtils.CreateSolidColorBrush("Green");
            }
            else if (ControlType == FiscalControlType.Header)
            {
                return ColorUtils.CreateSolidColorBrush("Black");
            }
            return ColorUtils.CreateSolidColorBrush("Gray");
        }

        /// <summary>
        /// Reads from the right: for "346", rightIndex 0 gives "6", rightIndex 2 gives "3", and
        /// rightIndex 3 or above gives empty.
        /// </summary>
        private static string GetCellText(string text, int rightIndex)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            if (rightIndex >= text.Length)
            {
                return string.Empty;
            }

            return text.Substring(GetLeftIndex(text.Length, rightIndex), 1);
        }

        private double GetCellLeft(int rightIndex)
        {
            // The 1 subtracted keeps the rightmost cell clear of the right border.
            return Width - 1 - (FiscalCellWidth * (rightIndex + 1));
        }

        private static int GetLeftIndex(int length, int rightIndex)
        {
            return length - 1 - rightIndex;
        }

        private bool IsZeroText(string text)
        {
            // True for empty or all-zero strings such as "000"; false for "100".
            return string.IsNullOrEmpty(text) || (text.Replace("0", "") == string.Empty);
        }

        private void FiscalControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored unless in edit mode. Foreign cells first check whether the rate box
            // has focus.
            if (!IsEditing)
            {
                return;
            }

            if (!IsForeignCell)
            {
                NormalCellKeyDown(sender, e);
            }
            else
            {
                ForeignCellKeyDown(sender, e);
            }
        }

        private void ForeignCellKeyDown(object sender, KeyEventArgs e)
        {
            // While the rate box has focus, only Up is handled here, returning focus to the
            // digits; every other key is left to the box.
            if (IsEditingForeign)
            {
                if (e.Key == Key.Up)
                {
                    this.Focus();
                    e.Handled = true;
                    return;
                }
                return;
            }

            // Down moves focus into the rate box, which exists whenever an initialized foreign
            // cell is in edit mode.
            if (e.Key == Key.Down)
            {
                RateBox.Focus();
                e.Handled = true;
                return;
            }

            NormalCellKeyDown(sender, e);
        }

        private void NormalCellKeyDown(object sender, KeyEventArgs e)
        {
            // +
            if (e.Key == Key.Left)
            {
                IncrementEditingIndex(e);
            }
            // -
            else if (e.Key == Key.Right)
            {
                DecrementEditingIndex(e);
            }
            // delete
            else if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                DeleteEditingIndex(e);
            }
            else
            {
                // Keys that map to no character are ignored. '-' flips the sign without touching
                // the digits.
                char? c = KeyboardUtils.KeyToChar(e);
                if (c == null)
                {
                    return;
                }

                if (c.Value == '-')
                {
                    IsRedWord = !IsRedWord;
                }
                else if (c.Value >= '0' && c.Value <= '9')
                {
                    InsertEditingIndex(e, c.Value);
                }
            }
        }

        private void IncrementEditingIndex(KeyEventArgs e)
        {
            // The caret cannot move past the leftmost existing digit; for "346" the highest index
            // is 2.
            if (EditingIndex < InternalText.Length - 1)
            {
                EditingIndex += 1;
                e.Handled = true;

                Render();
            }
        }

        private void DecrementEditingIndex(KeyEventArgs e)
        {
            // Stops at rightIndex 0, the last fractional digit.
            if (EditingIndex < InternalText.Length && EditingIndex > 0)
            {
                EditingIndex -= 1;
                e.Handled = true;

                Render();
            }
        }

        private void DeleteEditingIndex(KeyEventArgs e)
        {
            string curText = InternalText;
            // The fractional digits, and the units digit when only three digits remain, are zeroed
            // rather than removed, so the two implied fractional places survive.
            if (EditingIndex < 2 || (EditingIndex == 2 && curText.Length == 3))
            {
                InternalText = ReplaceIndexChar(curText, EditingIndex, '0');
                e.Handled = true;
                return;
            }

            int curIndex = EditingIndex;
            if (curIndex >= curText.Length)
            {
                return;
            }
            // Deleting the leftmost digit moves the caret one place right so it stays on a digit.
            // For example, "12346" with the caret at 4 becomes "2346" with the caret at 3.
            if (EditingIndex == curText.Length - 1)
            {
                EditingIndex -= 1;
            }
            InternalText = curText.Remove(GetLeftIndex(curText.Length, curIndex), 1);
            e.Handled = true;
        }

        private void InsertEditingIndex(KeyEventArgs e, char c)
        {
            string curText = InternalText;
            int curIndex = EditingIndex;
            int textLength = curText.Length;

            // Typing on a fractional digit overwrites it and moves the caret to the last
            // fractional digit.
            if (curIndex < 2)
            {
                EditingIndex = 0;
                InternalText = ReplaceIndexChar(curText, curIndex, c);
                e.Handled = true;
                return;
            }

            // A leading zero in the units place is overwritten instead of having a digit inserted
            // before it.
            if (curIndex == 2 && curText.Length == 3 && curText[0] == '0')
            {
                InternalText = ReplaceIndexChar(curText, curIndex, c);
                e.Handled = true;
                return;
            }

            // At twelve digits every cell is full, so further digits are dropped.
            if (textLength >= INT_MaxCellCount)
            {
                return;
            }

            // The new digit takes the caret's place, and the digits from the caret leftward move
            // up one place: "346" with the caret at 2, typing 5, gives "3546". Clamping to -1
            // makes a caret beyond the leftmost digit prepend the digit.
            int leftIndex = Math.Max(GetLeftIndex(textLength, curIndex), -1);
            InternalText = curText.Insert(leftIndex + 1, c.ToString());
            e.Handled = true;
        }

        /// <summary>
        /// Converts the right-based index to a left position; "346" with rightIndex 0 and '9' gives
        /// "349". rightIndex must be below the text length.
        /// </summary>
        private string ReplaceIndexChar(string text,int rightIndex, char c)
        {
            int length = text.Length;
            int leftIndex = GetLeftIndex(length, rightIndex);
            char[] ca = text.ToCharArray();
            ca[leftIndex] = c;
            return new string(ca);
        }
    }
}
