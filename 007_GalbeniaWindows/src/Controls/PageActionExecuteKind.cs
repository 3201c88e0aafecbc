/*
 * Enumerates the four ways a page action can run; nothing here gives their behaviour.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 页面动作的执行方式
    /// </summary>
    public enum PageActionExecuteKind {
        ExecuteMDI,
        ExecuteMDITargetDefault,
        ExecuteModal,
        ExecuteModaless
    }
}
