/*
 * Builds a TextEdit editor for each edited cell from the column's length, byte-length, filter and
 * character-kind settings, and forwards the editor's Enter key to the column's own EnterPress
 * event so that handlers can cancel it. Grid display text is flattened to one line unless
 * Multiline is set, while hint and report text keep their line breaks.
 */
using System;
using System.Windows;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 显示文本和文本编辑控件（<see cref="TextEdit"/>）的列。
    /// </summary>
    /// <seealso cref="Column"/>
    public class TextColumn : TextEditColumnBase {
        /// <summary>
        /// 创建编辑控件。
        /// </summary>
        protected override EditBase CreateEditingControl() {
            // A new editor is built on each call, and the settings are copied at that moment, so
            // changing MaxLength or similar later does not affect an editor that already exists.
            TextEdit newEdit = new TextEdit() {
                MaxLength = MaxLength,
                MaxByteLength = MaxByteLength,
                FilterChars = FilterChars,
                CharsKind = this.CharsKind,
            };
            // The column handles the editor's Enter key so it can raise its own EnterPress event
            // with the column as the sender.
            newEdit.EnterPress += DoEnterPress;
            return newEdit;
        }

        /// <summary>
        /// 获取或设置一个值，用于指定文本列是否可以输入多行文本。
        /// </summary>
        public bool Multiline {
            get;
            set;
        }

        /// <summary>
        /// 显示(Grid)文本的格式。
        /// </summary>
        protected override string DoGetDisplayText(object value) {
            var text = base.DoGetDisplayText(value);
            // When Multiline is false, line breaks are swapped for spaces, so "a\r\nb" is shown as
            // "a  b".
            return Multiline ? text : TrimLine(text);
        }

        private static string TrimLine(string text) {
            // "\r\n" must be replaced first so a Windows line break becomes two spaces; replacing
            // "\n" first would turn "a\r\nb" into "a    b".
            return text.Replace("\r\n", "  ").Replace("\n", "  ").Replace("\r", "  ");
        }

        /// <summary>
        /// 显示Hint文本的格式
        /// </summary>
        protected override string DoGetHintText(object value) {
            // This calls the base formatting, not this class's override, so TrimLine is skipped
            // and hints keep their line breaks even when Multiline is false.
            return base.DoGetDisplayText(value);
        }

        /// <summary>
        /// 报表文本的格式。
        /// </summary>
        protected override string DoGetReportText(object value) {
            // Like the hint text, report text bypasses TrimLine and keeps its line breaks.
            return base.DoGetDisplayText(value);
        }

        /// <summary>
        /// 发生在按下回车键后。
        /// </summary>
        public event EventHandler<TextColumnEnterPressEventArgs> EnterPress;

        private void DoEnterPress(object sender, EnterPressEventArgs e) {
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null handler.
            var handler = EnterPress;
            if (handler != null) {
                // If the sender is not a TextEdit, the event args carry null.
                var args = new TextColumnEnterPressEventArgs(sender as TextEdit);
                handler(this, args);
                // The handlers' Cancel choice goes back to the editor's args; when there are no
                // subscribers, e.Cancel is left as it was.
                e.Cancel = args.Cancel;
            }
        }

	    /// <summary>
	    /// 获取或设置编辑器允许输入的字符类型。
	    /// 参见<code>CharsKind</code>的属性
	    /// </summary>
		public CharsKind CharsKind { get; set; }
    }
}
