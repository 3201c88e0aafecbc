/*
 * Provides a templated control that takes two buttons from its template and turns their clicks
 * into a single IncDec event. IsInc tells which of the two buttons was pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives {
    using Button = System.Windows.Controls.Button;
    using Control = System.Windows.Controls.Control;

    /// <summary>
    /// 提供数据用于 SpinButton 的 IncDec 事件
    /// </summary>
    public sealed class SpinButtonIncDecEventArgs : EventArgs {
        private readonly bool isInc;

        internal SpinButtonIncDecEventArgs(bool isInc) {
            this.isInc = isInc;
        }

        /// <summary>
        /// 指示是否递增
        /// </summary>
        public bool IsInc {
            get { return this.isInc; }
        }
    }

    /// <summary>
	/// 表示自旋按钮
	/// </summary>
    public class SpinButton : Control {
        private Button increaseButton;
        private Button decreaseButton;

        /// <summary>
        /// 初始化 <see cref="SpinButton"/> 类的新实例
        /// </summary>
        public SpinButton()
            : base() {
            DefaultStyleKey = typeof(SpinButton);
        }

        /// <summary>
        /// 处理时机：在应用程序代码或内部进程（例如重新生成布局传递）调用 OnApplyTemplate
        /// 后。在使用当前版本或过去版本重写 OnApplyTemplate 时，通常用于模板化控件的逻辑
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // The template must supply parts named IncreaseButton and DecreaseButton of type
            // Button. A missing part makes the subscription below throw, and a part of another
            // type fails the cast.
            increaseButton = (Button)GetTemplateChild("IncreaseButton");
            decreaseButton = (Button)GetTemplateChild("DecreaseButton");
            increaseButton.Click += OnIncDec;
            decreaseButton.Click += OnIncDec;
        }

        /// <summary>
        /// Detaches the click handlers so the buttons stop calling OnIncDec. The null checks cover
        /// a template that was never applied.
        /// </summary>
        internal void Dispose() {
            if (null != increaseButton) {
                increaseButton.Click -= OnIncDec;
            }
            if (null != decreaseButton) {
                decreaseButton.Click -= OnIncDec;
            }
        }

        private void OnIncDec(object sender, RoutedEventArgs e) {
            EventHandler<SpinButtonIncDecEventArgs> handler = this.IncDec;
            if (null != handler) {
                // IsInc is true only when the sender is the increase button, so any other sender
                // counts as a decrement.
                handler(this, new SpinButtonIncDecEventArgs(sender == increaseButton));
            }
        }

        /// <summary>
        /// 在控件发生递增或递减操作时发生
        /// </summary>
        public event EventHandler<SpinButtonIncDecEventArgs> IncDec;

    }
}
