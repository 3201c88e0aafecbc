/*
 * Shows the label's text in a TextBlock taken from the template's inner element and raises Click
 * on a left mouse press. Initialize takes the TextBlock, pushes the text and style into it, and
 * hooks IsEnabledChanged so the template's DisabledVisualElement follows the enabled state.
 * Dispose removes that hook. The font and color settings from the base class, plus UnderlineFont,
 * all end in RefreshStyle, which copies them onto the TextBlock.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 标签
    /// </summary>
    public class Label
        : LabelBase {

        #region Label

        /// <summary>
        /// 标签
        /// </summary>
        public Label() {
            DefaultStyleKey = typeof( Label );
        }

        #endregion

        #region Initialize

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            // If the inner element is not a TextBlock, this stays null, and RefreshText and
            // RefreshStyle then do nothing.
            textBlock = innerElement as TextBlock;

            // 刷新文本
            RefreshText();

            // 刷新样式
            RefreshStyle();

            IsEnabledChanged += Label_IsEnabledChanged;

            // The changed event fires only on a later change, so a label that starts disabled gets
            // its disabled element set here once.
            if ( !IsEnabled ) {
                DoInitIsEnabled();
            }
        }

        #endregion;

        #region Dispose

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose() {
            // Removed before the base disposal so that the handler added in Initialize no longer
            // runs for this label.
            IsEnabledChanged -= Label_IsEnabledChanged;

            base.Dispose();
        }

        #region DoInitIsEnabled

        /// <summary>
        /// 当设置为false时设状态
        /// </summary>
        private void DoInitIsEnabled() {
            //设置禁用状态
            Common.UIUtils.SetElementVisible( GetTemplateChild( "DisabledVisualElement" ), !IsEnabled );
        }

        #endregion;

        #region Label_IsEnabledChanged

        /// <summary>
        /// 设置IsEable是发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_IsEnabledChanged( object sender, DependencyPropertyChangedEventArgs e ) {
            DoInitIsEnabled();
        }

        #endregion;

        #endregion

        #region OnMouseLeftButtonDown

        /// <summary>
        /// 鼠标左键按下时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e ) {
            // Each left press that reaches this override raises Click after the base handling,
            // whether or not any handler is attached.
            base.OnMouseLeftButtonDown( e );

            // 触发Click事件
            RaiseClick();
        }

        #endregion

        #region RefreshContent

        /// <summary>
        /// 刷新文本
        /// </summary>
        protected override void RefreshText() {
            if ( textBlock != null ) {
                textBlock.Text = DisplayText;
            }
        }

        #endregion

        #region UnderlineFont

        /// <summary>
        /// 加下划线
        /// </summary>
        public bool UnderlineFont {
            get {
                return underlineFont;
            }
            set {
                // Restyles only on a real change, so setting the same value twice does nothing.
                if ( underlineFont != value ) {
                    underlineFont = value;
                    RefreshStyle();
                }
            }
        }

        #endregion

        private TextBlock textBlock;

        private bool underlineFont;

        #region RefreshStyle

        /// <summary>
        /// 刷新样式
        /// </summary>
        protected override void RefreshStyle() {
            if ( textBlock == null ) {
                return;
            }

            textBlock.TextWrapping = ( WordWrap ? TextWrapping.Wrap : TextWrapping.NoWrap );

            if ( FontSize.HasValue ) {
                textBlock.FontSize = FontSize.Value;
            }

            // A null color leaves the current brush in place rather than clearing it, so setting
            // TextColor back to null keeps the last color shown.
            if ( TextColor != null ) {
                textBlock.Foreground = ColorUtils.CreateSolidColorBrush( TextColor );
            }

            if ( BackColor != null ) {
                // The back color goes to the control's own Background, not to the TextBlock.
                Background = ColorUtils.CreateSolidColorBrush( BackColor );
            }

            textBlock.FontWeight = BoldFont ? FontWeights.Bold : FontWeights.Normal;
            // Null removes any underline set by an earlier refresh.
            textBlock.TextDecorations = UnderlineFont ? TextDecorations.Underline : null;
            textBlock.FontFamily = FontFamily;
        }

        #endregion
    }
}
