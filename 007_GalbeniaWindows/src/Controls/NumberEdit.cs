/*
 * Numeric text box with an optional calculator drop-down. The calculator popup is built on its
 * first opening and is reached through the calculator icon or the Space key. While the popup is
 * open, keys are routed to the calculator and its display is mirrored into the box. On closing,
 * the result is checked against the number type and range, then either committed or replaced by
 * the old value. Number-type settings come from a configuration passed to SetConfigData: the entry
 * matching TypeName picks format, digits, rounding and precision, which ConfigNumbeColumnFormat
 * turns into scale, digit and thousand-separator settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 数值编辑框
    /// </summary>
    public class NumberEdit
        : NumberEditBase, IDropdownPopupOwner {

        #region NumberEdit

        /// <summary>
        /// NumberEdit
        /// </summary>
        public NumberEdit() {
            DefaultStyleKey = typeof( NumberEdit );
        }

        #endregion

        #region NumberFormat

        /// <summary>
        /// Number显示格式
        /// </summary>
        public XWNumberFormatForNE NumberFormat { get; set; }

        #endregion

        #region DisplayThousandSeperator

        private bool displayThousandSeperator;

        /// <summary>
        /// 是否显示千分位
        /// </summary>
        public bool DisplayThousandSeperator {
            get {
                return displayThousandSeperator;
            }
            set {
                displayThousandSeperator = value;
            }
        }

        #endregion

        #region DisplayEmptyForZero

        private bool displayEmptyForZero;

        /// <summary>
        /// 零值是否显示为空
        /// </summary>
        public bool DisplayEmptyForZero {
            get {
                return displayEmptyForZero;
            }
            set {
                displayEmptyForZero = value;
            }
        }

        #endregion

        #region TypeName

        private string typeName;

        /// <summary>
        /// Number类型名称，"Type1"到"Type9"、"Unit1"和"Unit2"
        /// </summary>
        public string TypeName {
            get {
                return typeName;
            }
            set {
                // A new name re-applies the configuration at once, but only after SetConfigData
                // has run; otherwise the name is only stored and is used when Initialize finds a
                // configuration.
                if ( typeName != value ) {
                    typeName = value;
                    if ( serverInfo != null )
                        ApplyNumberConfig( serverInfo.GetValue<HashObject>( "numberConfigs" ) );
                } else
                    typeName = value;
            }
        }

        #endregion

        #region CaclulateExpression

        /// <summary>
        /// 计算器表达式
        /// </summary>
        internal bool CaclulateExpression {
            get {
                return base.CaclulateExpression;
            }
            set {
                base.CaclulateExpression = value;
            }
        }

        #endregion;

        #region Initialize

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            // 初始化下拉图标
            if ( ShowCalculator ) {
                // The icon is wired only when ShowCalculator is true at initialization; turning it
                // on later does not add the click handler.
                System.Windows.Controls.Image calcIcon = GetTemplateChild( "CalcIcon" ) as System.Windows.Controls.Image;
                if ( calcIcon != null ) {
                    //设置图片,避免XAML中的图片链接问题
                    calcIcon.Source = UIUtils.GetImageSource( typeof( NumberEdit ), "Themes/Icons/calc.png" );
                    calcIcon.MouseLeftButtonDown += OnIconMouseButtonDown;
                }
            }

            // Configuration applies here only if SetConfigData ran before initialization.
            // Afterwards, text that parses as a decimal is redrawn so it picks up the new format;
            // empty or unparsable text is left as it is.
            if ( serverInfo != null ) {
                ApplyNumberConfig( serverInfo.GetValue<HashObject>( "numberConfigs" ) );
                decimal value = 0;
                // 设置Text
                if ( !string.IsNullOrEmpty( Text ) && decimal.TryParse( Text, out value ) )
                    RefreshText( value );
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose() {
            // The popup exists only if the calculator has been opened at least once.
            if ( dropDownPopup != null ) {
                dropDownPopup.Dispose();
            }
            base.Dispose();
        }

        #endregion;

        #region ShowCalculator

        /// <summary>
        /// 是否显示计算器
        /// </summary>
        public bool ShowCalculator {
            get {
                return showCalculator;
            }
            set {
                showCalculator = value;
            }
        }

        #endregion

        #region OnMouseEnter

        /// <summary>
        /// 当鼠标进入控件时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter( MouseEventArgs e ) {
            base.OnMouseEnter( e );

            ChangeVisualState( true );
        }

        #endregion

        #region OnMouseLeave

        /// <summary>
        /// 当鼠标离开控件时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave( MouseEventArgs e ) {
            base.OnMouseLeave( e );

            ChangeVisualState( false );
        }

        #endregion

        #region OnIconMouseButtonDown

        /// <summary>
        /// 鼠标左键在图标上按下时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIconMouseButtonDown( object sender, MouseButtonEventArgs e ) {
            // Clicks are ignored while the box is disabled, read-only or showing replacement text.
            if ( CanDropDown() ) {
                // 可以下拉
                ToggleDroppedDown();
            }
        }

        #endregion

        #region ChangeVisualState

        /// <summary>
        /// 根据鼠标情况以及下拉状态，改变部分Visual State的状态
        /// </summary>
        /// <param name="isMouseOver">鼠标是否滑过控件</param>
        private void ChangeVisualState( bool isMouseOver ) {
            if ( !ShowCalculator )
                return;
            // The icon shows its hover state only while a drop-down is possible and the mouse is
            // over the box or the popup is open. For example, leaving the box while the calculator
            // is open keeps "MouseOver", and a read-only box stays "Normal".
            string state = ( ( CanDropDown() && ( isMouseOver || IsDroppedDown ) ) ? "MouseOver" : "Normal" );

            // 改变状态
            VisualStateManager.GoToState( this, state, true );
        }

        #endregion

        private bool isDroppedDown;

        private DropdownPopup dropDownPopup;

        private Galbenia.Windows.Controls.Primitives.Calculator calculator;


        private bool showCalculator = true;

        #region CanDropDown

        /// <summary>
        /// 是否可以下拉菜单
        /// </summary>
        /// <returns></returns>
        private bool CanDropDown() {
            // Shared gate for the icon click, the visual state and DoDropDown.
            return IsEnabled && !IsReadOnly && string.IsNullOrEmpty( ReplaceText );
        }

        #endregion

        #region ToggleDroppedDown

        /// <summary>
        /// 交替显示/下拉菜单
        /// </summary>
        private void ToggleDroppedDown() {
            IsDroppedDown = !IsDroppedDown;
        }

        #endregion

        #region DoGetIsDroppedDown

        internal protected override bool DoGetIsDroppedDown() {
            return IsDroppedDown;
        }

        #endregion;

        #region IsDroppedDown

        /// <summary>
        /// 是否显示下拉菜单
        /// </summary>
        public bool IsDroppedDown {
            get {
                return isDroppedDown;
            }
            set {
                // The field is updated before the popup opens or closes, so DoDropDown and
                // DoCloseUp already see the new state. For example, ChangeState(false) in
                // DoCloseUp yields "Normal" because IsDroppedDown is already false.
                if ( isDroppedDown != value ) {
                    isDroppedDown = value;

                    if ( value ) {
                        DoDropDown();
                    } else {
                        DoCloseUp();
                    }
                }
            }
        }

        #endregion

        #region DoLostFocus

        protected override void DoLostFocus( RoutedEventArgs e ) {
            // While the calculator is open, losing focus does not run the base lost-focus
            // handling.
            if ( IsDroppedDown ) {
                return;
            }
            base.DoLostFocus( e );
        }

        #endregion;

        #region ChangeState

        private void ChangeState( bool isDroppedDown ) {
            ChangeVisualState( isDroppedDown );
        }

        #endregion;

        #region DoDropDown

        /// <summary>
        /// 弹出下拉窗口
        /// </summary>
        private void DoDropDown() {
            // 判断是否可以弹出下拉窗口
            if ( !CanDropDown() ) {
                return;
            }

            // Passes true as the mouse-over flag, so the icon shows "MouseOver" for as long as the
            // popup is open.
            ChangeState( true );

            // Created on the first drop-down only: a Popup is added to the template's "Root" grid
            // and wrapped in a DropdownPopup, and later openings reuse it.
            if ( dropDownPopup == null ) {
                Grid root = ( Grid )GetTemplateChild( "Root" );

                Popup popup = new Popup();
                root.Children.Add( popup );
                dropDownPopup = new DropdownPopup( this, popup );
            }
            dropDownPopup.Open();
            // calculator is assigned only in CreatePopupChildInternal, so this line needs the
            // popup child to exist once Open returns. The calculator then starts from the box's
            // current decimal.
            calculator.Value = this.Decimal;
            dropDownPopup.Arrange();
            // The caret moves to the end of the text and the box keeps focus, so key presses keep
            // reaching DoKeyDown, which forwards them to the calculator.
            SelectionStart = Text.Length;
            Focus( true );
        }

        #endregion;

        #region DoCloseUp

        /// <summary>
        /// 收回下拉窗口
        /// </summary>
        private void DoCloseUp() {
            if ( dropDownPopup != null ) {
                dropDownPopup.Close();

                ChangeState( false );

                // 检查计算后的值是否发生变化
                decimal? oldValue = value, newValue = calculator.Value;
                // Nothing is committed when the calculator result equals the stored value,
                // including when both are null.
                if ( newValue != oldValue ) {
                    string text = calculator.Text;
                    // 检查计算后的数值是否合法
                    if ( !IsValidNumber( newValue, text ) ) {
                        // 不合法，则提示
                        RefreshText( value );

                        string old = FormatValue( oldValue );
                        text = NumberUtils.Format( newValue, 0, 4 );
                        // The second half of the message depends on whether an old value existed:
                        // it reports the restored old value when there was one, and that the box
                        // was cleared when it was null.
                        string message = string.Format( oldValue.HasValue ? "已恢复原值“{0}”" : "已清除", old );
                        // After the message is dismissed, focus goes to the in-place owner when
                        // the box is hosted in one, and otherwise to the box itself.
                        Common.MessageBox.Show( string.Format( "计算结果“{0}”不符合要求，{1}", text, message ), delegate {
                            if ( InPlaceOwner != null ) {
                                InPlaceOwner.Focus();
                            } else {
                                Focus();
                            }
                        } );
                    } else { // 合法，则设置新值
                        // Null and large decimals skip the round trip. Other results are stored as
                        // the decimal parsed back from FormatValue's text, so the stored value is
                        // the formatted one.
                        if ( newValue != null && !NumberUtils.IsLargeDecimal( newValue.Value ) ) {
                            string str = FormatValue( newValue );
                            newValue = decimal.Parse( str );
                        }
                        value = newValue;
                        isForceChanged = true;
                        RefreshText( value );
                    }
                }
            }
        }

        #endregion;

        #region IsValidNumber

        /// <summary>
        /// 检查输入的字符串是否是合法的数值（符合四则运算、符合数值类型的规定）。
        /// </summary>
        /// <param name="text">要检查的字符串。</param>
        /// <returns></returns>
        private bool IsValidNumber( decimal? value, string text ) {
            // 没有值或者文本表示空
            if ( !value.HasValue || string.IsNullOrEmpty( text ) ) {
                // A null value or empty text counts as valid, which lets the calculator clear the
                // box.
                return true;
            }

            // 不支持科学计数法
            if ( text.IndexOf( 'E' ) > 0 ) {
                // Text with an 'E' after its first character is rejected, so results written in
                // exponent form are refused.
                return false;
            }

            NumberType type = NumberType;

            // 去掉负号
            if ( text[0] == '-' ) {
                // A leading minus fails for the two positive types; for the other types it is
                // stripped before the digit checks.
                if ( type == Windows.Controls.NumberType.PositiveFloat || type == Windows.Controls.NumberType.PositiveInt ) {
                    return false;
                }
                text = text.Substring( 1 );
            }

            // 去掉小数点后的内容
            int index = text.IndexOf( '.' );
            // Only the integer part is kept. For example, "12.5" becomes "12", and ".5" becomes
            // "", which the next check rejects.
            if ( index >= 0 ) {
                text = text.Substring( 0, index );
            }

            // 整数部分为空则是非法的数值
            int count = text.Length;
            if ( count == 0 ) {
                return false;
            }

            // Each bound is checked only when it is set and differs from the other bound. With
            // MinValue 0 and MaxValue 100, a result of 150 fails, while equal bounds such as 5 and
            // 5 enforce no range at all.
            decimal v = value.Value;

            // 大小判断
            if ( MaxValue != null && MaxValue != MinValue ) {
                if ( !( v <= MaxValue.Value ) ) {
                    return false;
                }
            }
            if ( MinValue != null && MinValue != MaxValue ) {
                if ( !( v >= MinValue.Value ) ) {
                    return false;
                }
            }

            return true;
        }

        #endregion;

        #region IDropdownPopupOwner 成员

        FrameworkElement IDropdownPopupOwner.CreatePopupChildInternal() {
            // The calculator is given this box's inner text box and copies its maximum length.
            calculator = new Calculator( textBox );
            calculator.MaxLength = textBox.MaxLength;
            // Change mirrors the calculator's display into the box. Calculated closes the popup,
            // which runs DoCloseUp and commits the result.
            calculator.Change += OnCalculatorChange;
            calculator.Calculated += OnCalculatorCalculated;
            return calculator;
        }

        /// <summary>
        /// 文本改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCalculatorChange( object sender, EventArgs e ) {
            string text = calculator.DisplayText;
            savedText = text;
            // Replacement text, when present, is shown instead of the calculator's display,
            // although the display is still kept in savedText. The caret then moves to the end.
            RefreshText( HasReplaceText ? ReplaceText : text );
            SelectionStart = this.Text.Length;
        }

        /// <summary>
        /// 计算器计算完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCalculatorCalculated( object sender, EventArgs e ) {
            CloseUp();
        }

        /// <summary>
        /// 弹出选择菜单
        /// </summary>
        private void DropDown() {
            IsDroppedDown = true;
        }

        /// <summary>
        /// 收回选择菜单
        /// </summary>
        private void CloseUp() {
            IsDroppedDown = false;
        }

        void IDropdownPopupOwner.CloseUpInternal() {
            CloseUp();
        }

        #endregion

        #region DoKeyDown

        /// <summary>
        /// 当键盘键被按下时
        /// </summary>
        /// <param name="e"></param>
        protected override void DoKeyDown( KeyEventArgs e ) {
            if ( !IsReadOnly ) {
                if ( !IsDroppedDown ) {
                    // 检查修饰键的状态
                    bool isAltDown, isCtrlDown;
                    KeyboardUtils.GetMetaKeyState( out isAltDown, out isCtrlDown );

                    // Space opens the calculator only when neither Alt nor Ctrl is down, the
                    // calculator is enabled and there is no replacement text; the key is then
                    // consumed.
                    if ( e.Key == Key.Space && !isAltDown && !isCtrlDown && ShowCalculator && string.IsNullOrEmpty( ReplaceText ) ) {
                        // 下拉窗口
                        DropDown();
                        e.Handled = true;
                    }
                } else {
                    // Backspace closes the popup, which commits through DoCloseUp; every other key
                    // goes to the calculator.
                    if ( e.Key == Key.Back ) {// 退格键，关闭窗口
                        CloseUp();
                    } else {
                        // 通知计算器处理按键
                        calculator.ProcessCalculatorKey( e );
                    }
                    // Every key is consumed while the popup is open, so the base handling never
                    // edits the text at that time.
                    e.Handled = true;
                }
            }
            // Keys in a read-only box, and keys nothing above handled, fall through to the base
            // handling.
            if ( !e.Handled ) {
                base.DoKeyDown( e );
            }
        }

        #endregion

        #region DoSelectAllOnGotFocus

        /// <summary>
        /// 获得焦点时全选
        /// </summary>
        protected override void DoSelectAllOnGotFocus() {
            // Skipped while the popup is open, so the caret placed at the end by DoDropDown is not
            // replaced by a full selection.
            if ( !IsDroppedDown ) {
                base.DoSelectAllOnGotFocus();
            }
        }

        #endregion

        internal EventHandler<KeyPressEventArgs> KeyPress;
        #region DoKeyPress

        /// <summary>
        /// 当按键发生
        /// </summary>
        /// <param name="e"></param>
        protected override void DoKeyPress( KeyPressEventArgs e ) {
            // Subscribers see the key press only if nothing has handled it yet; the base handling
            // runs in either case.
            if ( !e.Handled && KeyPress != null ) {
                // 通知处理按键
                KeyPress( this, e );
            }
            base.DoKeyPress( e );
        }

        #endregion

        #region OnKeyUp

        protected override void OnKeyUp( KeyEventArgs e ) {
            if ( Text != null ) {
                string txt = Text;
                decimal num = 0;
                // The text is padded before parsing so partial entries count as numbers: ".5" is
                // tried as "0.5", "3." as "3.0", and "-" as "-0".
                if ( txt.StartsWith( "." ) ) {
                    txt = string.Format( "0{0}", txt );
                }
                if ( txt.EndsWith( "." ) ) {
                    txt = string.Format( "{0}0", txt );
                }
                if ( txt.StartsWith( "-" ) ) {
                    txt = string.Format( "{0}0", txt );
                }
                // Outside expression mode, text that still fails to parse as a decimal is cleared
                // when the key is released; for example, "1a" becomes empty.
                if ( !CaclulateExpression && !decimal.TryParse( txt, out num ) ) {
                    Text = string.Empty;
                }
            }
            base.OnKeyUp( e );
        }

        #endregion

        #region BindNumberConfig

        private IHashObject serverInfo;

        public void SetConfigData( IHashObject serverInfo ) {
            // A null argument is replaced by an empty HashObject, so after this call serverInfo is
            // not null and both Initialize and TypeName changes go on to call ApplyNumberConfig.
            this.serverInfo = serverInfo == null ? new HashObject() : serverInfo;
        }

        #endregion;

        #region ApplyNumberConfig

        /// <summary>
        /// 应用Number类型名称
        /// </summary>
        internal void ApplyNumberConfig( IHashObject data ) {
            if ( data == null )
                return;
            // The starting values are the current format and digit count, using DecimalScale when
            // DecimalDigits is 0. They are applied unchanged when no entry matches TypeName.
            int numberFormat = ( int )NumberFormat;
            int digits = ( DecimalDigits == 0 ? DecimalScale : DecimalDigits ); ;
            // Without a TypeName nothing is applied, not even the current format.
            if ( string.IsNullOrEmpty( TypeName ) )
                return;
            // Entries are looked up by the lower-cased type name, so "Type1" and "TYPE1" both look
            // up "type1".
            if ( data.ContainsKey( TypeName.ToLower() ) ) {
                IHashObject info = ( HashObject )data[TypeName.ToLower()];
                numberFormat = info.GetValue<int>( "NumberFormat" );
                digits = info.GetValue<int>( "Digits" );
                NumberRoundMode roundMode = info.GetValue<NumberRoundMode>( "RoundMode", default( NumberRoundMode ) );
                int decimalPrecision = info.GetValue<int>( "DecimalPrecision" );
                // A DecimalPrecision of 0 or less leaves the current precision in place.
                if ( decimalPrecision > 0 )
                    DecimalPrecision = decimalPrecision;
                // Zero digits forces an integer type: PositiveFloat becomes PositiveInt, and every
                // type other than PositiveInt becomes Int.
                if ( digits == 0 ) {
                    // 正实数 = 》正整数
                    if ( this.NumberType == NumberType.PositiveFloat )
                        this.NumberType = NumberType.PositiveInt;
                    // 其他=》整数
                    if ( ( this.NumberType != NumberType.PositiveInt ) )
                        this.NumberType = NumberType.Int;
                }
                // The round mode falls back to the enum's default value when the entry has none.
                RoundMode = roundMode;
            }
            ConfigNumbeColumnFormat( ( XWNumberFormatForNE )numberFormat, digits, true );
        }

        internal void ConfigNumbeColumnFormat( XWNumberFormatForNE format, int digits, bool isfreshContent ) {
            IHashObject formatInfo = new HashObject();
            NumberFormat = format;
            // Each format maps to a scale, a digit count and a thousand-separator flag. With
            // digits 3, Normal and UpperCase give 3, 0, off; ZeroPostfix gives 3, 3, off;
            // Semicolon gives 3, 3, on; Account ignores digits and gives 2, 2, on.
            switch ( format ) {
                case XWNumberFormatForNE.Normal:
                    formatInfo = GetXWNumberFormatInfo( digits, 0, false, XWNumberFormatForNE.Normal );
                    break;
                case XWNumberFormatForNE.Account:
                    formatInfo = GetXWNumberFormatInfo( 2, 2, true, XWNumberFormatForNE.Account );
                    break;
                case XWNumberFormatForNE.ZeroPostfix:
                    formatInfo = GetXWNumberFormatInfo( digits, digits, false, XWNumberFormatForNE.ZeroPostfix );
                    break;
                case XWNumberFormatForNE.UpperCase:
                    formatInfo = GetXWNumberFormatInfo( digits, 0, false, XWNumberFormatForNE.UpperCase );
                    break;
                case XWNumberFormatForNE.Semicolon:
                    formatInfo = GetXWNumberFormatInfo( digits, digits, true, XWNumberFormatForNE.Semicolon );
                    break;
            }
            // For a format outside these cases, formatInfo is still the empty HashObject created
            // above.
            ApplyNumberType( formatInfo );
        }
        #endregion;

        #region GetXWNumberFormatInfo

        private IHashObject GetXWNumberFormatInfo( int decimalScale, int decimalDigits, bool displayThousandSeperator, XWNumberFormatForNE format ) {
            IHashObject formatInfo = new HashObject();
            formatInfo["DecimalScale"] = decimalScale;
            formatInfo["DecimalDigits"] = decimalDigits;
            formatInfo["DisplayThousandSeperator"] = displayThousandSeperator;
            formatInfo["NumberFormat"] = format;
            return formatInfo;
        }

        #endregion;

        #region ApplyNumberType

        /// <summary>
        /// Overwrites all four display settings from the dictionary, setting NumberFormat a second
        /// time.
        /// </summary>
        internal void ApplyNumberType( IHashObject info ) {
            DecimalScale = info.GetValue<int>( "DecimalScale" );
            DecimalDigits = info.GetValue<int>( "DecimalDigits" );
            DisplayThousandSeperator = info.GetValue<bool>( "DisplayThousandSeperator" );
            NumberFormat = info.GetValue<XWNumberFormatForNE>( "NumberFormat" );
        }
        #endregion;
    }
}
