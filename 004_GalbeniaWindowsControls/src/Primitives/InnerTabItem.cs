/*
 * Header of an InnerTabControl tab. Its template holds up to eight header variants, selected or
 * unselected for each of the four dock positions. UpdateTemplateVisibility shows only the variant
 * that matches IsSelected and the owner's placement. A change of IsSelected is reported to the
 * owner through SelectItem or UnselectItem, and a content change on the selected tab makes the
 * owner refresh its ContentHost. The owner is found through Parent: either a TabPanel's
 * TabControlParent or an InnerTabControl directly. A press on the header raises the owner's
 * TabHeaderClick before the tab becomes selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// 选项卡控件 InnerTabControl 的选项卡头。
	/// 模板为每种停靠位置提供选中和未选中两种头部，按 IsSelected 和 TabStripPlacement 只显示其中一个；
	/// 内容不在头部显示，由所属的 InnerTabControl 显示选中项的内容。
	/// </summary>
	[TemplatePart(Name = ElementTemplateTopSelectedName, Type = typeof(Grid))]
	[TemplatePart(Name = ElementTemplateBottomSelectedName, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = ElementTemplateLeftSelectedName, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = ElementTemplateRightSelectedName, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = ElementTemplateTopUnselectedName, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = ElementTemplateBottomUnselectedName, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = ElementTemplateLeftUnselectedName, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = ElementTemplateRightUnselectedName, Type = typeof(FrameworkElement))]
	public class InnerTabItem : HeaderedContentControl
	{
		#region 模板部件名

		protected const string ElementTemplateTopSelectedName = "TemplateTopSelected";
		protected const string ElementTemplateBottomSelectedName = "TemplateBottomSelected";
		protected const string ElementTemplateLeftSelectedName = "TemplateLeftSelected";
		protected const string ElementTemplateRightSelectedName = "TemplateRightSelected";
		protected const string ElementTemplateTopUnselectedName = "TemplateTopUnselected";
		protected const string ElementTemplateBottomUnselectedName = "TemplateBottomUnselected";
		protected const string ElementTemplateLeftUnselectedName = "TemplateLeftUnselected";
		protected const string ElementTemplateRightUnselectedName = "TemplateRightUnselected";

		#endregion

		/// <summary>
		/// 自定义选中头
		/// </summary>
		protected FrameworkElement customSelectedTopHeader;

		/// <summary>
		/// 自定义非选中头
		/// </summary>
		protected FrameworkElement customUnSelectedTopHeader;

		/// <summary>
		/// 是否选中
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.Register("IsSelected", typeof(bool), typeof(InnerTabItem),
				new PropertyMetadata(false, OnIsSelectedChanged));

		public InnerTabItem()
		{
			this.DefaultStyleKey = typeof(InnerTabItem);
		}

		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		/// <summary>
		/// 选中时的边框画刷
		/// </summary>
		public Brush SelectedBorderBrush { get; set; }

		/// <summary>
		/// 是否为 MDI 页面的选项卡
		/// </summary>
		public bool IsMDI { get; set; }

		/// <summary>
		/// 是否使用自定义的选中头
		/// </summary>
		internal bool IsCustomTopHeader
		{
			get { return this.customSelectedTopHeader != null; }
		}

		/// <summary>
		/// 所属的选项卡控件；选项卡加入其 Items 后才有，放进选项卡控件的 TabPanel 后由 TabPanel 找到
		/// </summary>
		internal InnerTabControl TabControlParent
		{
			get
			{
				// Null when the tab has neither kind of parent, for example after it has been
				// removed from the panel.
				TabPanel tabPanel = this.Parent as TabPanel;
				return tabPanel != null ? tabPanel.TabControlParent : this.Parent as InnerTabControl;
			}
		}

		/// <summary>
		/// 选项卡头的停靠位置，取自所属的选项卡控件；没有时为 Top
		/// </summary>
		public Dock TabStripPlacement
		{
			get
			{
				InnerTabControl tabControl = this.TabControlParent;
				return tabControl != null ? tabControl.TabStripPlacement : Dock.Top;
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			UpdateTemplateVisibility();
		}

		/// <summary>
		/// 按选中状态和停靠位置取得模板中的头部元素；ImageTop 使用顶部的头部
		/// </summary>
		internal FrameworkElement GetTemplate(bool isSelected, Dock tabPlacement)
		{
			// Returns null before the template is applied or when the part is missing.
			return GetTemplateChild(GetTemplateName(isSelected, tabPlacement)) as FrameworkElement;
		}

		private static string GetTemplateName(bool isSelected, Dock tabPlacement)
		{
			switch (tabPlacement)
			{
				case Dock.Bottom:
					return isSelected ? ElementTemplateBottomSelectedName : ElementTemplateBottomUnselectedName;
				case Dock.Left:
					return isSelected ? ElementTemplateLeftSelectedName : ElementTemplateLeftUnselectedName;
				case Dock.Right:
					return isSelected ? ElementTemplateRightSelectedName : ElementTemplateRightUnselectedName;
				default:
					// Top and every other placement, including ImageTop, use the top names; for
					// example, (false, Left) gives TemplateLeftUnselected.
					return isSelected ? ElementTemplateTopSelectedName : ElementTemplateTopUnselectedName;
			}
		}

		/// <summary>
		/// 只显示当前状态对应的头部
		/// </summary>
		internal void UpdateTemplateVisibility()
		{
			Dock placement = this.TabStripPlacement;
			// Checks all eight variants and shows at most one; for example, a selected tab with
			// placement ImageTop shows only TemplateTopSelected.
			foreach (Dock dock in new Dock[] { Dock.Top, Dock.Bottom, Dock.Left, Dock.Right })
			{
				foreach (bool selected in new bool[] { true, false })
				{
					FrameworkElement element = GetTemplate(selected, dock);
					if (element != null)
					{
						bool current = selected == this.IsSelected
							&& (dock == placement || (dock == Dock.Top && placement == Dock.ImageTop));
						element.Visibility = current ? Visibility.Visible : Visibility.Collapsed;
					}
				}
			}
		}

		private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			InnerTabItem item = (InnerTabItem)d;
			bool isSelected = (bool)e.NewValue;
			InnerTabControl tabControl = item.TabControlParent;
			if (tabControl != null)
			{
				if (isSelected)
				{
					tabControl.SelectItem(item);
				}
				else
				{
					tabControl.UnselectItem(item);
				}
			}
			// Runs even without an owner, so the header still follows IsSelected using the Top
			// placement.
			item.UpdateTemplateVisibility();
		}

		/// <summary>
		/// 选中的选项卡换了内容（如 MDI 页面被刷新）时，所属的选项卡控件改为显示新内容
		/// </summary>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);
			InnerTabControl tabControl = this.TabControlParent;
			// Only the selected tab's content sits in ContentHost, so changes to the other tabs
			// need no refresh.
			if (tabControl != null && this.IsSelected)
			{
				tabControl.UpdateSelectedContent();
			}
		}

		/// <summary>
		/// 单击头部：先通知所属的选项卡控件（此时 IsSelected 还是单击前的状态），再选中本选项卡；双击时执行 DoDoubleClick
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			InnerTabControl tabControl = this.TabControlParent;
			if (tabControl != null)
			{
				tabControl.RaiseTabHeaderClick(this);
			}
			// A disabled tab still raises TabHeaderClick but is not selected.
			if (!this.IsSelected && this.IsEnabled)
			{
				this.IsSelected = true;
			}
			// The first press of a double-click has already selected the tab, so this press only
			// runs DoDoubleClick.
			if (e.ClickCount == 2)
			{
				DoDoubleClick(e);
			}
		}

		/// <summary>
		/// 鼠标双击时处理
		/// </summary>
		protected virtual void DoDoubleClick(MouseButtonEventArgs e)
		{
		}
	}
}
