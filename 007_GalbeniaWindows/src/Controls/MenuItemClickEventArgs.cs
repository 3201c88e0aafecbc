namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 提供菜单项的单击事件参数。
    /// </summary>
    public sealed class MenuItemClickEventArgs : MenuItemEventArgsBase
    {
        /// <summary>
        /// 初始化类型的新实例。
        /// </summary>
        /// <param name="menuItem">菜单项。</param>
        internal MenuItemClickEventArgs(MenuItem menuItem)
            : base(menuItem)
        {
        }
    }
}
