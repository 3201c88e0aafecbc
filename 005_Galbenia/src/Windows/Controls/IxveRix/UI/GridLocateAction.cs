/*
 * Locate dialog for an XWGrid. It lists the columns that can be searched, restores the last search
 * kept on the grid, and on each search either asks the server for the first matching row index or
 * scans cell text locally. Search state lives on the grid (LastLocateColumn, LastSearchValue,
 * LastSearchItems), so it survives reopening the dialog. hasSearched and isSearchAll give a
 * whole-grid search one wrap: once a match has been found and a later search fails, the search
 * restarts from the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using Galbenia.Web.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class GridLocateAction : PageAction<GridLocateForm, GridLocateServiceProxy>
	{
		private XWGrid targetGrid;
		private GridLocateRange locateRange;
		private Column selectedCol;
		private string searchText;
		private object searchValue;
		private bool isSearchAll;
		public Column LastLocateColumn
		{
			get {
				// The test groups as (set and hidden) or not in Columns, because && binds tighter
				// than ||. When it holds, the stored column and text are both cleared.
				if (
					targetGrid.LastLocateColumn != null && !targetGrid.LastLocateColumn.IsVisible
					|| !targetGrid.Columns.Contains(targetGrid.LastLocateColumn)
				) {
					targetGrid.LastLocateColumn = null;
					targetGrid.LastSearchValue = "";
				}
				return targetGrid.LastLocateColumn;
			}
		}

		private bool hasSearched = false;

		public GridLocateAction(XWGrid targetGrid)
		{
			if (targetGrid == null)
			{
				throw new ArgumentNullException("targetGrid");
			}

			this.targetGrid = targetGrid;
			// Later cleared by DoColumnChange, which runs while the form initializes.
			this.isSearchAll = true;
		}


		public override void Initialize()
		{
			base.Initialize();

			this.RefreshData();

			((TextEditBase)Form.searchText).FilterChars = XWClientSettings.LocateWordFilterChars;

			//设置当前页查找标题头
			{
				if(this.targetGrid.CurrentPageLocate)
					this.Form.Title="当前页表格定位";
			}
			this.Form.InitSystemShortcut();
		}

		internal void DoColumnChange(object sender, EventArgs e)
		{
			// Any column change ends the whole-grid mode, so the next search-all with range 0
			// starts fresh from the top.
			this.isSearchAll = false;
			var column = this.GetSelectedColumn() as Column;

			var isDD = column is DropDownColumn;
			this.Form.edEnum.IsVisible = isDD;
			this.Form.searchText.IsVisible = !isDD;
			if (isDD)
			{
				// The list is rebuilt only when the column differs from the one cached in Tag.
				if (!(this.Form.edEnum.Tag as DropDownColumn == column))
				{
					InitListItems(this.Form.edEnum, column as DropDownColumn);
					this.Form.edEnum.Tag = column;
				}
			}
		}

		private Column GetSelectedColumn()
		{
			var selectedItem = this.Form.locateColList.SelectedItem as IHashObject;
			return (Column)selectedItem["column"];
		}

		/// <summary>
		/// Tries to keep the earlier selected position. A negative index becomes 0, and an index
		/// past the new item count is not applied.
		/// </summary>
		private static void InitListItems(DropDownEdit edit, DropDownColumn column)
		{
			var index = edit.SelectedIndex;
			edit.SelectedIndex = 0;
			edit.Items.Clear();
			edit.Text = "";
			// The cast requires the column's Items to be a List<ListItem>.
			foreach (var item in (List<ListItem>)column.Items)
			{
				edit.Items.Add(new ListItem(item.Value, item.Text));
			}

			if (index < 0) { index = 0; }
			if (index < edit.Items.Count)
			{
				edit.SelectedIndex = index;
			}
		}

		private void RefreshData()
		{
			IHashObjectList items = new HashObjectList();

			Column lastLocateColumn;
			// 上次定位的列不能为空，且必须可见
			if (this.LastLocateColumn == null)
			{
				lastLocateColumn=this.targetGrid.SelectedColumn;
			}
			else
			{
				lastLocateColumn=this.targetGrid.LastLocateColumn;
			}
			int focusedIndex = 0;
			foreach (var col in targetGrid.ColumnsInternal.GetVisibleColumns())
			{
				// Skips parent columns, non-filterable columns and columns that show replacement
				// text.
				if (col.HasChildren || !col.AllowFilter || !String.IsNullOrEmpty(col.ReplaceText))
				{
					continue;
				}

				// 第一行按钮列和批量操作列，不需要定位
				if (this.IsHiddenNumberColumn(col)) continue;

				// Records the position within the built list, not within the grid. If no column
				// matches, the first item is focused.
				if (col == lastLocateColumn) focusedIndex = items.Count;

				var item = new HashObject();
				item["column"] = col;
				item["caption"] = col.DisplayCaption;
				items.Add(item);
			}

			this.Form.locateColList.DataSource = items;
			// With no columns nothing is selected and no settings are restored; the search
			// handlers check for this case.
			if (items.Count == 0)
			{
				return;
			}

			this.Form.locateColList.SelectedIndex = focusedIndex;
			LastFormSetting();
		}

		private void LastFormSetting()
		{
			// Called directly so that the editor matching the selected column is visible before
			// the stored value goes in.
			DoColumnChange(null, null);

			if (this.Form.searchText.IsVisible)
				this.Form.searchText.Text = this.targetGrid.LastSearchValue;
			else
			{
				var tempVal = 0;
				// The dropdown value is restored only when the stored text parses as an integer.
				if (int.TryParse(this.targetGrid.LastSearchValue, out tempVal))
					this.Form.edEnum.Value = tempVal;
			}

			var param = this.targetGrid.LastSearchItems;
			if (param == null) return;
			if (param.ContainsKey("locateRange"))
				this.Form.locateRange.SelectedIndex = int.Parse(param["locateRange"].ToString());
			if (param.ContainsKey("FullMismatch"))
				this.Form.FullMismatch.IsChecked = bool.Parse(param["FullMismatch"].ToString());

		}

		/// <summary>
		/// Hides plain NumberColumns that are not XWNumberColumn. An XWNumberColumn with a footer
		/// is kept when it shows upper case and is otherwise hidden unless the footer is a decimal.
		/// An empty footer keeps the column.
		/// </summary>
		private bool IsHiddenNumberColumn(Column column)
		{
			var footer = column.Footer;
			if (column is NumberColumn)
			{
				if (!(column is XWNumberColumn))
					return true;

				if (!String.IsNullOrEmpty(footer))
				{
					if (ReportUtils.NumberColumnIsUpperCase(column))
					{
						return false;
					}
					else
						return !NumberUtils.IsDecimal(footer);

				}
			}
			return false;
		}

		private void DoLocate(object sender)
		{
			// None gives -1 so the search begins at the first row. Otherwise it uses the absolute
			// index; for example StartRowIndex 40 and SelectedRowIndex 3 give 43.
			int startRowIndex = (locateRange == GridLocateRange.None) ? -1 : targetGrid.SelectedRowIndex + targetGrid.StartRowIndex;
			var colParam = new HashObject(
				new string[] { "dataField", "columnType" },
				new object[] { selectedCol.DataField, ColumnType.Text }
			);
			var upperCaseKind = "";

			if (selectedCol is NumberColumn)
			{
				colParam["columnType"] = ColumnType.Number;
				var col = (NumberColumn)selectedCol;
				// The cast holds because IsHiddenNumberColumn keeps no other number columns in the
				// list.
				upperCaseKind = ((XWNumberColumn)col).UpperCaseKind.ToString();
				colParam.Add(
					new string[]{
						"decimalDigits",
						"decimalScale",
						"displayThousandSeperator",
						"displayEmptyForZero"
					},
					new object[] {
						col.DecimalDigits,
						col.DecimalScale,
						col.DisplayThousandSeperator,
						col.DisplayEmptyForZero
					}
				);
			}


			var info = new HashObject(
				new string[] {
					"startRowIndex",
					"column",
					"forward",
					"searchText",
					"searchValue",
					"fullMismatch",
					"UpperCaseKind"
				},
				new object[] {
					startRowIndex,
					colParam,
					!(locateRange == GridLocateRange.CurrentUp),
					searchText,
					searchValue,
					(Form.FullMismatch.IsChecked || Form.edEnum.IsVisible) ,
					upperCaseKind
				}
			);

			// Saved before the request so that RefreshLocate can compare the next search with this
			// one.
			targetGrid.LastSearchValue = searchText;
			targetGrid.LastLocateColumn = selectedCol;
			var p = new HashObject();
			p["locateRange"] = Form.locateRange.SelectedIndex;
			p["FullMismatch"] = Form.FullMismatch.IsChecked;
			targetGrid.LastSearchItems = p;

			Service.AutoDisableOwningForm = true;
			Service.GetFirstRowPos(targetGrid.Pager.ID, info, searchedIndex =>
			{
				if (searchedIndex < 0)
				{
					// When nothing follows a previous hit, the search restarts once from the top;
					// hasSearched is cleared so the restart cannot loop.
					if (this.hasSearched && this.isSearchAll)
					{
						this.hasSearched = false;
						this.RefreshLocate(false, sender);
					}
					else
					{
						if (XWClientSettings.LocationSysPrompt)
						{
							MessageBox.Show("找不到记录！");
						}
						(sender as Button).Focus();
					}
				}
				else
				{
					this.hasSearched = true;
					// Integer division: index 57 with PageSize 20 goes to page 2, and with
					// StartRowIndex 40 the selected row becomes 17.
					var pageIndex = searchedIndex / targetGrid.Pager.PageSize;
					targetGrid.Pager.GotoPage(pageIndex, delegate
					{
						targetGrid.SelectedRowIndex = searchedIndex - targetGrid.StartRowIndex;
						(sender as Button).Focus();
					});
				}
			});
		}

		/// <summary>
		/// The same flow as DoLocate, but the matching row comes from a synchronous local scan, so
		/// no page change is needed.
		/// </summary>
		private void DoBillLocate(object sender)
		{
			int startRowIndex = (locateRange == GridLocateRange.None) ? -1 : targetGrid.SelectedRowIndex + targetGrid.StartRowIndex;
			var col = new SearchColumn
			{
				dataField=selectedCol.DataField,
				columnType = ColumnType.Text
			};
			var upperCaseKind = "";

			if (selectedCol is NumberColumn)
			{
				col.columnType=ColumnType.Number;
				var numberCol = (NumberColumn)selectedCol;
				upperCaseKind = ((XWNumberColumn)numberCol).UpperCaseKind.ToString();
				col.decimalDigits = numberCol.DecimalDigits;
				col.decimalScale = numberCol.DecimalScale;
				col.displayThousandSeperator = numberCol.DisplayThousandSeperator;
				col.displayEmptyForZero = numberCol.DisplayEmptyForZero;
			}

			var info = new SearchInfo
			{
				startRowIndex=startRowIndex,
				column = col,
				forward = !(locateRange == GridLocateRange.CurrentUp),
				searchText=searchText,
				searchValue = searchValue,
				fullMismatch = (Form.FullMismatch.IsChecked || Form.edEnum.IsVisible),
				UpperCaseKind = upperCaseKind
			};

			targetGrid.LastSearchValue = searchText;
			targetGrid.LastLocateColumn = selectedCol;
			var param = new HashObject();
			param["locateRange"] = Form.locateRange.SelectedIndex;
			param["FullMismatch"] = Form.FullMismatch.IsChecked;
			targetGrid.LastSearchItems = param;

			var searchedIndex = this.GetBillFirstRowPos(info);
			if (searchedIndex < 0)
			{
				if (this.isSearchAll && this.hasSearched)
				{
					this.hasSearched = false;
					this.RefreshLocate(false, sender);
				}
				else
				{
					if (XWClientSettings.LocationSysPrompt)
					{
						MessageBox.Show("找不到记录！");
					}
					(sender as Button).Focus();
				}
			}
			else
			{
				this.hasSearched = true;
				targetGrid.SelectedRowIndex = searchedIndex - targetGrid.StartRowIndex;
				(sender as Button).Focus();
			}
		}

		private int GetBillFirstRowPos(SearchInfo searchInfo)
		{
			// Starts one row past startRowIndex in the search direction and stops at RecordCount
			// going forward or below 0 going backward.
			int rowChange = searchInfo.forward ? 1 : -1;
			var col = searchInfo.column;
			int recordCount = targetGrid.RecordCount;

			var dataField = col.dataField;
			var column = targetGrid.FindColumn(dataField);
			if (column == null)
				return -1;

			// Both sides are lowercased and full-width slashes become ASCII, so "A／B" matches
			// "a/b".
			var searchText = searchInfo.searchText.ToLower();
			searchText = searchText.Replace("／", "/"); //统一编码问题
			// A null value becomes "", which in full-match mode matches empty cells.
			var searchValue = searchInfo.searchValue != null ? searchInfo.searchValue.ToString().ToLower() : "";
			searchValue = searchValue.Replace("／", "/");
			for (int i = searchInfo.startRowIndex + rowChange;
				searchInfo.forward ? (i < recordCount) : (i >= 0);
				i += rowChange)
			{
				if (column.GetCellText(i) == null)
				{
					continue;
				}
				var text = column.GetCellText(i).ToLower().Replace("／", "/");
				if (searchInfo.fullMismatch)	//完全匹配
				{
					if (text.Equals(searchText) || text.Equals(searchValue))
						return i;
				}
				else if (text.IndexOf(searchText) > -1 || text.IndexOf(searchValue) > -1) //包含
				{
					return i;
				}
			}

			return -1;
		}

		private void RefreshLocate(bool next, object sender)
		{
			if (this.Form.locateColList.SelectedIndex > -1)
			{
				// Reads the column from the list item rather than from the saved grid state.
				selectedCol = this.Form.locateColList.Items[this.Form.locateColList.SelectedIndex].Value as Column;
			}
			if (this.Form.searchText.IsVisible)
			{
				// For the text editor, the text and the value are the same string.
				searchValue = searchText = this.Form.searchText.Text;
			}
			else
			{
				searchText = this.Form.edEnum.Text;
				searchValue = this.Form.edEnum.Value;
			}
			locateRange = (GridLocateRange)int.Parse(this.Form.locateRange.Value.ToString());
			// Continues from the current row only when the column and text equal the last search.
			// When no earlier search is stored, next decides alone.
			bool doNext = (targetGrid.LastLocateColumn == null && string.IsNullOrEmpty(targetGrid.LastSearchValue))
				? next
				: next && (selectedCol == targetGrid.LastLocateColumn && searchText == targetGrid.LastSearchValue);

			// CurrentUp is kept and any other range continues downward.
			var nextEnum = (locateRange == GridLocateRange.CurrentUp) ? GridLocateRange.CurrentUp : GridLocateRange.CurrentDown;
			locateRange = doNext ? nextEnum : GridLocateRange.None;

			if(this.Form.locateColList.SelectedIndex<0)
			{
				MessageBox.Show("没有选择定位列！");
				this.Form.locateColList.Focus();
				return;
			}

			// Empty search text is allowed only with full match.
			if (this.Form.searchText.IsVisible && this.Form.searchText.Text.Trim() == "" && !this.Form.FullMismatch.IsChecked)
			{
				MessageBox.Show("没有勾选【完全匹配】时，必须录入查找内容！");
				this.Form.searchText.Focus();
			}
			else if (targetGrid.HasPager && !targetGrid.PagerShowAll && targetGrid.CurrentPageLocate == false)
				DoLocate(sender);
			else
				DoBillLocate(sender);
		}

		/// <summary>
		/// With range 0, the first click after a column change searches from the top and turns on
		/// whole-grid mode. Later clicks continue from the current row.
		/// </summary>
		internal void doSearchAll(object sender, EventArgs e)
		{
			if (this.Form.locateColList.ItemCount == 0)
			{
				MessageBox.Show("不存在定位项");
				return;
			}

			if (XWClientSettings.IsLocateClose)
			{ 
				// When the setting is on, the dialog is confirmed before the search runs.
				this.Form.DoOk();
			}

			if (this.Form.locateRange.SelectedIndex == 0)
			{
				if (!this.isSearchAll)
				{
					RefreshLocate(false, sender);
					this.isSearchAll = true;
					return;
				}
			}
			else
			{
				this.isSearchAll = false;
			}

			RefreshLocate(true, sender);
		}

		internal void doSearchNext(object sender, EventArgs e)
		{
			if (this.Form.locateColList.ItemCount == 0)
			{
				MessageBox.Show("不存在定位项");
				return;
			}

			// Ends whole-grid mode, so a miss reports "not found" instead of wrapping.
			isSearchAll = false;
			RefreshLocate(true, sender);
		}

		public GridLocateAction(GridLocateForm form)
			: base(form)
		{
		}

		public GridLocateAction()
		{
		}

		protected override GridLocateForm CreateForm()
		{
			return GamlReader.LoadForm<GridLocateForm>("IxveRix/UI/GridLocate.gaml");
		}
	}

	/// <summary>
	/// Typed form of the column description that DoLocate sends as a HashObject; the local scan
	/// uses only dataField.
	/// </summary>
	public class SearchColumn
	{
		public string dataField;
		public ColumnType columnType;
		public int decimalDigits;
		public int decimalScale;
		public Boolean displayThousandSeperator;
		public Boolean displayEmptyForZero;
	}

	/// <summary>
	/// Typed form of the search request built in DoBillLocate and read by GetBillFirstRowPos.
	/// </summary>
	public class SearchInfo
	{
		public Boolean forward;
		public int startRowIndex;
		public string searchText;
		public object searchValue;
		public SearchColumn column;
		public Boolean fullMismatch;
		public string UpperCaseKind;
	}
}
