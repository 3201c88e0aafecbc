namespace Galbenia.Windows.Common
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media;

	internal class DropdownPopup
	{
		private IDropdownPopupOwner owner;
		private Popup dropDownPopup;

		private FrameworkElement popupChild;
		private Canvas popupChildCanvas;
		private Canvas outsidePopupCanvas;

		public DropdownPopup(IDropdownPopupOwner owner, Popup dropDownPopup)
		{
			this.owner = owner;
			this.dropDownPopup = dropDownPopup;

			popupChild = owner.CreatePopupChildInternal();
			if (popupChild != null)
			{
				popupChildCanvas = new Canvas();
				dropDownPopup.Child = popupChildCanvas;
				// The popup's window covers the host (see Arrange), so it must let the program show through.
				dropDownPopup.AllowsTransparency = true;

				outsidePopupCanvas = new Canvas();
				// A nearly transparent brush makes the canvas hit-testable across the host area (a
				// fully transparent pixel of a transparent window lets clicks through), so a left
				// click anywhere outside the child closes the drop-down.
				outsidePopupCanvas.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
				popupChildCanvas.Children.Add(outsidePopupCanvas);
				// The child is added after the outside canvas, so it draws on top and receives its
				// own clicks.
				popupChildCanvas.Children.Add(popupChild);

				popupChild.GotFocus += PopupChildGotFocus;
				popupChild.LostFocus += PopupChildLostFocus;
				outsidePopupCanvas.MouseLeftButtonDown += OutsidePopupMouseLeftButtonDown;

				// Right clicks are handled here so the Silverlight context menu does not appear.
				popupChild.MouseRightButtonDown += UIUtils.DisableSilverlightPopupMenu;
				outsidePopupCanvas.MouseRightButtonDown += UIUtils.DisableSilverlightPopupMenu;
			}
		}
		/// <summary>
		/// Only detaches handlers; it does not close the popup.
		/// </summary>
		internal void Dispose()
		{
			if( outsidePopupCanvas != null ) {
				outsidePopupCanvas.MouseLeftButtonDown -= OutsidePopupMouseLeftButtonDown;
				outsidePopupCanvas.MouseRightButtonDown -= UIUtils.DisableSilverlightPopupMenu;
			}
			if( popupChild != null ) {
				popupChild.GotFocus -= PopupChildGotFocus;
				popupChild.LostFocus -= PopupChildLostFocus;
				popupChild.MouseRightButtonDown -= UIUtils.DisableSilverlightPopupMenu;
			}
		}

		// Called by owner when owner arrange itself
		public void Arrange()
		{
			// Get host and popup size
			if (dropDownPopup == null || popupChild == null || outsidePopupCanvas == null)
				return;
			Size hostSize = UIUtils.ApplicationHostSize;
			double hostWidth = hostSize.Width;
			double hostHeight = hostSize.Height;
			// Clearing the size set by the previous Arrange lets the child measure to its natural
			// size again.
			popupChild.Height = double.NaN;//自动高度
			popupChild.Width = double.NaN;//自动宽度
			popupChild.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			double popupMeasureWidth = popupChild.DesiredSize.Width;
			double popupMeasureHeight = popupChild.DesiredSize.Height;
			if (hostHeight == 0.0 || hostWidth == 0.0 || popupMeasureWidth == 0.0 || popupMeasureHeight == 0.0)
			{
				// Layout is skipped when the host or the child has no size yet.
				return;
			}

			// Get the matrix that transform from owner relative coordinates to screen (absolute) coordinates.
			FrameworkElement ownerElement = (FrameworkElement)owner;
			MatrixTransform ownerTransformToScreen = null;
			try
			{
				ownerTransformToScreen = ownerElement.TransformToVisual(UIUtils.GetRootVisual(ownerElement)) as MatrixTransform;
			}catch
			{
				// TransformToVisual can throw, for example when the owner is not in the visual
				// tree; the drop-down closes instead.
				OwnerCloseUp();
				return;
			}
			if (ownerTransformToScreen == null)
			{
				return;
			}

			// We know we can calculate a MatrixTransform from any element to the root.  So get the matrix components
			// we want for calculations.
			double ownerScreenOffsetX = ownerTransformToScreen.Matrix.OffsetX;
			double ownerScreenOffsetY = ownerTransformToScreen.Matrix.OffsetY;
			double ownerHeight = ownerElement.ActualHeight;
			double ownerWidth = ownerElement.ActualWidth;

			// Measured popup child dimensions are always smaller than host size.
			popupMeasureWidth = Math.Min(popupMeasureWidth, hostWidth);

			// Popup width is not less than its owner width.
			popupMeasureWidth = Math.Max(ownerWidth, popupMeasureWidth);

			// When Popup opens, its left boundary would be aligned with its owner's left boundary.
			// Then check to make sure the Popup is fully displayed within screen.
			double popupScreenOffsetX = ownerScreenOffsetX;
			if (hostWidth < popupScreenOffsetX + popupMeasureWidth)
			{
				// In this case, the Popup is beyond screen's right boundary
				// so align the Popup's right boundary with screen's right boundary.
				popupScreenOffsetX = hostWidth - popupMeasureWidth;
				popupScreenOffsetX = Math.Max(0.0, popupScreenOffsetX);
			}
			double popupScreenOffsetY = ownerScreenOffsetY + ownerHeight;
			if (hostHeight < popupScreenOffsetY + popupMeasureHeight)
			{
				// 如果显示不全,向上偏移
				popupScreenOffsetY = ownerScreenOffsetY - popupMeasureHeight;
				if (popupScreenOffsetY < 0.0)
				{
					// When there is no room above either, the child stays below the owner.
					popupScreenOffsetY = ownerScreenOffsetY + ownerHeight;
				}
			}

			dropDownPopup.HorizontalOffset = 0.0;
			dropDownPopup.VerticalOffset = 0.0;

			// outsidePopupCanvas.RenderTransform is the transform from popup coordinates to screen coordinates.
			// So we use the inverse matrix of ownerTransformToScreen which is the conversion from screen coordinates
			// to owner coordinates.
			outsidePopupCanvas.Width = hostWidth;
			outsidePopupCanvas.Height = hostHeight;
			Matrix ownerScreenMatrix = ownerTransformToScreen.Matrix;
			if (UIUtils.InvertMatrix(ref ownerScreenMatrix)) {
				//MatrixTransform是绝对坐标的反向转换,这里转换至popup本地坐标系,因为RenderTransform是相对于元素本身的变换
				// The outside canvas is moved back to the host origin so it covers the whole
				// window. If inversion fails, its previous transform stays.
				outsidePopupCanvas.RenderTransform = new MatrixTransform(ownerScreenMatrix);
			}

			UIUtils.CoverHostWithPopup(dropDownPopup, popupChildCanvas, ownerElement, ownerTransformToScreen.Matrix);
			popupChild.MinWidth = ownerWidth;
			popupChild.MaxWidth = hostWidth;
			popupChild.MinHeight = 0;
			popupChild.Width = popupMeasureWidth;
			popupChild.HorizontalAlignment = HorizontalAlignment.Left;
			popupChild.VerticalAlignment = VerticalAlignment.Top;
			// The popup offsets are zero, so child positions are relative to the owner's origin.
			Canvas.SetLeft(popupChild, popupScreenOffsetX - ownerScreenOffsetX);
			Canvas.SetTop(popupChild, popupScreenOffsetY - ownerScreenOffsetY);
		}

		private void PopupChildGotFocus(object sender, RoutedEventArgs e)
		{
			FocusChanged(HasFocus());
		}
		private void PopupChildLostFocus(object sender, RoutedEventArgs e)
		{
			FocusChanged(HasFocus());
		}
		private void OwnerCloseUp()
		{
			owner.CloseUpInternal();
		}
		private void OutsidePopupMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			OwnerCloseUp();
		}
		private void FocusChanged(bool hasFocus)
		{
			if (!hasFocus)
			{
				// Drop-down list popup lost focus.
				OwnerCloseUp();
			}
		}
		private bool HasFocus()
		{
			// Drop-down list element obtained focus.
			DependencyObject focusedElement = FocusManager.GetFocusedElement() as DependencyObject;
			while (focusedElement != null)
			{
				if (object.ReferenceEquals(focusedElement, owner))
				{
					return true;
				}
				DependencyObject parent = VisualTreeHelper.GetParent(focusedElement);
				if (parent == null)
				{
					FrameworkElement focusedFrameworkeElement = focusedElement as FrameworkElement;
					if (focusedFrameworkeElement != null)
					{
						// The popup root has no visual parent, so the walk continues through the
						// logical parent to reach the owner.
						parent = focusedFrameworkeElement.Parent;
					}
				}
				focusedElement = parent;
			}
			return false;
		}

		public void Open()
		{
			if (dropDownPopup != null)
			{
				dropDownPopup.IsOpen = true;
			}
		}

		public void Close()
		{
			if( dropDownPopup != null ) {
				dropDownPopup.IsOpen = false;
			}
		}
	}
}
