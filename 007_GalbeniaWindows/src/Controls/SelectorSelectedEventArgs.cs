/*
 * Argument for a selector editor's selection event. Besides the editor and form, it exposes a
 * Cancel flag, a focus-after-Enter flag and a free Tag for selection details.
 */
using System.ComponentModel;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器选中事件参数。
    /// </summary>
    public class SelectorSelectedEventArgs : SelectorEventArgs
    {
        /// <summary>
        /// Cancel reads and writes this supplied object rather than a field of its own, so a
        /// handler setting Cancel changes the caller's CancelEventArgs directly.
        /// </summary>
        private CancelEventArgs e;
        private object tag;
        /// <summary>
        /// Defaults to true; a handler sets it to false to keep focus in the editor.
        /// </summary>
        private bool focusNext = true;

        /// <summary>
        /// 构造器。
        /// </summary>
        internal SelectorSelectedEventArgs(SelectorEdit edit, Form form, CancelEventArgs e)
        {
            this.edit = edit;
            this.form = form;
            this.e = e;
        }

        /// <summary>
        /// 是否取消。
        /// </summary>
        public bool Cancel
        {
            get
            {
                return this.e.Cancel;
            }
            set
            {
                this.e.Cancel = value;
            }
        }

        /// <summary>
        /// 回车之后焦点是否检索到下一个控件。
        /// </summary>
        public bool FocusNext
        {
            get
            {
                return this.focusNext;
            }
            set
            {
                this.focusNext = value;
            }
        }

        /// <summary>
        /// 选择信息。
        /// </summary>
        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }
    }
}
