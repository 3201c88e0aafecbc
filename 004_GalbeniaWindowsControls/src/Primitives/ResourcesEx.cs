/*
 * Message templates used as exception or error text for tab control and tree view checks; four of
 * them state that a named property is read-only.
 */
namespace Galbenia.Windows.Controls.Primitives
{
    internal static class ResourcesEx
    {
        /// <summary>
        /// The first two messages contain a {0} placeholder, so formatting them needs exactly one
        /// argument.
        /// </summary>
        public const string TabControl_InvalidChild = "无法将类型为“{0}”的对象转换为 System.Windows.Controls.TabItem 类型。";
        public const string TabControl_InvalidIndex = "“{0}”对于属性 SelectedIndex 是无效值";
        public const string TreeView_OnSelectedItemPropertyChanged_InvalidWrite = "不能设置只读属性 SelectedItem。";
        public const string TreeView_OnSelectedValuePropertyChanged_InvalidWrite = "不能设置只读属性 SelectedValue。";
        public const string TreeViewItem_OnHasItemsPropertyChanged_InvalidWrite = "不能设置只读属性 HasItems。";
        public const string TreeViewItem_OnIsSelectionActivePropertyChanged_InvalidWrite = "不能设置只读属性 IsSelectionActive。";
        /// <summary>
        /// Unlike the others, this message is English text with no placeholder.
        /// </summary>
        public const string TreeViewExtensions_GetDepth_NotInTreeView = "The item is not in a TreeView.";
    }
}
