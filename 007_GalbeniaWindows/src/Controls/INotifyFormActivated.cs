/*
 * Single parameterless callback, called with no arguments and returning nothing.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 窗体激活时得到通知的控件
    /// </summary>
    public interface INotifyFormActivated {
        void DoFormActivated();
    }
}
