/*
 * Builds a tab whose header takes one of three layouts chosen from construction flags: a narrow
 * wrapping caption, a plain caption, or a caption with a close button that shows only while the
 * tab is selected or hovered. The header button, buttons inside a custom selected header,
 * double-click, RaiseCloseButtonClick and ITabItem.Close all end in DoCloseButtonClick, which
 * raises CloseButtonClick. Header content is built in the constructor and again by RefreshHeader,
 * while header visibility is applied to the template only from OnApplyTemplate or RefreshHeader.
 * Setting a custom selected header also rewrites the shared UIConsts.PageControlTabHeaderHeight.
 */
namespace Galbenia.Windows.Controls.Primitives
{
	using Galbenia.Windows.Common;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;

	/// <summary>
	/// 选项卡类型
	/// </summary>
	public class TabItem : InnerTabItem, ITabItem, IControlDispose
	{
		/// <summary>
		/// 头部的关闭按钮
		/// </summary>
		private SmallCloseButton closeButton;

		/// <summary>
		/// 选项卡头部文字
		/// </summary>
		private TextBlock captionTextBlock;

		/// <summary>
		/// Set only at construction; in the plain caption layout it sets font size 12, and it
		/// raises the fixed header height from 20 to 30.
		/// </summary>
		private bool isImageTop;

		/// <summary>
		/// 显示TabItem头
		/// </summary>
		internal bool ShowHeader { get; set; }


		/// <summary>
		/// 显示关闭按钮
		/// </summary>
		internal bool ShowCloseButton { get; set; }


		/// <summary>
		/// 当前选项卡的标题
		/// </summary>
		internal string Caption { get; set; }

		/// <summary>
		/// 标头文本是否换行
		/// </summary>
		internal bool CaptionWrapping { get; set; }


		/// <summary>
		/// 关闭按钮单击事件
		/// </summary>
		public event RoutedEventHandler CloseButtonClick;


		/// <summary>
		/// 自定义选中头
		/// </summary>		
		internal FrameworkElement CustomSelectedTopHeader
		{
			get
			{
				return this.customSelectedTopHeader;
			}
			set
			{
				// Reassigning the same header returns early, so its close buttons are not hooked
				// twice.
				if (this.customSelectedTopHeader == value)
					return;

				// Close buttons in the outgoing header are unhooked so they no longer close this
				// tab.
				if (null != this.customSelectedTopHeader)
				{
					var buttons = UIUtils.FindChildren<SmallCloseButton>(this.customSelectedTopHeader);
					foreach (var button in buttons)
						button.Click -= this.CloseButton_Click;
				}

				// Updates the shared header height to the new header's height plus one, e.g. 24
				// gives 25; an automatic (NaN) height leaves it unchanged.
				if (null != value && !double.IsNaN(value.Height))
				{
					UIConsts.PageControlTabHeaderHeight = value.Height + 1;
				}
				this.customSelectedTopHeader = value;
				// Every SmallCloseButton nested in the new header closes this tab just like the
				// built-in one.
				var btns = UIUtils.FindChildren<SmallCloseButton>(value);
				foreach (var button in btns)
					button.Click += this.CloseButton_Click;
			}
		}

		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonDown(e);

			if (null == this.PopupMenu)
				return;
			// Deferred through the dispatcher; the menu opens at the point UIUtils.GetPosition
			// returns, moved down by the tab's height, e.g. (100, 40) with height 20 gives (100,
			// 60), and Tag records which tab it was opened for.
			this.Dispatcher.BeginInvoke(
				() =>
				{
					var p = UIUtils.GetPosition(this);
					this.PopupMenu.PopupAt(new Point(p.X, p.Y + this.ActualHeight));
					this.PopupMenu.Tag = this;
				});
		}

		internal PopupMenu PopupMenu { get; set; }

		/// <summary>
		/// 自定义非选中头Image
		/// </summary>
		internal FrameworkElement CustomUnSelectedTopHeader
		{
			get
			{
				return this.customUnSelectedTopHeader;
			}
			set
			{
				this.customUnSelectedTopHeader = value;
			}
		}

		/// <summary>
		/// 构造选项卡
		/// </summary>
		/// <param name="showHeader">是否显示标头</param>
		/// <param name="caption">页面标题</param>
		/// <param name="showCloseButton">是否可关闭</param>
		/// <param name="captionWrapping">标题是否换行</param>
		internal TabItem(bool showHeader, string caption, bool showCloseButton,
			bool captionWrapping)
			: this(showHeader, caption, showCloseButton, captionWrapping, false) { }


		/// <summary>
		/// 构造选项卡
		/// </summary>
		/// <param name="showHeader">是否显示标头</param>
		/// <param name="caption">页面标题</param>
		/// <param name="showCloseButton">是否可关闭</param>
		/// <param name="captionWrapping">标题是否换行</param>
		/// <param name="isImageTop">图片是否在顶部</param>
		internal TabItem(bool showHeader, string caption, bool showCloseButton,
			bool captionWrapping, bool isImageTop)
		{
			//对于Header由内容填充的问题

			this.HorizontalContentAlignment =
				System.Windows.HorizontalAlignment.Left;
			this.VerticalContentAlignment =
				System.Windows.VerticalAlignment.Top;
			this.isImageTop = isImageTop;
			this.ShowHeader = showHeader;
			this.Caption = caption;
			this.ShowCloseButton = showCloseButton;
			this.CaptionWrapping = captionWrapping;

			// Wrapping captions get narrower side padding (3 instead of 6) plus 2 on top.
			this.Padding = !this.CaptionWrapping ? new Thickness(6, 0, 6, 0)
				: new Thickness(3, 2, 3, 0);
			// Header content is built here, but its template visibility is applied later, in
			// OnApplyTemplate.
			InitHeaderContent();
		}


		/// <summary>
		/// 初始化标头内容，需要考虑标题换行或太长的截带…符的功能
		/// </summary>
		private void InitHeaderContent()
		{
			if (this.ShowHeader)
			{
				// The wrapping layout takes precedence over ShowCloseButton, so a wrapping tab
				// gets no close button and captionTextBlock stays null.
				if (this.CaptionWrapping)
				{
					//标签换行时的处理
					var textblock = new TextBlock();
					UISkin.InitFormTextBlockFontFull(textblock);
					textblock.TextWrapping = TextWrapping.Wrap;
					// A width of one font size forces the caption to wrap into a narrow column,
					// roughly one character per line.
					textblock.Width = textblock.FontSize;
					textblock.Text = this.Caption;
					textblock.Margin = new Thickness(0, UISkin.GetMDITabHeaderCaptionMarginTop(), 0, 0);
					this.Header = textblock;
				}
				else if (!this.ShowCloseButton)
				{
					//不显示关闭按钮时的处理
					var textblock = new TextBlock();
					textblock.Text = this.Caption;
					if(this.isImageTop)
					{                        
						textblock.FontSize = 12;
					}
					textblock.Margin = new Thickness(0, UISkin.GetMDITabHeaderCaptionMarginTop(), 0, 0);
					this.Header = textblock;
				}
				else
				{
					//标签不换行、且显示关闭按钮的处理
					var panel = new Grid();
					var textblock = new TextBlock();
					textblock.Text = this.Caption;
					// The right margin of 17 keeps the caption clear of the close button, which
					// shares the Grid's single cell aligned right.
					textblock.Margin = new Thickness(0, UISkin.GetMDITabHeaderCaptionMarginTop(), 17, 0);
					panel.Children.Add(textblock);
					// Kept only in this layout; SetCaption edits this block instead of replacing
					// Header.
					this.captionTextBlock = textblock;

					this.closeButton = new SmallCloseButton();
					this.closeButton.HorizontalAlignment = HorizontalAlignment.Right;
					this.closeButton.Margin = new Thickness(0);
					// This subscription is removed again in IControlDispose.Dispose.
					this.closeButton.Click += new RoutedEventHandler(this.CloseButton_Click);
					panel.Children.Add(this.closeButton);
					this.Header = panel;
				}
				//下面设置是为了当无图或者无字时，各种以高度为依据的算法在初始时不会出问题
				this.MinWidth = 5;
				this.MinHeight = 5;
				// Fixed heights are 30 with the image on top and 20 otherwise; wrapping tabs use
				// NaN so the height follows the wrapped text.
				if (!this.CaptionWrapping)
				{
					//不换行时使用固定高度
					this.Height = isImageTop ? 30 : 20;
				}
				else
				{
					this.Height = double.NaN;
				}
			}
			else
			{
				// A hidden header collapses to zero height and drops any previous header content.
				this.Header = null;
				this.MinWidth = 0;
				this.MinHeight = 0;
				this.Height = 0;
			}
		}


		/// <summary>
		/// 关闭按钮被单击触发
		/// </summary>
		private void CloseButton_Click(
			object sender, System.Windows.RoutedEventArgs e)
		{
			// Shared handler for the built-in button and the buttons found in a custom selected
			// header.
			this.DoCloseButtonClick();
		}


		/// <summary>
		/// 触发 CloseButton_Click 事件
		/// </summary>
		public void RaiseCloseButtonClick()
		{
			// Lets code outside the tab trigger the same close notification as a click.
			this.DoCloseButtonClick();
		}
		#region ---------- 接口的实现 ----------

		/// <summary>
		/// 释放对象占用的资源
		/// </summary>
		void IControlDispose.Dispose()
		{
			// Only the built-in button is unhooked, and it exists only in the close-button layout.
			if (null != this.closeButton)
			{
				this.closeButton.Click -= new RoutedEventHandler(this.CloseButton_Click);
			}
		}


		/// <summary>
		/// 设置选项卡的标题
		/// </summary>
		void ITabItem.SetCaption(string caption)
		{
			if (null != this.captionTextBlock)
			{
				// A null or empty caption shows an ellipsis so the header keeps visible text.
				this.captionTextBlock.Text = string.IsNullOrEmpty(caption) ? "…" : caption;
				// The Header object itself does not change, so the change notification is raised
				// by hand with the same old and new value.
				OnHeaderChanged(this.Header, this.Header);
			}
			else
			{
				// In the other layouts the whole header is replaced by the string, discarding the
				// built TextBlock and its margin and font settings.
				this.Header = caption;
			}
		}


		/// <summary>
		/// 组件树确定
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Runs after the template parts exist, since InitHeaderVisible looks them up.
			InitHeaderVisible();
		}

		/// <summary>
		/// 初始化标头的可见性
		/// </summary>
		private void InitHeaderVisible()
		{
			// Requires the named template part to be a Grid whose first child is a Border; that
			// Border is shown or hidden according to ShowHeader.
			Grid topContainer = GetTemplateChild(
				ElementTemplateTopSelectedName) as Grid;
			Border border = topContainer.Children[0] as Border;
			UIUtils.SetElementVisible(border, this.ShowHeader);
		}


		/// <summary>
		/// 关闭选项卡
		/// </summary>
		void ITabItem.Close()
		{
			this.DoCloseButtonClick();
		}


		/// <summary>
		/// 设置选项卡的背景画刷
		/// </summary>
		/// <param name="backColor">画刷</param>
		void ITabItem.SetBackColor(Brush backColor)
		{
			// Content of any other type is left unchanged.
			if (this.Content is Control)
			{
				//由于没有background属性，导致 方式出错，改为强制类型转化
				((Control)this.Content).Background = backColor;
			}
		}


		/// <summary>
		/// 设置选项卡的背景图像
		/// </summary>
		void ITabItem.SetBackImage(Brush backImage)
		{
			// Only ScrollViewer content receives the background image.
			if (this.Content is ScrollViewer)
				UIUtils.InitScrollViewer((ScrollViewer)this.Content, backImage);
		}
		#endregion


		/// <summary>
		/// 鼠标双击时处理
		/// </summary>
		/// <param name="e"></param>
		protected override void DoDoubleClick(MouseButtonEventArgs e)
		{
			// Double-click closes only closable tabs; on other tabs the event is left unhandled.
			if (this.ShowCloseButton)
			{
				// Focus moves to the close button before the deferred close runs.
				if (null != this.closeButton)
					this.closeButton.Focus();
				this.Dispatcher.BeginInvoke(() =>
				{
					//优化：必须和RichTextBox在一个选项卡就会报错
					this.DoCloseButtonClick();
				});
				// Marked handled so the double-click does not reach later handlers.
				e.Handled = true;
			}
		}


		/// <summary>
		/// 执行关闭按钮单击事件
		/// </summary>
		private void DoCloseButtonClick()
		{
			// The sender is this tab and the arguments are new each time; with no subscriber
			// nothing happens.
			if (null != this.CloseButtonClick)
			{
				RoutedEventArgs ex = new RoutedEventArgs();
				this.CloseButtonClick(this, ex);
			}
		}


		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			// Hovering shows the close button even on an unselected tab.
			this.InitCloseButtonState(true);
		}


		/// <summary>
		/// Re-evaluates visibility as if the mouse were not over the tab, so only a selected tab
		/// keeps its button.
		/// </summary>
		internal void InitCloseButtonState()
		{
			this.InitCloseButtonState(false);
		}


		private void InitCloseButtonState(bool isMouseEnter)
		{
			// Has no effect in layouts without the built-in button.
			if (this.ShowCloseButton && null != this.closeButton)
			{
				this.closeButton.Visibility = this.IsSelected || isMouseEnter
					? Visibility.Visible : Visibility.Collapsed;
			}
		}


		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			this.InitCloseButtonState(false);
		}


		internal void RefreshHeader(bool showHeader)
		{
			// Rebuilds the header content from scratch, including a new close button, then
			// reapplies template visibility, so the template must already be applied.
			ShowHeader = showHeader;
			InitHeaderContent();
			InitHeaderVisible();
		}
	}
}
