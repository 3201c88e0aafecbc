/*
 * Shows a context menu at an absolute host position, inside a Popup stretched over the whole host.
 * PopupAt stores the position and calls Show, which raises Opening, sets IsOpen, measures the
 * items and places them so they stay inside the host. Changes to IsOpen keep the Popup in step and
 * raise Opened, which focuses the menu and picks a current item, or Closed, which clears it. A
 * nearly transparent canvas behind the items catches clicks outside the menu: either button closes
 * it, and a right click is also handed to the owner given to PopupAt.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
	public class PopupMenu : MenuBase, INotifyFormClosed {
		internal static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
			"IsOpen", typeof(bool), typeof(PopupMenu),
			new PropertyMetadata(false, OnIsOpenPropertyChanged));

		private Popup _popup;
		private System.Windows.Controls.Control _itemsRoot;
		private Canvas popupChildCanvas;
		private Canvas outsidePopupCanvas;
		private IPopupMenuMouseRightButtonDownHandler mouseRightButtonDownHandler;
		/// <summary>
		/// The absolute host point from the last PopupAt. Show does the placement only while this
		/// is set, and clears it afterwards.
		/// </summary>
		private Point? _popupPosition;

		#region event Opened / Opening / Closed
		internal event RoutedEventHandler Opened;

		public event EventHandler Opening;

		internal event RoutedEventHandler Closed;
		#endregion

		internal bool IsOpen {
			get { return (bool)GetValue(IsOpenProperty); }
			set { SetValue(IsOpenProperty, value); }
		}

		public PopupMenu() {
			DefaultStyleKey = typeof(PopupMenu);
		}

		public override void OnApplyTemplate() {
			base.OnApplyTemplate();

			_popup = (Popup)this.GetTemplateChild("Popup");
			_itemsRoot = (System.Windows.Controls.Control)this.GetTemplateChild("ItemsRoot");

			popupChildCanvas = new Canvas();
			_popup.Child = popupChildCanvas;
			// The popup's window covers the host (see Show), so it must let the program show through.
			_popup.AllowsTransparency = true;

			// Nearly transparent full-area canvas behind the items; it catches clicks outside the
			// menu, since a fully transparent pixel of a transparent window lets clicks through.
			outsidePopupCanvas = new Canvas();
			outsidePopupCanvas.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
			popupChildCanvas.Children.Add(outsidePopupCanvas);

			popupChildCanvas.Children.Add(_itemsRoot);

			outsidePopupCanvas.MouseLeftButtonDown += OutsidePopupMouseLeftButtonDown;
			outsidePopupCanvas.MouseRightButtonDown += OutsidePopupMouseRightButtonDown;

			#region 要讓動態選單指令有機會先檢查是否可見
			// Items are collected first, so CheckInit runs while Items is not being enumerated.
			System.Collections.Generic.IList<DynamicMenu> dynamicMenus = new System.Collections.Generic.List<DynamicMenu>();
			foreach (object item in this.Items) {
				DynamicMenu dynamicMenu = item as DynamicMenu;
				if (dynamicMenu != null)
					dynamicMenus.Add(dynamicMenu);
			}
			if (dynamicMenus.Count > 0) {
				foreach (DynamicMenu menu in dynamicMenus) {
					menu.CheckInit();
				}
			}
			#endregion

			#region Opened
			// Gives keyboard focus to the menu and makes the first visible, enabled item current
			// so arrow keys work at once. Items that are not a MenuItem are skipped.
			Opened += delegate {
				if (Items.Count > 0) {
					for (int i = 0; i < Items.Count; i++) {
						MenuItem menuItem = Items[i] as MenuItem;
						if (menuItem != null && menuItem.IsVisible && menuItem.IsEnabled) {
							MenuBar.CurrentMenuItem = menuItem;
							break;
						}
					}
					this.Focus();
				}
			};
			#endregion

			#region Closed
			Closed += delegate {
				MenuBar.CurrentMenuItem = null;
			};
			#endregion

			#region KeyDown
			// Key presses go to the current item's DoKeyDown; with no current item they are
			// dropped.
			this.KeyDown += delegate(object sender, KeyEventArgs e) {
				if (MenuBar.CurrentMenuItem == null)
					return;

				MenuBar.CurrentMenuItem.DoKeyDown(e);
			};
			#endregion
		}

		/// <summary>
		/// Opened or Closed is raised on every change, even before the template supplies _popup.
		/// The popup itself is only set when its state differs.
		/// </summary>
		private void OnIsOpenPropertyChanged(bool newValue) {
			if (_popup != null && _popup.IsOpen != newValue)
				_popup.IsOpen = newValue;

			if (newValue) {
				RoutedEventHandler openedEvent = Opened;
				if (openedEvent != null)
					openedEvent(this, new RoutedEventArgs());
			} else {
				RoutedEventHandler closedEvent = Closed;
				if (closedEvent != null)
					closedEvent(this, new RoutedEventArgs());
			}
		}

		private static void OnIsOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((PopupMenu)d).OnIsOpenPropertyChanged((bool)e.NewValue);
		}

		/// <summary>
		/// Opening is raised before the visible-item count is taken, so its handlers can still show
		/// or hide items. With none visible, the menu stays closed.
		/// </summary>
		private void Show() {
			#region 引發 Opening
			EventHandler openingEvent = Opening;
			if (openingEvent != null) {
				openingEvent(this, EventArgs.Empty);
			}
			#endregion

			if (this.VisibleItemCount == 0) {
				return;
			}

			if (_popup != null && _popupPosition.HasValue) {
				double popupX = _popupPosition.Value.X,
					popupY = _popupPosition.Value.Y;

				Size appSize = UIUtils.ApplicationHostSize;
				double appWidth = appSize.Width,
					appHeight = appSize.Height;

				#region 重設 _itemsRoot 的大小
				// Clearing the sizes lets Measure report the items' natural size instead of a
				// height clamped during an earlier showing.
				_itemsRoot.Width = double.NaN;
				_itemsRoot.Height = double.NaN;
				#endregion

				IsOpen = true;

				#region 算出目標 DIV 的位置
				outsidePopupCanvas.RenderTransform = null;

				_itemsRoot.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				double menuWidth = _itemsRoot.DesiredSize.Width, menuHeight = _itemsRoot.DesiredSize.Height;

				// A menu at least as tall as the host is cut to one pixel less than the host
				// height.
				if (menuHeight >= appHeight) {
					menuHeight = _itemsRoot.Height = appHeight - 1;
				}

				// A menu too wide for the right side opens to the left of the point, and one too
				// tall is lifted. Host 800 by 600, click (700, 500), menu 150 by 200: 850 > 800
				// gives X = 550, and 700 > 600 gives Y = max(0, max(300, 400)) = 400.
				double rightPos = popupX + menuWidth, bottomPos = popupY + menuHeight;
				double newMenuX = 0, newMenuY = 0;
				if (rightPos <= appWidth) {
					newMenuX = popupX;
					if (bottomPos <= appHeight) {
						newMenuY = popupY;
					} else {
						newMenuY = Math.Max(0, Math.Max(popupY - menuHeight, appHeight - menuHeight));
					}
				} else {
					newMenuX = popupX - menuWidth;
					if (bottomPos <= appHeight) {
						newMenuY = popupY;
					} else {
						newMenuY = Math.Max(0, Math.Max(popupY - menuHeight, appHeight - menuHeight));
					}
				}
				#endregion

				#region outsidePopupCanvas 的 RenderTransform
				MatrixTransform transform = null;
				// If the transform cannot be taken, the menu is hidden again and transform stays
				// null, so the method returns with nothing placed.
				try {
					transform = this.TransformToVisual(UIUtils.GetRootVisual(this)) as MatrixTransform;
				} catch // 当鼠标右击 popup 里边时会抛出 System.Windows.Media.MatrixTransform 异常
				{
					this.Hide();
				}

				if (transform == null) { return; }
				double transformOffsetX = transform.Matrix.OffsetX, transformOffsetY = transform.Matrix.OffsetY;

				// 重設
				_popup.HorizontalOffset = 0;
				_popup.VerticalOffset = 0;
				outsidePopupCanvas.Width = appWidth;
				outsidePopupCanvas.Height = appHeight;

				// 設定
				Matrix matrix = transform.Matrix;
				// The inverse of the menu's offset in the root shifts the full-host outside canvas
				// back to the host origin.
				if (UIUtils.InvertMatrix(ref matrix)) {
					outsidePopupCanvas.RenderTransform = new MatrixTransform(matrix);
				}
				#endregion

				UIUtils.CoverHostWithPopup(_popup, popupChildCanvas, this, transform.Matrix);
				// The menu's own offset in the root is subtracted so the items land on the
				// absolute host point.
				Canvas.SetLeft(_itemsRoot, newMenuX - transformOffsetX);
				Canvas.SetTop(_itemsRoot, newMenuY - transformOffsetY);

				#region 重設 _popupPosition，避免誤作 PopupAt 的動作
				_popupPosition = null;
				#endregion
			}
		}

		internal void PopupAt(IPopupMenuMouseRightButtonDownHandler owner, Point absolutePosition) {
			this.mouseRightButtonDownHandler = owner;
			PopupAt(absolutePosition);
		}

		public void PopupAt(System.Windows.Point absolutePosition) {
			_popupPosition = absolutePosition;

			// _popupPosition is stored before this branch, so the deferred Show still finds it.
			if (_popup == null) {
				// 在 Silverlight 的 OnApplyTemplate 流程中不論是否已經隱藏，再 IsOpen=true 時會導致下一行報例外：
				// System.ArgumentException: Value does not fall within the expected range.
				// but 似乎在 Dispatcher 內展開方法會解決例外問題
				Dispatcher.BeginInvoke(() => Show());
				return;
			} else {
				Show();
			}

		}

		/// <summary>
		/// Counts only items that are FrameworkElements reported visible by GetElementVisible;
		/// plain data items are never counted.
		/// </summary>
		private int VisibleItemCount {
			get {
				int visibleItemCount = 0;
				foreach (object item in this.Items) {
					FrameworkElement menuItem = item as FrameworkElement;
					if (menuItem != null && UIUtils.GetElementVisible(menuItem)) {
						visibleItemCount++;
					}
				}
				return visibleItemCount;
			}
		}

		protected override void Hide() {
			IsOpen = false;
			// Dropping the owner keeps a later outside right click from reaching the owner of an
			// earlier PopupAt.
			mouseRightButtonDownHandler = null;
		}

		void OutsidePopupMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			e.Handled = true;
			Hide();
		}

		void OutsidePopupMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
			e.Handled = true;

			// The owner is read before Hide, because Hide clears the field.
			IPopupMenuMouseRightButtonDownHandler mouseRightButtonDownHandler = this.mouseRightButtonDownHandler;
			Hide();
			if (mouseRightButtonDownHandler != null) {
				mouseRightButtonDownHandler.DoPopupMenuMouseRightButtonDown(e);
			}
		}

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			base.PrepareContainerForItemOverride(element, item);
			MenuItem subMenuItem = element as MenuItem;
			// Direct MenuItem children take MenuRootStyle when one is set; otherwise their style
			// is left alone.
			if (subMenuItem != null && this.MenuRootStyle != null) {
				subMenuItem.Style = this.MenuRootStyle;
			}
		}

		#region INotifyFormClosed 成員

		/// <summary>
		/// Closes the menu when the form-closed notification arrives.
		/// </summary>
		void INotifyFormClosed.DoFormClosed() {
			Hide();
		}
		#endregion
	}
}
