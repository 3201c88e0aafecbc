namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 提供菜单项的“可见性改变”事件参数。
	/// </summary>
	public sealed class MenuItemIsVisibleChangedEventArgs : MenuItemEventArgsBase
	{
		/// <summary>
		/// 初始化类型的新实例。
		/// </summary>
		/// <param name="menuItem">菜单项。</param>
		internal MenuItemIsVisibleChangedEventArgs(MenuItem menuItem)
			: base(menuItem)
		{
		}
	}
}
