/*
 * Declares only a settable read-only flag for text input controls.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 文本输入类控件
    /// </summary>
    public interface ITextEditControl {
        bool IsReadOnly { get; set; }
    }
}
