/*
 * Cancelable argument for a shortcut key pressed in a selector editor, carrying only the editor.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器快捷键按下事件参数。
    /// </summary>
    public sealed class SelectorShortcutPressEventArgs : SelectorCancelEventArgs
    {
        internal SelectorShortcutPressEventArgs(SelectorEdit edit)
            : base(edit)
        {
        }
    }
}
