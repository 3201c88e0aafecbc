/*
 * Cancelable argument for Enter pressed in a selector editor, adding a FocusNext flag alongside
 * the inherited Cancel.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器回车按下事件参数。
    /// </summary>
    public sealed class SelectorEnterPressEventArgs : SelectorCancelEventArgs
    {
        /// <summary>
        /// Defaults to true; a handler sets it to false to keep focus in the editor after Enter.
        /// </summary>
        private bool focusNext = true;

        /// <summary>
        /// 构造器。
        /// </summary>
        internal SelectorEnterPressEventArgs(SelectorEdit edit)
            : base(edit)
        {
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
    }
}
