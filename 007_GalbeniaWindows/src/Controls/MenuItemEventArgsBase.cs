using System;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 提供菜单项的事件参数的基类。
	/// </summary>
	public abstract class MenuItemEventArgsBase : EventArgs
	{
		/// <summary>
		/// Set only by the internal constructor, so these arguments are created only inside this
		/// assembly.
		/// </summary>
		private MenuItem menuItem;

		/// <summary>
		/// 初始化类型的新实例。
		/// </summary>
		/// <param name="menuItem">菜单项。</param>
		internal MenuItemEventArgsBase(MenuItem menuItem)
		{
			this.menuItem = menuItem;
		}

		/// <summary>
		/// 取得菜单项。
		/// </summary>
		public MenuItem MenuItem
		{
			get
			{
				return this.menuItem;
			}
		}
	}
}
