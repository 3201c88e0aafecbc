/*
 * Event argument raised when a selector editor's button is clicked. It carries only that editor,
 * set once by an internal constructor and read through Edit.
 */
using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 参照编辑器按钮单击事件参数。
    /// </summary>
    public sealed class SelectorButtonClickEventArgs : EventArgs
    {
        private SelectorEdit edit;

        /// <summary>
        /// 构造器。
        /// </summary>
        internal SelectorButtonClickEventArgs(SelectorEdit edit)
        {
            this.edit = edit;
        }

        /// <summary>
        /// 参照编辑器。
        /// </summary>
        public SelectorEdit Edit
        {
            get
            {
                return this.edit;
            }
        }
    }
}
