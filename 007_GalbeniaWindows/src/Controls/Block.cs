namespace Galbenia.Windows.Controls
{
	#region
	using System.Windows;
	using System.Windows.Controls;

	#endregion

	/// <summary>
	/// 块控件
	/// </summary>
	public class Block : ContentControl
	{
		public Block()
		{
			DefaultStyleKey = typeof(Block);
			HorizontalAlignment = HorizontalAlignment.Left;
			VerticalAlignment = VerticalAlignment.Top;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The template must contain a Border named InnerControl; without it this throws.
			Border innerControl = GetTemplateChild("InnerControl") as Border;

			// The content is moved into the inner border by hand and must be a UIElement, or the
			// cast throws. WPF makes it the block's logical child, so the block lets go of it first.
			RemoveLogicalChild(this.Content);
			innerControl.Child = (UIElement)this.Content;
		}

		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(Block), null);

		public CornerRadius CornerRadius
		{
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		/// <summary>
		/// Alias for HorizontalAlignment; the constructor sets it to Left, not the usual Stretch.
		/// </summary>
		public HorizontalAlignment HAlign
		{
			get
			{
				return HorizontalAlignment;
			}
			set
			{
				HorizontalAlignment = value;
			}
		}

		public VerticalAlignment VAlign
		{
			get
			{
				return VerticalAlignment;
			}
			set
			{
				VerticalAlignment = value;
			}
		}
	}
}
