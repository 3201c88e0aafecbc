/*
 * Button subclass whose default style is looked up by its own type.
 */
namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 以超链接样式显示的按钮。
	/// </summary>
	public class LinkButton : Button
	{
		public LinkButton()
		{
			DefaultStyleKey = typeof(LinkButton);
		}
	}
}
