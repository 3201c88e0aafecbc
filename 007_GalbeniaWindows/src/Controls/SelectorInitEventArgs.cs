/*
 * Cancelable argument for a selector editor's initialisation, carrying only the editor.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器初始化事件参数。
    /// </summary>
    public sealed class SelectorInitEventArgs : SelectorCancelEventArgs
    {
        internal SelectorInitEventArgs(SelectorEdit edit)
            : base(edit)
        {
        }
    }
}
