/*
 * One method that answers, by action name, whether that action may execute.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 动作的执行权限
    /// </summary>
    public interface IActionPermitProvider {
        bool GetCanExecute(string actionName);
    }
}
