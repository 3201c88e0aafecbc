/*
 * Extension-method wrappers that forward element visibility and hint calls to UIUtils unchanged,
 * plus a Panel helper that tests whether an element is among its direct children.
 */
using System.Windows;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// UIUtils 中元素显示与提示的方法，以扩展方法调用。
    /// </summary>
    internal static class ElementExtensions
    {
        public static void SetElementVisible(this UIElement element, bool value)
        {
            UIUtils.SetElementVisible(element, value);
        }

        public static void SetHint(this DependencyObject element, string hint)
        {
            UIUtils.SetHint(element, hint);
        }

        #region Panel 扩展

        public static bool ContainsChild(this System.Windows.Controls.Panel panel, UIElement child)
        {
            return panel.Children.Contains(child);
        }

        #endregion
    }
}
