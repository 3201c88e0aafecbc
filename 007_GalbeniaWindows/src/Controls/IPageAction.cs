/*
 * Combines IAction and IActionEx and adds a read-only Form for the page.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 页面动作
    /// </summary>
    public interface IPageAction : IAction, IActionEx {
        Form Form { get; }
    }
}
