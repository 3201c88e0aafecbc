/*
 * Contract for a drop-down button whose caption can be replaced.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 带下拉菜单的按钮：报表动作按所选的执行方式刷新它的文字。
    /// </summary>
    public interface IDropDownButton
    {
        void RefreshText(string text);
    }
}
