/*
 * Declares a read-write action name and its ActionExecuteParam, as one pair.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 带名称和执行参数的动作
    /// </summary>
    public interface IActionEx {
        string ActionName { get; set; }

        ActionExecuteParam ExecuteParam { get; set; }
    }
}
