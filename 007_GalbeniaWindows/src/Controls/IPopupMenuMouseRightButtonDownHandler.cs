/*
 * Single callback taking the mouse button event arguments of a right-button press as its argument.
 */
using System.Windows.Input;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 弹出菜单显示时处理鼠标右键按下的所有者
    /// </summary>
    public interface IPopupMenuMouseRightButtonDownHandler {
        void DoPopupMenuMouseRightButtonDown(MouseButtonEventArgs e);
    }
}
