/*
 * Button subclass whose default style is looked up by its own type.
 */
namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 以图像样式显示的按钮。
	/// </summary>
	public class ImageButton : Button
	{
		public ImageButton()
		{
			DefaultStyleKey = typeof(ImageButton);
		}
	}
}
