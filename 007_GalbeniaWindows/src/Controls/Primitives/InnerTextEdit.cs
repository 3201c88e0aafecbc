/*
 * A TextBox with its own KeyDown and DoubleClick events, focus and read-only background brushes,
 * and watermark text and visibility properties. Left-button presses go to a DoubleClickHelper
 * built around this control. When two presses arrive within 500 ms, the helper calls
 * OnDoubleClick, which raises DoubleClick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
	public class InnerTextEdit : TextBox
	{
		/// <summary>
		/// Hides the inherited KeyDown; OnKeyDown raises it before the base handling runs.
		/// </summary>
		public event KeyEventHandler KeyDown;
		public event EventHandler DoubleClick;

		/// <summary>
		/// These properties are registered with no metadata, so they have no change callbacks and
		/// start at the type default, such as null brushes and Visibility.Visible.
		/// </summary>
		public static readonly DependencyProperty FocusBackgroundProperty = DependencyProperty.Register("FocusBackground", typeof(Brush), typeof(InnerTextEdit), null);
		public static readonly DependencyProperty ReadOnlyBackgroundProperty = DependencyProperty.Register("ReadOnlyBackground", typeof(Brush), typeof(InnerTextEdit), null);
		public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(InnerTextEdit), null);
		public static readonly DependencyProperty WatermarkVisibilityProperty = DependencyProperty.Register("WatermarkVisibility", typeof(Visibility), typeof(InnerTextEdit), null);

		private DoubleClickHelper doubleClickHelper;

		public InnerTextEdit()
		{
			// The focus brush starts from the current skin's setting, and UISkin also sets the
			// padding.
			FocusBackground = UISkin.Current.EditFocusBackColor;
			UISkin.InitInnerTextEditPadding(this);
			DefaultStyleKey = typeof(InnerTextEdit);
			doubleClickHelper = new DoubleClickHelper(this, OnDoubleClick);
		}

		public Brush FocusBackground
		{
			get { return (Brush)GetValue(FocusBackgroundProperty); }
			set { SetValue(FocusBackgroundProperty, value); }
		}

		public Brush ReadOnlyBackground
		{
			get { return (Brush)GetValue(ReadOnlyBackgroundProperty); }
			set { SetValue(ReadOnlyBackgroundProperty, value); }
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			var handler = KeyDown;
			if (handler != null)
			{
				handler(this, e);
			}
			// A KeyDown handler that sets Handled suppresses the TextBox's own handling of that
			// key.
			if (!e.Handled)
			{
				base.OnKeyDown(e);
			}
		}

		public string Watermark
		{
			get { return (string)GetValue(WatermarkProperty); }
			set { SetValue(WatermarkProperty, value); }
		}

		public Visibility WatermarkVisibility
		{
			get { return (Visibility)GetValue(WatermarkVisibilityProperty); }
			set { SetValue(WatermarkVisibilityProperty, value); }
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// This runs after the base handler, whether or not the base marked the event handled.
			doubleClickHelper.DoMouseLeftButtonDown(e);
		}

		private void OnDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var handler = DoubleClick;
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}
