/*
 * Label variant that draws its text in an InnerTextLabel taken from the template and raises Click
 * when that inner element gets a left mouse press. Initialize wires the click and pushes text and
 * style into the inner label. RefreshStyle applies wrapping, font size and weight to the inner
 * label and copies the control's border settings onto the inner control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 文本标签
    /// </summary>
    public class TextLabel
        : LabelBase {

        #region TextLabel

        /// <summary>
        /// TextLabel
        /// </summary>
        public TextLabel() {
            DefaultStyleKey = typeof( TextLabel );
        }

        #endregion;

        #region Initialize

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            textBox = innerElement as InnerTextLabel;
            // Unlike Label, Click here comes only from presses on the inner text element.
            textBox.MouseLeftButtonDown += TextBox_MouseLeftButtonDown;

            // 刷新文本
            RefreshText();

            // 刷新样式
            RefreshStyle();
        }

        #endregion;

        #region TextBox_MouseLeftButtonDown

        /// <summary>
        /// 点击文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_MouseLeftButtonDown( object sender, MouseButtonEventArgs e ) {
            RaiseClick();
        }

        #endregion;

        #region RefreshContent

        /// <summary>
        /// 刷新文本
        /// </summary>
        protected override void RefreshText() {
            if ( textBox != null ) {
                // Shows DisplayText, so a non-empty ReplaceText replaces the stored text.
                textBox.Text = DisplayText;
            }
        }

        #endregion

        private InnerTextLabel textBox;

        #region RefreshStyle

        /// <summary>
        /// 刷新样式
        /// </summary>
        protected override void RefreshStyle() {
            base.RefreshStyle();

            if ( textBox == null ) {
                return;
            }

            textBox.TextWrapping = ( WordWrap ? TextWrapping.Wrap : TextWrapping.NoWrap );

            if ( FontSize.HasValue ) {
                textBox.FontSize = FontSize.Value;
            }

            textBox.FontWeight = BoldFont ? FontWeights.Bold : FontWeights.Normal;

            // On each style refresh, the control's own BorderBrush and BorderThickness are copied
            // to the inner control.
            innerControl.BorderBrush = BorderBrush;
            innerControl.BorderThickness = BorderThickness;
        }

        #endregion
    }
}
