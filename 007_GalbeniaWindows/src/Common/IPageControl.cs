/*
 * Contract exposing a readable and writable selected tab page.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 页面控件(含选项卡页)
    /// </summary>
    public interface IPageControl {
        ITabPage SelectedTab { get; set; }
    }
}
