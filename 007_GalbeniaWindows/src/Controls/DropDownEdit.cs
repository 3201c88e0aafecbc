using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 下拉编辑框：从下拉列表中选择一项，Value 是选中项的值。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerButtonEdit))]
	public class DropDownEdit : DropDownEditBase, IListControl
	{
		/// <summary>
		/// Created once and never replaced, so callers can keep a reference to Items.
		/// </summary>
		private readonly ListItemCollection items = new ListItemCollection();
		private object dataSource;
		private string dataTextField;
		private string dataValueField;
		private DropDownStyle dropDownStyle;
		private int selectedIndex = -1;
		private InnerListBox listBox;

		/// <summary>
		/// Set while the text is written from the selection, so the text change does not look up
		/// the selection again.
		/// </summary>
		private bool isRefreshingText;

		public DropDownEdit()
		{
			DefaultStyleKey = typeof(DropDownEdit);
		}

		protected override void Initialize()
		{
			base.Initialize();
			if (dropDownStyle == DropDownStyle.List)
			{
				// Only the box is read-only: the list can still be opened.
				textBox.IsReadOnly = true;
			}
			RefreshSelectedText();
		}

		protected override void Dispose()
		{
			if (listBox != null)
			{
				listBox.MouseLeftButtonUp -= ListBox_MouseLeftButtonUp;
			}
			base.Dispose();
		}

		#region 数据

		/// <summary>
		/// 列表项
		/// </summary>
		public ListItemCollection Items
		{
			get { return items; }
		}

		public int ItemCount
		{
			get { return items.Count; }
		}

		/// <summary>
		/// 数据源。设置时立即按 DataTextField 和 DataValueField 重建 Items，并清除选择；
		/// 所以这两个属性要先设置。
		/// </summary>
		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				ListControl.FillItems(items, value, dataTextField, dataValueField);
				SelectedIndex = -1;
			}
		}

		/// <summary>
		/// 数据显示字段，用来显示数据源中的项目
		/// </summary>
		public string DataTextField
		{
			get { return dataTextField; }
			set { dataTextField = value; }
		}

		/// <summary>
		/// 数据源的键值用来存储项目数据
		/// </summary>
		public string DataValueField
		{
			get { return dataValueField; }
			set { dataValueField = value; }
		}

		public DropDownStyle DropDownStyle
		{
			get { return dropDownStyle; }
			set { dropDownStyle = value; }
		}

		#endregion

		#region 选择

		/// <summary>
		/// 选中项的序号，-1 表示未选中。设置时显示该项的文本，但不触发 Change 事件。
		/// The index is kept even when no such item exists yet, because markup sets it before the
		/// items are added.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				selectedIndex = value;
				RefreshSelectedText();
			}
		}

		/// <summary>
		/// 选中项对应的数据源条目；未选中或项目不是由数据源生成时为 null。
		/// </summary>
		public object SelectedItem
		{
			get { return (selectedIndex >= 0 && selectedIndex < items.Count) ? items[selectedIndex].Data : null; }
		}

		public override object Value
		{
			get { return ListControl.GetValue(items, selectedIndex); }
			set { SelectedIndex = ListControl.IndexOfValue(items, value); }
		}

		protected override void SetText(string value)
		{
			base.SetText(value);
			selectedIndex = ListControl.IndexOfText(items, value);
		}

		protected override void DoTextChanged()
		{
			base.DoTextChanged();
			if (!isRefreshingText && dropDownStyle == DropDownStyle.Edit)
			{
				// Typed text selects the item with exactly that text, or none.
				selectedIndex = ListControl.IndexOfText(items, textBox.Text.Trim());
			}
		}

		private void RefreshSelectedText()
		{
			isRefreshingText = true;
			try
			{
				RefreshText(ListControl.GetText(items, selectedIndex));
			}
			finally
			{
				isRefreshingText = false;
			}
		}

		/// <summary>
		/// A selection made by the user: the text follows and Change is raised once, here, not
		/// again when the box loses focus.
		/// </summary>
		private void SelectByUser(int index)
		{
			if (index < 0 || index >= items.Count || index == selectedIndex) return;
			SelectedIndex = index;
			DoChange();
			isTextChanged = false;
		}

		/// <summary>
		/// 查找文本以该字符开头的项（不分大小写）。当前项已以它开头时从下一项找起，这样连按同一
		/// 字符会轮流选中这些项。找不到返回 -1。
		/// </summary>
		protected virtual int FindItemByFirstChar(char ch)
		{
			string s = ch.ToString();
			int count = items.Count;
			for (int i = 1; i <= count; i++)
			{
				int index = (selectedIndex + i) % count;
				if (index < 0) index += count;
				string text = items[index].Text;
				if (!string.IsNullOrEmpty(text) && text.StartsWith(s, StringComparison.OrdinalIgnoreCase))
				{
					return index;
				}
			}
			return -1;
		}

		protected override string GetInputAction()
		{
			return "选择";
		}

		#endregion

		#region 下拉列表

		protected override FrameworkElement CreatePopupChild()
		{
			listBox = new InnerListBox();
			listBox.MouseLeftButtonUp += ListBox_MouseLeftButtonUp;
			return listBox;
		}

		/// <summary>
		/// The list is rebuilt from Items each time it opens, with the current item selected.
		/// </summary>
		protected override void InitPopup()
		{
			base.InitPopup();
			listBox.Items.Clear();
			foreach (ListItem item in items)
			{
				listBox.Items.Add(new ListBoxItem { Content = item.Text });
			}
			listBox.SelectedIndex = selectedIndex < items.Count ? selectedIndex : -1;
			if (listBox.SelectedIndex >= 0)
			{
				listBox.ScrollIntoView(listBox.SelectedItem);
			}
		}

		private void ListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			int index = listBox.SelectedIndex;
			CloseUp();
			SelectByUser(index);
			Focus();
		}

		#endregion

		#region 键盘

		/// <summary>
		/// Up and Down step through the items, in the open list or in the box; Enter takes the
		/// item marked in the open list, and Esc closes it.
		/// </summary>
		protected override void DoKeyDown(KeyEventArgs e)
		{
			if (!IsReadOnly && (e.Key == Key.Up || e.Key == Key.Down))
			{
				int step = e.Key == Key.Down ? 1 : -1;
				if (IsDroppedDown)
				{
					int index = listBox.SelectedIndex + step;
					if (index >= 0 && index < listBox.Items.Count)
					{
						listBox.SelectedIndex = index;
						listBox.ScrollIntoView(listBox.Items[index]);
					}
				}
				else
				{
					SelectByUser(selectedIndex + step);
				}
				e.Handled = true;
				return;
			}
			if (IsDroppedDown && e.Key == Key.Enter)
			{
				int index = listBox.SelectedIndex;
				CloseUp();
				SelectByUser(index);
				e.Handled = true;
				return;
			}
			if (IsDroppedDown && e.Key == Key.Escape)
			{
				CloseUp();
				e.Handled = true;
				return;
			}
			base.DoKeyDown(e);
		}

		/// <summary>
		/// In a list-only box, or while the list is open, a typed character selects the next item
		/// whose text starts with it instead of going into the text.
		/// </summary>
		protected override void DoKeyPress(KeyPressEventArgs e)
		{
			if (e.Char >= 32 && (dropDownStyle == DropDownStyle.List || IsDroppedDown))
			{
				e.Handled = true;
				if (IsReadOnly) return;
				int index = FindItemByFirstChar(e.Char);
				if (IsDroppedDown)
				{
					if (index >= 0)
					{
						listBox.SelectedIndex = index;
						listBox.ScrollIntoView(listBox.Items[index]);
					}
				}
				else
				{
					SelectByUser(index);
				}
				return;
			}
			base.DoKeyPress(e);
		}

		#endregion
	}
}
