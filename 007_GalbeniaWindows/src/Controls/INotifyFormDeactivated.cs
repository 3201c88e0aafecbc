/*
 * Single parameterless callback, called with no arguments and returning nothing.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 窗体失去激活时得到通知的控件
    /// </summary>
    public interface INotifyFormDeactivated {
        void DoFormDeactivated();
    }
}
