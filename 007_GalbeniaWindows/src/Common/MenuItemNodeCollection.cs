using System.Collections.Generic;

namespace Galbenia.Windows.Common
{
	/// <summary>
	/// Named list type for a menu node's children.
	/// </summary>
	public sealed class MenuItemNodeCollection : List<MenuItemNode>
	{
	}
}
