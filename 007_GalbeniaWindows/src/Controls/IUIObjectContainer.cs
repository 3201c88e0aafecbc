/*
 * Looks up a contained object by name, returning it as an object.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 包含按名称查找的界面对象（如菜单项、列）的控件
    /// </summary>
    public interface IUIObjectContainer {
        object FindUIObjectByName(string name);
    }
}
