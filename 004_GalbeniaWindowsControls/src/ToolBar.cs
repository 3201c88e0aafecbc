/*
 * An items control that uses its own type as default style key and holds two plain button size
 * values, both starting at 22, unchecked and without change notification.
 */
namespace Galbenia.Windows.Controls
{
	using System.Windows;
	using System.Windows.Controls;

	public class ToolBar : ItemsControl
	{
		private double defaultButtonWidth = 22;
		private double defaultButtonHeight = 22;

		public ToolBar()
		{
			this.DefaultStyleKey = typeof(ToolBar);
		}

		public double DefaultButtonWidth
		{
			get
			{
				return defaultButtonWidth;
			}
			set
			{
				defaultButtonWidth = value;
			}
		}

		public double DefaultButtonHeight
		{
			get
			{
				return defaultButtonHeight;
			}
			set
			{
				defaultButtonHeight = value;
			}
		}
	}
}
