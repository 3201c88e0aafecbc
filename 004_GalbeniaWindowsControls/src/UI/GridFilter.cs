/*
 * A dialog for editing the filter conditions of a target data grid. Initialize fills the column
 * picker from the target grid's columns, copies the target grid's LastFilters into a local list
 * and shows each one as a row of the inner grid. Picking a column switches between text, number
 * range, date range and list editors; DoAdd checks the entered condition and appends it. DoRemove
 * and DoClear change only the local list. DoFilter alone writes the list back to the target grid
 * and raises its filter event. The local list and the inner grid's rows are kept in the same
 * order, so a list index doubles as a row index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.UI
{
	public class GridFilter : Form
	{
		#region Private Data Members

		private DataGrid targetGrid;
		/// <summary>
		/// Holds one entry per offered column, carrying its data field, its caption and the column
		/// itself.
		/// </summary>
		private HashObjectList columnList;
		/// <summary>
		/// Maps data field to caption for every displayed column that has a data field, including
		/// columns not offered for filtering.
		/// </summary>
		private IDictionary<string, string> columnMap;
		/// <summary>
		/// Working copy of the conditions; the target grid sees changes only when DoFilter runs.
		/// </summary>
		private FilterCollection lastFilters;

		// 界面元素
		internal DropDownEdit edColumns;
		internal VPanel pLike;
		internal TextEdit edValue;
		internal CheckBox cbLike;
		internal VPanel pNumberRange;
		internal NumberEdit edNumberValue1;
		internal NumberEdit edNumberValue2;
		internal NumberEdit edNumberValue3;
		internal VPanel pDateRange;
		internal DateEdit edDateValue1;
		internal DateEdit edDateValue2;
		internal VPanel pEnum;
		internal DropDownEdit edEnum;
		internal Button Add;
		internal Button Delete;
		internal Button Clear;
		internal OkButton OkButton;
		internal CloseButton CloseButton;
		internal DataGrid grid;
		private bool _contentLoaded;

		#endregion

		/// <summary>
		/// Runs once per instance because _contentLoaded is set before the XAML loads; each
		/// FindName result is cast straight to the field's type.
		/// </summary>
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			System.Windows.Application.LoadComponent(this, new Uri("/Galbenia.Windows.Controls;component/UI/DataGrid/GridFilter.xaml", UriKind.Relative));
			this.edColumns = (DropDownEdit)base.FindName("edColumns");
			this.pLike = (VPanel)base.FindName("pLike");
			this.edValue = (TextEdit)base.FindName("edValue");
			this.cbLike = (CheckBox)base.FindName("cbLike");
			this.pNumberRange = (VPanel)base.FindName("pNumberRange");
			this.edNumberValue1 = (NumberEdit)base.FindName("edNumberValue1");
			this.edNumberValue2 = (NumberEdit)base.FindName("edNumberValue2");
			this.edNumberValue3 = (NumberEdit)base.FindName("edNumberValue3");
			this.pDateRange = (VPanel)base.FindName("pDateRange");
			this.edDateValue1 = (DateEdit)base.FindName("edDateValue1");
			this.edDateValue2 = (DateEdit)base.FindName("edDateValue2");
			this.pEnum = (VPanel)base.FindName("pEnum");
			this.edEnum = (DropDownEdit)base.FindName("edEnum");
			this.Add = (Button)base.FindName("Add");
			this.Delete = (Button)base.FindName("Delete");
			this.Clear = (Button)base.FindName("Clear");
			this.OkButton = (OkButton)base.FindName("OkButton");
			this.CloseButton = (CloseButton)base.FindName("CloseButton");
			this.grid = (DataGrid)base.FindName("grid");
		}

		#region Constructor

		/// <summary>
		/// 表格过滤窗口。
		/// </summary>
		/// <param name="targetGrid">目标表格。</param>
		public GridFilter(Galbenia.Windows.Controls.DataGrid targetGrid)
		{
			// The grid is checked before any XAML is loaded.
			if (targetGrid == null)
			{
				throw new ArgumentNullException("targetGrid");
			}
			this.targetGrid = targetGrid;
			this.InitializeComponent();
		}

		#endregion

		/// <summary>
		/// 初始化。
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			this.edValue.FilterChars = "'";
			// RefreshData throws when no column can be filtered, so the shortcut setup after it is
			// then skipped.
			this.RefreshData();
			InitSystemShortcut();
		}

		private void RefreshData()
		{
			this.columnList = new HashObjectList();
			this.columnMap = new Dictionary<string, string>();
			foreach (var column in targetGrid.ColumnsInternal.GetDisplayedColumns())
			{
				if (string.IsNullOrEmpty(column.DataField))
				{
					continue;
				}
				// The caption is recorded before the eligibility checks, so existing conditions on
				// hidden or non-filterable columns still resolve to a caption.
				this.columnMap[column.DataField] = column.DisplayCaption;
				if (!column.IsVisible || column.HasChildren || !column.AllowFilter || !string.IsNullOrEmpty(column.ReplaceText) || IsHiddenNumberColumn(column))
				{
					continue;
				}
				// A list column with no items would give the list editor nothing to choose, so it
				// is left out.
				if (column is DropDownColumn && (column as DropDownColumn).Items.Count == 0)
				{
					continue;
				}
				// 数据集中去筛选列
				var item = new HashObject();
				//Column 类
				item["dataField"] = column.DataField;
				item["caption"] = column.DisplayCaption;
				item["column"] = column;
				this.columnList.Add(item);
			}

			this.edColumns.DataSource = columnList;
			if (this.columnList.Count == 0)
			{
				// This throw comes after the picker's DataSource is set, so the picker is bound to
				// the empty list.
				throw new Exception("不存在过滤项");
			}

			this.lastFilters = new FilterCollection();
			lastFilters.AddRange(targetGrid.LastFilters);
			this.RefreshGrid(); //刷新表格数据
			// A matching row is selected only when more than one condition exists. The index stays
			// valid as a row index because RefreshGrid has already removed unmatched conditions in
			// list order.
			if ((lastFilters.Count > 1) && (this.targetGrid.FocusedColumn != null)) //若过滤条件列表大于1
			{
				string focusedColumnDataField = this.targetGrid.FocusedColumn.DataField;
				if (!String.IsNullOrEmpty(focusedColumnDataField))
				{
					int index = this.lastFilters.IndexOfByDataField(focusedColumnDataField);
					if (index >= 0)
					{
						// Queued on the dispatcher, so the selection runs after the current call
						// returns.
						this.Dispatcher.BeginInvoke(() =>
						{
							this.grid.SelectedRowIndex = index;
						});
					}
				}
			}
			this.SelectFocusedColumn();
		}

		/// <summary>
		/// Builds a row for each condition, in list order, and drops any condition whose data field
		/// is unknown to this grid. Removal waits until enumeration ends, since the list cannot
		/// change while it is being enumerated.
		/// </summary>
		private void RefreshGrid()
		{
			var list = new HashObjectList();
			var unbindedFilters = new List<FilterParams>();
			foreach (var filter in lastFilters)
			{
				var fp = filter;
				var data = this.FilterToData(fp);
				if (data != null)
				{
					list.Add(data);
				}
				else
				{
					unbindedFilters.Add(fp);
				}
			}
			foreach (var filter in unbindedFilters)
			{
				var fp = filter;
				lastFilters.Remove(fp);
			}
			this.grid.DataSource = list;
		}

		private IHashObject FilterToData(FilterParams filter)
		{
			string caption = null;
			// A condition with an empty data field passes with a null caption; only a non-empty
			// field missing from columnMap is rejected.
			if (!string.IsNullOrEmpty(filter.dataField) && !columnMap.TryGetValue(filter.dataField, out caption))
			{
				//过滤条件所和该表格不匹配,不显示
				return null;
			}
			IHashObject item = new HashObject();
			item["displayText"] = filter.GetDisplayText(caption);
			item["filter"] = filter;
			return item;
		}

		/// <summary>
		/// True only for a number column with a non-empty footer that ReportUtils does not mark as
		/// upper case and that NumberUtils.IsDecimal rejects.
		/// </summary>
		private bool IsHiddenNumberColumn(Column column)
		{
			string footer = column.Footer;
			if (column is NumberColumn)
			{
				if (!string.IsNullOrEmpty(footer))
				{
					if (ReportUtils.NumberColumnIsUpperCase(column))
					{
						return false;
					}
					return !NumberUtils.IsDecimal(footer);
				}
			}
			return false;
		}

		private static bool GetFilterIsEmpty(FilterParams filter)
		{
			// Outside ranges, an Equals condition never counts as empty, so an empty list choice
			// can still be added. A range counts as empty only when all three values are empty.
			return (filter.type != DataFilterType.Range)
				? (filter.type != DataFilterType.Equals) && string.IsNullOrEmpty(filter.value)
				: (string.IsNullOrEmpty(filter.value1) && string.IsNullOrEmpty(filter.value2) && string.IsNullOrEmpty(filter.value3));
		}

		private static bool FilterIsNotRight(FilterParams filter)
		{
			bool isRange = filter.type == DataFilterType.Range;
			bool isDate = filter.isDate;
			// 范围
			var value5 = filter.value1;
			var value6 = filter.value2;
			if (!isRange)
			{
				return false;
			}
			// A range with an open bound is accepted. With both bounds set, for example "10" and
			// "5", the lower one is larger and the method returns true.
			if (string.IsNullOrEmpty(value5) || string.IsNullOrEmpty(value6))
			{
				return false;
			}
			return isDate
				? (Convert.ToDateTime(value5) > Convert.ToDateTime(value6))
				: (Convert.ToDecimal(value5) > Convert.ToDecimal(value6));
		}

		private static bool FilterIsEqual(FilterParams filter1, FilterParams filter2)
		{
			if ((filter1.dataField != filter2.dataField) || (filter1.type != filter2.type))
			{
				return false;
			}
			// Ranges compare only value1 and value2, so two ranges that differ only in value3
			// count as equal.
			return (filter1.type != DataFilterType.Range)
				? (filter1.value == filter2.value)
				: ((filter1.value1 == filter2.value1) && (filter1.value2 == filter2.value2));
		}

		private Column GetSelectedColumn()
		{
			IHashObject item1 = (IHashObject)this.edColumns.SelectedItem;
			// Expects an item in the picker to be selected; the item's "column" entry is the
			// Column stored in RefreshData.
			return (Column)item1["column"];
		}

		#region Private Handlers

		private void DoColumnChange(object sender, EventArgs e)
		{
			this.DoChangeColumn(false);
		}

		private void DoChangeColumn(bool focusEdit)
		{
			Column column = this.GetSelectedColumn();
			// List columns get the list editor. Range types get the number or the date editor, by
			// column class. All other columns get the text editor.
			var filterType = GetRealFilterType(column);
			var isRange = filterType == DataFilterType.Range;
			var isEnum = column is DropDownColumn;
			var isLike = !isRange && !isEnum;
			this.pLike.IsVisible = isLike;
			this.pEnum.IsVisible = isEnum;
			var isDate = (column is DateColumn) || (column is DateTimeColumn);
			this.pNumberRange.IsVisible = isRange && !isDate;
			this.pDateRange.IsVisible = isRange && isDate;
			if (isEnum)
			{
				// The Tag records which column filled the list, so the items are rebuilt only when
				// the column changes.
				if (this.edEnum.Tag != column)
				{
					InitListItems(this.edEnum, (DropDownColumn)column);
					this.edEnum.Tag = column;
				}
			}
			if (this.pNumberRange.IsVisible)
			{
				InitNumberEdit(this.edNumberValue1, column);
				InitNumberEdit(this.edNumberValue2, column);
				InitNumberEdit(this.edNumberValue3, column);
			}
			// All editors are reset on every column change, whichever panel is shown.
			if (this.edEnum.ItemCount > 0)
			{
				this.edEnum.SelectedIndex = 0;
			}
			this.edValue.Text = null;
			this.edNumberValue1.Value = null;
			this.edNumberValue2.Value = null;
			this.edNumberValue3.Value = null;
			this.edDateValue1.Value = null;
			this.edDateValue2.Value = null;
			if (focusEdit)
			{
				// Focus is queued on the dispatcher rather than set at once.
				this.Dispatcher.BeginInvoke(() =>
				{
					this.FocusEdit(isRange, isEnum, isDate);
				});
			}
		}

		private void InitNumberEdit(NumberEdit numberEdit, Column column)
		{
			var numberColumn = column as NumberColumn;
			if (numberColumn == null)
				return;
			numberEdit.DecimalDigits = numberColumn.DecimalDigits;
			// A positive DecimalDigits wins: with 2 digits the scale is 2, and with 0 digits and a
			// column scale of 4 it is 4.
			numberEdit.DecimalScale = numberColumn.DecimalDigits > 0 ? numberColumn.DecimalDigits : numberColumn.DecimalScale;
		}

		private void FocusEdit(bool isRange, bool isEnum, bool isDate)
		{
			if (!isRange)
			{
				if (isEnum)
				{
					this.edEnum.Focus();
				}
				else
				{
					this.edValue.Focus();
				}
			}
			else if (isDate)
			{
				this.edDateValue1.Focus();
			}
			else
			{
				this.edNumberValue1.Focus();
			}
		}

		private static DataFilterType GetRealFilterType(Column column)
		{
			// A number column whose DataType is neither Number nor Unknown is filtered as text.
			if (column is NumberColumn && !IsNumberType((column as NumberColumn).DataType))
			{
				return DataFilterType.Like;
			}
			return column.FilterType;
		}

		private static bool IsNumberType(DataType dataType)
		{
			return dataType == DataType.Number || dataType == DataType.Unknown;
		}

		private void DoFilter(object sender, EventArgs e)
		{
			// 设置过滤条件，通告外部
			targetGrid.LastFilters.Clear();
			targetGrid.LastFilters.AddRange(lastFilters);

			FilterItem[] items = new FilterItem[this.lastFilters.Count];
			for (var index = 0; index < this.lastFilters.Count; index++)
			{
				var filter = this.lastFilters[index];
				var item = new FilterItem();
				item.dataField = filter.dataField;
				// An empty list choice becomes an expression: for data field "code" the value is
				// "[code] is not null".
				if (filter.value == "" && filter.isEnum)
				{
					item.type = DataFilterType.Expression;
					item.value = "[" + filter.dataField + "]" + " is not null";
				}
				else
				{
					item.value = filter.value;
					item.type = filter.type;
				}
				item.value1 = filter.value1;
				item.value2 = filter.value2;
				item.value3 = filter.value3;
				items[index] = item;
			}
			var args = new HashObject();
			args["items"] = items;
			this.targetGrid.RaiseGridFilter(args);
		}

		private static void InitListItems(DropDownEdit edit, DropDownColumn column)
		{
			int selectIndex = edit.SelectedIndex;
			edit.SelectedIndex = -1;
			edit.Items.Clear();
			foreach (var item in column.Items)
			{
				edit.Items.Add(new ListItem(item.Value, item.Text));
			}
			// The earlier index is kept when it still fits. With no earlier selection the first
			// item is chosen. An earlier index of 3 over a new two-item list leaves nothing
			// selected.
			if (selectIndex < 0)
			{
				selectIndex = 0;
			}
			if (selectIndex < edit.Items.Count)
			{
				edit.SelectedIndex = selectIndex;
			}
		}

		private static object StrToValue(DropDownEdit edit, string str)
		{
			if (edit.Items.Count==0)
				return null;
			object obj1 = edit.Items[0].Value;
			if (obj1 == null)
			{
				return null;
			}
			try
			{
				// The type of the first item's value decides the target type. An empty string
				// becomes null unless that type is string.
				if (string.IsNullOrEmpty(str) && obj1.GetType() != typeof(string))
				{
					return null;
				}
				return Convert.ChangeType(str, obj1.GetType(), null);
			}
			catch (InvalidCastException)
			{
				return null;
			}
		}

		private static string ValueToStr(object value)
		{
			return (value != null) ? value.ToString() : string.Empty;
		}

		private void DoAdd(object sender, EventArgs e)
		{
			var fp = new FilterParams();
			fp.dataField = (string)this.edColumns.Value;
			Column column = this.GetSelectedColumn();
			var isEnum = column is DropDownColumn;
			fp.value = isEnum ? ValueToStr(this.edEnum.Value) : this.edValue.Text;
			fp.type = GetRealFilterType(column);
			// With the like box unchecked, a Like condition becomes an exact match.
			if (fp.type == DataFilterType.Like && !this.cbLike.IsChecked)
			{
				fp.type = DataFilterType.Equals;
			}
			var isDate = (column is DateColumn) || (column is DateTimeColumn);
			fp.isDate = isDate;
			fp.isEnum = isEnum;
			if (!isDate)
			{
				fp.value1 = this.edNumberValue1.Text;
				fp.value2 = this.edNumberValue2.Text;
				fp.value3 = this.edNumberValue3.Text;
			}
			else
			{
				var date1 = this.edDateValue1.Text;
				var date2 = this.edDateValue2.Text;
				// The time parts make the date range start at midnight of the first day and cover
				// the whole last day.
				fp.value1 = (!string.IsNullOrEmpty(date1)) ? date1 + " 00:00:00" : date1;
				fp.value2 = (!string.IsNullOrEmpty(date2)) ? date2 + " 23:59:59" : date2;
			}
			var isRange = isDate || this.pNumberRange.IsVisible;
			// Taken from the panel that is showing, so focus after a message goes to the editor
			// the user sees.
			isEnum = this.pEnum.IsVisible;
			if (GetFilterIsEmpty(fp))
			{
				Galbenia.Windows.Common.MessageBox.Show("请输入值", () =>
				{
					this.FocusEdit(isRange, isEnum, isDate);
				});
				return;
			}
			if (FilterIsNotRight(fp))
			{
				Galbenia.Windows.Common.MessageBox.Show("≥号后面的值应该小于等于≤号后面的值", () =>
				{
					this.FocusEdit(isRange, isEnum, isDate);
				});
				return;
			}
			var index = 0;
			foreach (var lastFilter in lastFilters)
			{
				if (FilterIsEqual(lastFilter, fp))
				{
					// The matching row shares the list index, because list and rows are kept in
					// the same order.
					this.grid.SelectedRowIndex = index;
					Galbenia.Windows.Common.MessageBox.Show("已有相同过滤条件", () =>
					{
						this.FocusEdit(isRange, isEnum, isDate);
					});
					return;
				}
				index++;
			}
			this.lastFilters.Add(fp);
			if (isEnum)
			{
				// Set before FilterToData builds the row's display text.
				fp.displayValue = edEnum.Text;
			}
			var data = this.FilterToData(fp);
			this.grid.AppendRowData(data);
		}

		private void DoRemove(object sender, EventArgs e)
		{
			var data = this.grid.SelectedRowData;
			if (data == null)
				return;
			var filter = (FilterParams) data["filter"];
			// The condition leaves the list before its row is deleted, which keeps list and rows
			// in step.
			this.lastFilters.Remove(filter);
			try
			{
				this.grid.DeleteSelectedRow();
			}
			finally
			{
			}
		}

		private void DoClear(object sender, EventArgs e)
		{
			if (this.lastFilters != null)
			{
				this.lastFilters.Clear();
			}
			// Setting the DataSource to null empties the inner grid to match the cleared list.
			this.grid.DataSource = null;
		}

		private void SelectFocusedColumn()
		{
			if (this.columnList.Count > 0)
			{
				if (this.targetGrid.FocusedColumn != null)
				{
					// If the focused column's data field is not in the picker, nothing gets
					// selected and the next check falls back to the first item.
					this.edColumns.Value = this.targetGrid.FocusedColumn.DataField;
				}
				if (this.edColumns.SelectedIndex < 0)
				{
					this.edColumns.SelectedIndex = 0;
				}
				this.DoChangeColumn(false);
			}
		}

		#endregion
	}
}
