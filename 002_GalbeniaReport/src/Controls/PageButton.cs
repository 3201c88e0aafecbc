/*
 * Draws a row of page tabs inside the template's "pnl" StackPanel and reports which tab is
 * clicked. PageCount and PageNames are read only in OnApplyTemplate, which builds one Border
 * holding a TextBlock for each page. Each TextBlock's Tag holds its zero-based index, which the
 * mouse handlers read back to track CurrentPageIndex and recolor the tabs. SetPageName edits an
 * already built tab in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace Galbenia.Report.Controls
{
	public class PageButton : Control
	{

		//页数
		int pageCount;
		//网页按钮的名字
		IList<string> pageNames = new List<string>();
		//当前页的索引
		int currentPageIndex = 0;
		//鼠标进入时按钮的背景颜色
		static Color mouseEnterColor = Colors.DarkGray;
		//页面按钮的背景颜色
		static Color pageBackColor = Colors.LightGray;
		//当前页面上按钮的背景颜色
		static Color currentPageColor = Colors.DarkGray;
		public PageButton() {
			this.DefaultStyleKey = typeof(PageButton);
		}

		#region 事件属性
		public int PageCount {
			get { return pageCount; }
			set { pageCount = value; }
		}

		public IList<string> PageNames {
			set { pageNames = value; }
		}

		public int CurrentPageIndex {
			get {
				return currentPageIndex;
			}
		}

		public event EventHandler<PageButtonEventArgs> OnClick;
		#endregion

		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			StackPanel panel = (StackPanel)GetTemplateChild("pnl");		 
			for (int i = 0; i < pageCount; i++) {
				Border border = new Border();
				border.Margin = new Thickness(1);
				border.CornerRadius = new CornerRadius(1.5, 1.5, 0, 0);
				border.Padding = new Thickness(8, 2, 8, 2);
				TextBlock pageInfo = new TextBlock();
				if (currentPageIndex == i)
					border.Background = new SolidColorBrush(currentPageColor);
				else
					border.Background = new SolidColorBrush(pageBackColor);
				// A tab shows its name when one exists at that index and otherwise its one-based
				// number; for example, PageCount 3 with names ["A"] gives A, 2, 3.
				pageInfo.Text = pageNames.Count > i ? pageNames[i] : (i + 1).ToString();
				// The click and mouse-leave handlers compare this index with currentPageIndex.
				pageInfo.Tag = i;
				border.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(OnMouseLeftButtonDown);
				border.MouseEnter += new System.Windows.Input.MouseEventHandler(OnMouseEnter);
				border.MouseLeave += new System.Windows.Input.MouseEventHandler(OnMouseLeave);
				border.Child = pageInfo;
				panel.Children.Add(border);
			}
		}

		/// <summary>
		/// 添加页面名称
		/// </summary>
		/// <param name="pageName"></param>
		public void AddPageName(string pageName) {
			// Names are only read when OnApplyTemplate builds the tabs, so a name added afterwards
			// does not add a tab.
			pageNames.Add(pageName);
		}

		/// <summary>
		/// 设置页面名称
		/// </summary>
		/// <param name="index"></param>
		/// <param name="name"></param>
		public void SetPageName(int index, string name) {
			// Returns quietly when the template has not been applied yet or the index is beyond
			// the tabs already built.
			StackPanel panel = (StackPanel)GetTemplateChild("pnl");
			if (panel == null)
				return;
			if (panel.Children.Count < index + 1)
				return;
			if (!(panel.Children[index] is Border))
				return;
			Border border = panel.Children[index] as Border ;
			TextBlock pageInfo = border.Child as TextBlock ;
			pageInfo.Text = name;
			pageInfo.Tag = index;
		}
		
		/// <summary>
		/// 鼠标点击处理事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			// When OnClick has no subscribers, nothing happens, not even the index change. The
			// index is updated before the event is raised, so handlers see the new
			// CurrentPageIndex.
			if (OnClick != null) {
				TextBlock pageInfor = (sender as Border).Child as TextBlock;
				currentPageIndex = Convert.ToInt32(pageInfor.Tag);
				OnClick(this, new PageButtonEventArgs(pageInfor));
				ChangeBackColor(sender as Border);
			}
		}

		/// <summary>
		/// 鼠标进入时的处理事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
			(sender as Border).Background = new SolidColorBrush(mouseEnterColor);
		}
		
		/// <summary>
		/// 鼠标离开时的处理事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
			// On leave, the tab goes back to the current-page color if it is the current tab, and
			// to the plain color otherwise; the hover and current-page colors are both DarkGray.
			TextBlock pageInfo = (sender as Border).Child as TextBlock;
			if (currentPageIndex == Convert.ToInt32(pageInfo.Tag))
				(sender as Border).Background = new SolidColorBrush(currentPageColor);
			else
				(sender as Border).Background = new SolidColorBrush(pageBackColor);
		}

		/// <summary>
		/// 改变页面按钮的背景色
		/// </summary>
		/// <param name="clickBorder"></param>
		private void ChangeBackColor(Border clickBorder) {
			StackPanel panel = (StackPanel)GetTemplateChild("pnl");
			// Every child of the panel is cast to Border, so the panel must hold only tabs.
			foreach (Border border in panel.Children) {
				if (border.Equals(clickBorder))
					border.Background = new SolidColorBrush(currentPageColor);
				else
					border.Background = new SolidColorBrush(pageBackColor);
			}
		}
	}
}
