using System;
using System.Collections;
using Galbenia.Collections;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 列表类控件共用的项目读取与数据源绑定。
	/// </summary>
	internal static class ListControl
	{
		internal static object GetValue(SelectableListBase list, int index)
		{
			return GetValue(list.Items, index);
		}

		internal static string GetText(SelectableListBase list, int index)
		{
			return GetText(list.Items, index);
		}

		internal static int IndexOfValue(SelectableListBase list, object value)
		{
			return IndexOfValue(list.Items, value);
		}

		internal static int IndexOfText(SelectableListBase list, string text)
		{
			return IndexOfText(list.Items, text);
		}

		/// <summary>
		/// Null when the index is outside the list, as with no selection (-1).
		/// </summary>
		internal static object GetValue(ListItemCollection items, int index)
		{
			return (index >= 0 && index < items.Count) ? items[index].Value : null;
		}

		/// <summary>
		/// An empty string when the index is outside the list.
		/// </summary>
		internal static string GetText(ListItemCollection items, int index)
		{
			return (index >= 0 && index < items.Count) ? items[index].Text : string.Empty;
		}

		/// <summary>
		/// The first item whose value equals the given one, or whose value reads the same as text,
		/// so 1 finds an item valued "1"; -1 when none matches or the value is null.
		/// </summary>
		internal static int IndexOfValue(ListItemCollection items, object value)
		{
			if (value == null) return -1;
			string s = value.ToString();
			for (int i = 0; i < items.Count; i++)
			{
				object itemValue = items[i].Value;
				if (itemValue != null && (itemValue.Equals(value) || itemValue.ToString() == s))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The first item with exactly this text, or -1.
		/// </summary>
		internal static int IndexOfText(ListItemCollection items, string text)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].Text == text)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Replaces the items with one per "value=text" entry of a comma-separated list, as the
		/// views write ListItems. A value that reads as a whole number is kept as an int, since
		/// the screens cast the selected value to their enums; an entry without "=" is its own
		/// value and text.
		/// </summary>
		internal static void FillItems(ListItemCollection items, string listItems)
		{
			items.Clear();
			if (string.IsNullOrEmpty(listItems)) return;
			foreach (string entry in listItems.Split(','))
			{
				int index = entry.IndexOf('=');
				string value = index < 0 ? entry : entry.Substring(0, index);
				int number;
				items.Add(new ListItem(int.TryParse(value, out number) ? (object)number : value, entry.Substring(index + 1)));
			}
		}

		/// <summary>
		/// Replaces the items with one per entry of the data source. A row (IHashObject) gives its
		/// textField and valueField entries ("Text" and "Value" when these are not set, as the
		/// screens build their rows); an entry of a dictionary data source (IHashObject, Hashtable)
		/// gives its key as the value and its value as the text, unless the fields name "key" and
		/// "value" otherwise; any other entry is its own value and text. The entry is kept as the item's Data. A null data source leaves the list empty.
		/// </summary>
		internal static void FillItems(ListItemCollection items, object dataSource, string textField, string valueField)
		{
			items.Clear();
			IEnumerable source = dataSource is IDictionary ? GetEntries((IDictionary)dataSource) : dataSource as IEnumerable;
			if (source == null) return;
			foreach (object entry in source)
			{
				object value = entry;
				object text = entry;
				IHashObject row = entry as IHashObject;
				if (row != null)
				{
					value = row[string.IsNullOrEmpty(valueField) ? "Value" : valueField];
					text = row[string.IsNullOrEmpty(textField) ? "Text" : textField];
				}
				else if (entry is DictionaryEntry)
				{
					value = GetPairPart((DictionaryEntry)entry, valueField, true);
					text = GetPairPart((DictionaryEntry)entry, textField, false);
				}
				ListItem item = new ListItem(value, text == null ? string.Empty : text.ToString());
				item.Data = entry;
				items.Add(item);
			}
		}

		/// <summary>
		/// The pair's key or value as the field names it ("key" or "value", as the screens that
		/// list number types write them); another or no field takes the default part.
		/// </summary>
		private static object GetPairPart(DictionaryEntry pair, string field, bool defaultKey)
		{
			if (string.Equals(field, "key", StringComparison.OrdinalIgnoreCase)) return pair.Key;
			if (string.Equals(field, "value", StringComparison.OrdinalIgnoreCase)) return pair.Value;
			return defaultKey ? pair.Key : pair.Value;
		}

		private static IEnumerable GetEntries(IDictionary dictionary)
		{
			foreach (DictionaryEntry entry in dictionary)
			{
				yield return entry;
			}
		}
	}
}
