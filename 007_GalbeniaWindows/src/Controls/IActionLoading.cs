/*
 * Single parameterless callback for actions, with no arguments and no return value.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 在动作创建后、执行前得到通知的动作
    /// </summary>
    public interface IActionLoading {
        void DoActionLoading();
    }
}
