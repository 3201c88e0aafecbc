using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Hint bubble shown by the HintBox classes: an optional title above the text, with a pointer
	/// at the bottom or, with ShowTopPointer, at the top. The template supplies the BottomPointer,
	/// TopPointer and grid parts; Text, Title, TitleBrush and TextColor are bound in the template.
	/// </summary>
	[TemplatePart(Name = "BottomPointer", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "TopPointer", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "grid", Type = typeof(FrameworkElement))]
	public class InnerHintBox : System.Windows.Controls.Control
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(InnerHintBox), null);

		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(InnerHintBox), null);

		public static readonly DependencyProperty TitleBrushProperty =
			DependencyProperty.Register("TitleBrush", typeof(Brush), typeof(InnerHintBox), null);

		public static readonly DependencyProperty TextColorProperty =
			DependencyProperty.Register("TextColor", typeof(Brush), typeof(InnerHintBox), null);

		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(InnerHintBox), null);

		private FrameworkElement bottomPointer;
		private FrameworkElement topPointer;
		private FrameworkElement grid;
		private Thickness oldMargin;
		private double pointerHOffset;
		private bool showTopPointer;

		public event EventHandler Click;

		public InnerHintBox()
		{
			DefaultStyleKey = typeof(InnerHintBox);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			bottomPointer = GetTemplateChild("BottomPointer") as FrameworkElement;
			topPointer = GetTemplateChild("TopPointer") as FrameworkElement;
			grid = GetTemplateChild("grid") as FrameworkElement;
			// The template margin is kept so the offset always adds to the original left margin.
			if (bottomPointer != null)
			{
				oldMargin = bottomPointer.Margin;
			}
			RefreshPointers();
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public Brush TitleBrush
		{
			get { return (Brush)GetValue(TitleBrushProperty); }
			set { SetValue(TitleBrushProperty, value); }
		}

		public Brush TextColor
		{
			get { return (Brush)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public CornerRadius CornerRadius
		{
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		/// <summary>
		/// Horizontal shift of the pointer from its place in the template, used when the bubble is
		/// moved left to stay inside the host.
		/// </summary>
		public double PointerHOffset
		{
			get { return pointerHOffset; }
			set
			{
				pointerHOffset = value;
				RefreshPointers();
			}
		}

		public bool ShowTopPointer
		{
			get { return showTopPointer; }
			set
			{
				showTopPointer = value;
				RefreshPointers();
			}
		}

		/// <summary>
		/// Does nothing before the template parts exist; OnApplyTemplate calls it again.
		/// </summary>
		private void RefreshPointers()
		{
			if (bottomPointer == null || topPointer == null || grid == null)
			{
				return;
			}
			Thickness margin = new Thickness(oldMargin.Left + pointerHOffset, oldMargin.Top, oldMargin.Right, oldMargin.Bottom);
			bottomPointer.Margin = margin;
			topPointer.Margin = margin;
			topPointer.Visibility = showTopPointer ? Visibility.Visible : Visibility.Collapsed;
			bottomPointer.Visibility = showTopPointer ? Visibility.Collapsed : Visibility.Visible;
			// The top margin leaves room for the top pointer above the bubble body.
			grid.Margin = new Thickness(0, showTopPointer ? 8 : 0, 0, 0);
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			e.Handled = true;
			EventHandler handler = Click;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
