/*
 * Image subclass whose default style is looked up by its own type.
 */
namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 带动画样式的图像。
	/// </summary>
	public class ImageAnimation : Image
	{
		public ImageAnimation()
		{
			DefaultStyleKey = typeof(ImageAnimation);
		}
	}
}
