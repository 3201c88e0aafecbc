using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 列表框：Items 中的每一项显示为一行，Value 是选中项的值。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerListBox))]
	public class ListBox : SelectableListBase
	{
		private InnerListBox listBox;
		private int selectedIndex = -1;
		private DoubleClickHelper doubleClickHelper;

		public event EventHandler Click;
		public event EventHandler DoubleClick;

		public ListBox()
		{
			DefaultStyleKey = typeof(ListBox);
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Assumes the template part is an InnerListBox; anything else fails on the next line.
			listBox = innerControl as InnerListBox;
			// Also attaches the selection handler.
			DoInitElements();
			listBox.MouseLeftButtonUp += ListBox_MouseLeftButtonUp;

			RefreshStyle();
		}

		protected override void Dispose()
		{
			if (listBox != null)
			{
				listBox.SelectionChanged -= ListBox_SelectionChanged;
				listBox.MouseLeftButtonUp -= ListBox_MouseLeftButtonUp;
			}
			base.Dispose();
		}

		/// <summary>
		/// Rebuilds the rows from Items and selects the stored index. The selection handler is
		/// detached meanwhile, so rebuilding raises no Change.
		/// </summary>
		protected override void DoInitElements()
		{
			listBox.SelectionChanged -= ListBox_SelectionChanged;
			try
			{
				listBox.Items.Clear();
				foreach (ListItem item in Items)
				{
					listBox.Items.Add(new ListBoxItem { Content = item.Text });
				}
				if (selectedIndex >= Items.Count)
				{
					selectedIndex = Items.Count - 1;
				}
				listBox.SelectedIndex = selectedIndex;
			}
			finally
			{
				listBox.SelectionChanged += ListBox_SelectionChanged;
			}
		}

		/// <summary>
		/// Items are rebuilt from the new data source at once, so they can be read and selected
		/// right after the assignment; the selection is cleared.
		/// </summary>
		protected override void DoDataSourceChanged()
		{
			ListControl.FillItems(Items, DataSource, DataTextField, DataValueField);
			selectedIndex = -1;
			RefreshItems();
		}

		/// <summary>
		/// 按 Items 刷新显示的行，例如在修改、增删项之后。选择序号保持不变（超出时选最后一项）。
		/// </summary>
		public void RefreshItems()
		{
			if (listBox != null)
			{
				DoInitElements();
			}
		}

		public int ItemCount
		{
			get { return Items.Count; }
		}

		/// <summary>
		/// 选中项的序号，-1 表示未选中。设置时不触发 Change 事件。
		/// Before the template is applied the index is kept as given, since markup sets it before
		/// the items are added.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				selectedIndex = (listBox == null || (value >= 0 && value < Items.Count)) ? value : -1;
				if (listBox != null)
				{
					listBox.SelectionChanged -= ListBox_SelectionChanged;
					try
					{
						listBox.SelectedIndex = selectedIndex;
					}
					finally
					{
						listBox.SelectionChanged += ListBox_SelectionChanged;
					}
				}
			}
		}

		public override object Value
		{
			get { return ListControl.GetValue(this, selectedIndex); }
			set { SelectedIndex = ListControl.IndexOfValue(this, value); }
		}

		public override string Text
		{
			get { return ListControl.GetText(this, selectedIndex); }
			set { SelectedIndex = ListControl.IndexOfText(this, value); }
		}

		private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			selectedIndex = listBox.SelectedIndex;
			DoChange();
		}

		/// <summary>
		/// A release over a row is a click; a second click on the same row within the double-click
		/// time is a double click instead.
		/// </summary>
		private void ListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (listBox.SelectedIndex < 0) return;
			if (doubleClickHelper == null)
			{
				doubleClickHelper = new DoubleClickHelper();
			}
			FrameworkElement row = (FrameworkElement)listBox.Items[listBox.SelectedIndex];
			EventHandler handler = doubleClickHelper.IsDoubleClick(row) ? DoubleClick : Click;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
