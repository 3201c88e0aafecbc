using Galbenia.Windows.Controls;
using Galbenia.Serialization;

namespace Galbenia.Windows.Common
{
	/// <summary>
	/// 主菜单树中的一个节点：菜单项的名字、文字和动作；子节点在 ChildNodes 中。
	/// 菜单配置以这棵树保存到服务器，再由 <see cref="MenuBar.DataSource"/> 应用到菜单。
	/// </summary>
	public sealed class MenuItemNode
	{

		private MenuItemNodeCollection childNodes = new MenuItemNodeCollection();

		public MenuItemNodeCollection ChildNodes {
			get { return childNodes; }
			set { childNodes = value; }
		}

		public string Name { get; set; }
		public string Text { get; set; }
		/// <summary>
		/// Null leaves the menu item's visibility as it is.
		/// </summary>
		public bool? IsVisible { get; set; }
		/// <summary>
		/// Null leaves the menu item's group separator as it is.
		/// </summary>
		public bool? BeginGroup { get; set; }
		public string ActionName { get; set; }
		public PageActionExecuteParam ActionExecuteParam { get; set; }

		/// <summary>
		/// Left out of script serialization, so a round trip drops the live menu item; the menu
		/// finds it again by Name.
		/// </summary>
		[ScriptIgnore]
		public MenuItem MenuItem { get; set; }
	}
}
