/*
 * One method that runs an action by name, passing an ActionExecuteParam.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 自定义的动作执行器
    /// </summary>
    public interface IActionExecutor {
        void ExecuteAction(string actionName, ActionExecuteParam executeParam);
    }
}
