/*
 * Cancelable argument for a selector editor's double-click, carrying only the editor.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器双击事件参数。
    /// </summary>
    public sealed class SelectorDoubleClickEventArgs : SelectorCancelEventArgs
    {
        internal SelectorDoubleClickEventArgs(SelectorEdit edit)
            : base(edit)
        {
        }
    }
}
