/*
 * Single parameterless callback, called with no arguments and returning nothing.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 窗体拖动后得到通知的控件
    /// </summary>
    public interface INotifyFormDragged {
        void DoFormDragged();
    }
}
