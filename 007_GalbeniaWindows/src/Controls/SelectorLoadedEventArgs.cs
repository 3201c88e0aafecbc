/*
 * Argument raised once a selector editor has loaded, holding the editor and its form.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器加载完成后触发。
    /// </summary>
    public class SelectorLoadedEventArgs : SelectorEventArgs
    {
        /// <summary>
        /// The base class has no constructor for these, so its protected fields are filled
        /// directly.
        /// </summary>
        internal SelectorLoadedEventArgs(SelectorEdit edit, Form form)
        {
            this.edit = edit;
            this.form = form;
        }
    }
}
