/*
 * Abstract base that adds a read-only selector editor reference to CancelEventArgs, so handlers
 * can both inspect the editor and set Cancel. The double-click, Enter, init and shortcut arguments
 * derive from it.
 */
using System.ComponentModel;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器取消事件参数类的基类。
    /// </summary>
    public abstract class SelectorCancelEventArgs : CancelEventArgs
    {
        private SelectorEdit edit;

        /// <summary>
        /// 获取选取器编辑器本身。
        /// </summary>
        public SelectorEdit Edit
        {
            get
            {
                return this.edit;
            }
        }

        /// <summary>
        /// 构造器。
        /// </summary>
        internal SelectorCancelEventArgs(SelectorEdit edit)
        {
            this.edit = edit;
        }
    }
}
