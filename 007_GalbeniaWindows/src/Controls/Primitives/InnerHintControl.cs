/*
 * A templated hint bubble with a pointer above or below its content. Property setters store values
 * in fields and apply them to template parts only once those parts exist, and OnApplyTemplate
 * reapplies the stored values. When the template is applied, the elements in ControlList are
 * stacked into the container grid, and a left click raises Click.
 */
using System;
using System.Collections.Generic;
using Galbenia.Windows.Common;
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
	public class InnerHintControl : System.Windows.Controls.Control
	{

		FrameworkElement bottomPointer;
		FrameworkElement topPointer;
		/// <summary>
		/// Holds the bottom pointer's template margin, captured once so offsets are always added to
		/// the original left margin instead of accumulating.
		/// </summary>
		Thickness oldMargin;

		Grid grid;

		Grid gridContainer;

		public event EventHandler Click;

		public InnerHintControl()
		{
			DefaultStyleKey = typeof (InnerHintControl);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			bottomPointer = GetTemplateChild("BottomPointer") as FrameworkElement;
			oldMargin = bottomPointer.Margin;
			topPointer = GetTemplateChild("TopPointer") as FrameworkElement;
			// Applies any offset or pointer side set before the template existed. SetPointer needs
			// grid, so it runs after grid is looked up.
			InitBottomPointerHOffset();
			InitTopPointerHOffset();
			grid = GetTemplateChild("grid") as Grid;
			SetPointer();
			InitGridContainer();

		}

		private double pointerHOffset = 0;

		/// <summary>
		/// Shifts both pointers to the right, e.g. an original left margin of 10 and an offset of
		/// 25 give a left margin of 35.
		/// </summary>
		public double PointerHOffset {
			get { return pointerHOffset; }
			set {
				pointerHOffset = value;
				if ( bottomPointer != null ) {
					InitBottomPointerHOffset();
				}
				if ( topPointer != null ) {
					InitTopPointerHOffset();
				}
			}
		}

		public CornerRadius CornerRadius {
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.Register("CornerRadius", typeof (System.Windows.CornerRadius),
				typeof (InnerHintControl), null);

		public Grid GridContainer {
			get { return gridContainer; }
		}

		public System.Windows.Media.Brush TextColor {
			get { return (System.Windows.Media.Brush)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		// Using a DependencyProperty as the backing store for TextColor.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty TextColorProperty =
			DependencyProperty.Register("TextColor", typeof (System.Windows.Media.Brush),
				typeof (InnerHintControl), null);

		private IList<FrameworkElement> controlList = new List<FrameworkElement>();

		public IList<FrameworkElement> ControlList {
			get { return controlList; }
			internal set { controlList = value; }
		}

		private void InitGridContainer()
		{
			gridContainer = GetTemplateChild("gridContainer") as Grid;
			int i = 0;
			// Each element gets its own auto-height row in list order, with index 0 at the top.
			// Elements added to ControlList later are not placed.
			foreach ( var fElement in ControlList ) {
				gridContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				fElement.SetValue(Grid.RowProperty, i);
				gridContainer.Children.Add(fElement);
				i++;
			}
		}


		private void InitBottomPointerHOffset()
		{
			// A negative top margin equal to the bottom border thickness pulls the pointer over
			// the border, e.g. a border of 1 gives -1.
			bottomPointer.Margin =
				new Thickness(oldMargin.Left + PointerHOffset, -BorderThickness.Bottom, oldMargin.Right, oldMargin.Bottom);
		}

		private void InitTopPointerHOffset()
		{
			topPointer.Margin =
				new Thickness(oldMargin.Left + PointerHOffset, -BorderThickness.Bottom, oldMargin.Right, oldMargin.Bottom);
		}

		private bool showTopPointer = false;

		public bool ShowTopPointer {
			get { return showTopPointer; }
			set {
				showTopPointer = value;
				SetPointer();
			}
		}

		private void SetPointer()
		{
			SetPointer(ShowTopPointer);
		}

		internal void SetPointer(bool showTopPointer)
		{
			// Before the template is applied, this does nothing, and OnApplyTemplate applies the
			// state later.
			if ( topPointer == null || bottomPointer == null || grid == null ) {
				return;
			}
			if ( showTopPointer ) {
				topPointer.Visibility = Visibility.Visible;
				bottomPointer.Visibility = Visibility.Collapsed;
				// Pushes the content down 8 to leave room for the top pointer.
				grid.Margin = new Thickness(0, 8, 0, 0);
			}
			else {
				topPointer.Visibility = Visibility.Collapsed;
				bottomPointer.Visibility = Visibility.Visible;
				grid.Margin = new Thickness(0);
			}
		}

		private void DoRaiseClick(object sender, EventArgs e)
		{
			// Copying the delegate means a handler removed after the null check cannot cause a
			// null call.
			EventHandler handler = Click;
			if ( handler != null ) {
				handler(this, EventArgs.Empty);
			}
		}

		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// Marking the event handled stops it bubbling to parent elements.
			e.Handled = true;
			DoRaiseClick(this, EventArgs.Empty);
		}
	}
}
