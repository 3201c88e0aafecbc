using System;
using System.Windows.Input;

namespace Galbenia.Windows.Controls {
    /// <summary>表示 IGalbeniaTextBox KeyPress 事件的数据。</summary>
    public sealed class KeyPressEventArgs : EventArgs {
        /// <summary>
        /// The wrapped key event is kept so that Handled reads and writes straight through to it.
        /// </summary>
        private KeyEventArgs e;
        private char ch;

        /// <summary>初始化 KeyPressEventArgs 类的新实例。</summary>
        internal KeyPressEventArgs(KeyEventArgs e, char ch) {
            this.e = e;
            this.ch = ch;
        }

        /// <summary>获取与按下的键对应的字符。 返回按下的键的 System.Char 字符。 默认值是按键的字符表示形式。</summary>
        public Char Char {
            get {
                return ch;
            }
        }

        /// <summary>获取或设置一个值，该值指示事件是否已经被此方法之外的代码处理。 如果该事件是由此方法之外的代码进行处理的，则为 true；否则，为 false。 默认值是 false。</summary>
        public Boolean Handled {
            get {
                return e.Handled;
            }
            set {
                // Marking this event handled also marks the original KeyEventArgs handled, so the
                // key press stops there too.
                e.Handled = value;
            }
        }
    }
}
