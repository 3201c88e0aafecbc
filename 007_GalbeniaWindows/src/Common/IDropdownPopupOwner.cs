/*
 * Contract for a popup owner: it builds the popup's content element and handles closing.
 */
using System.Windows;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 下拉弹出框的所有者
    /// </summary>
    public interface IDropdownPopupOwner {
        FrameworkElement CreatePopupChildInternal();

        void CloseUpInternal();
    }
}
