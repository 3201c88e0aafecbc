/*
 * Handles sorting, on-demand cell values and column setup for the grid when it binds data. Sort
 * clicks are sorted locally, or turned into an order list for the pager. Expression and base-info
 * cells get their values from the row record and XWClientBaseInfoCache. After each bind, the
 * selection is restored, row expand info is set, the base-info cache is refreshed from the key
 * fields, and expression text is replaced. DoConfigColumns fills baseInfoKeyFields, which
 * DoAfterDataBind and LoadDisplayCaption read later. The Create* methods record data fields in
 * loadedDataColumns, which is cleared after every bind.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections;
using System.Collections.Generic;

using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Collections;
using Galbenia.Net;
using ArrayList = Galbenia.Collections.ArrayList;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 西挖自己扩展过的DataGrid
	/// </summary>
	public partial class XWGrid: DataGrid
	{
		#region 基础信息相关


		/// <summary>
		/// 是否自动的挖掘基础资料
		/// </summary>
		public bool AutoBuildBaseInfo
		{
			// With no per-grid value set, the getter falls back to the client-wide setting, so the
			// nullable field tells "unset" apart from an explicit false.
			get
			{
				if (autoBuildBaseInfo == null || autoBuildBaseInfo == null)
					return XWClientSettings.XWGridAutoBuildBaseInfo;

				return autoBuildBaseInfo.Value;
			}
			set
			{
				autoBuildBaseInfo = value;
			}
		}
		#endregion

		#region DataGrid覆盖

		/// <summary>
		/// With no pager, or with client sorting, the grid sorts locally. Otherwise it collects
		/// every sorted column, in column order, and passes the list to the pager.
		/// </summary>
		protected override void DoProcessSort(Column clickColumn)
		{
			DataPager pager = FindPager();
			if (pager == null || IsClientSort)
			{
				foreach (Column c in ColumnsItemsInternal)
				{
					if (c.IsSorted)
					{
						// Because of the break, only the first sorted column is sorted and
						// reported to DoAfterProcessSort.
						ProcessColumnSort(c);
						DoAfterProcessSort(clickColumn);
						break;
					}
				}
			}
			else
			{
				// LastOrders is cleared first so that it holds exactly the orders sent in this
				// request. It shares the same order objects as lastColum.
				LastOrders.Clear();
				System.Collections.IList lastColum = new ArrayList();
				foreach (Column c in ColumnsItemsInternal)
				{
					if (c.IsSorted)
					{
						_ScriptDataOrder od = new _ScriptDataOrder { dataField = (c).DataField, ascending = c.IsSortAscending };
                        //记录表达式列的标记
                        if (ColumnExpressions.ContainsKey(c.DataField))
                        {
                            // The flag tells the pager which orders refer to computed expression
                            // columns rather than stored fields.
                            od.IsExpression = true;
                        }
						lastColum.Add(od);
						LastOrders.Add(od);
					}
				}
				pager.RefreshSort(lastColum);
			}
		}
		#endregion

		/// <summary>
		/// Number columns with an expression are recalculated for each cell read, then the
		/// expression columns and the column summary are refreshed. Every column then goes on to
		/// the expression text check.
		/// </summary>
		private void GetExpressionCellValue(ColumnGetCellValueEventArgs e, Column column, IHashObject record)
		{
			if (column is XWNumberColumn && ColumnExpressions.ContainsKey(column.DataField))
			{
				e.Value = GetExpressionColumnValue(column, record, e.RowIndex);
                //生成新单据
                if (record.Count == 0)
                {
                    // An empty record, as in a new document, always shows an empty value, whatever
                    // the expression gave.
                    e.Value = null;
                }
				// Writing back only when the record is non-empty keeps new blank records from
				// gaining fields. Writing back also requires a visible column and the client
				// setting.
				if (XWClientSettings.SaveDynamicExpressionColumnValue && record.Count > 0 && column.IsVisible)
					record[column.DataField] = e.Value;

				RefreshExpressionColumns();
				CalcColumnSummary(column);
			}

			GetXWExpressionTextCellValue(e, column, record);
		}

         //表达式文本列.
        private void GetXWExpressionTextCellValue(ColumnGetCellValueEventArgs e, Column column, IHashObject record)
        {
            if (column is XWExpressionTextColumn)
            {
                var col = column as XWExpressionTextColumn;

                string exp = col.Expression;

                // A bool under "__" plus the field name, such as "__Remark", marks a value the
                // user typed. When it is set, the stored value stays and nothing is recomputed.
                bool hasSetInput = record.GetValue<bool>("__" + e.Column.DataField);
                //初始化界面不要计算
                if (!hasSetInput && !string.IsNullOrEmpty(exp) && record.Count > 0)
                {
                    // The cast assumes the event args derive from DataGridRowEventArgsBase, which
                    // is where the row index comes from.
                    var value = GetExpressionColumnValue(column, record, (e as DataGridRowEventArgsBase).RowIndex);

                    //如果字段类型是DateTime，表达式不会出现DateTime 类型的，都是把DateTime 转字符串的，
                    //所以这里变成DateTime格式化 displayformat="{0:yyyy-MM-dd}"，不十分好，
                    DateTime result = new DateTime();
                    // A result equal to the expression text itself is passed through unchanged.
                    if (value != null && !exp.Equals(value))
                    {
                        double num;
                        // Numbers take priority: "12.5" parses as a double and stays as it is.
                        // Text that parses only as a date is reformatted as year-month-day.
                        if (!double.TryParse(value.ToString(), out num) && DateTime.TryParse(value.ToString(), out result))
                        {
                            value = result.ToString("yyyy-MM-dd");
                        }
                    }
           
                    e.Value = value;
                    // The result is also stored in the record, so later reads of the field see the
                    // computed text.
                    record[column.DataField] = value;
                }
            }
        }

        //如果是当前正在编辑的单元格，应该采用输入的值.
        //如果不是编辑单元格，检测当前行是否存在编辑单元格，如果存在，检测是否影响当前表达式.
        private bool HandleXWExpressionTextColumn(IHashObject record, ColumnGetCellValueEventArgs e, Column col)
        {
            // Returns false for any column that is not an expression text column.
            if (!(col is XWExpressionTextColumn))
                return false;
            // The cell that is being edited keeps its typed value, so the method returns true
            // without recomputing it.
            if (EditingRow != null
                && col == EditingRow.Cells[CurrentColumnIndex].OwningColumn)
            {
                return true;
            }

            var editColumn = col as XWExpressionTextColumn;
            // KeepUserInput columns show whatever string is stored in the record. The default of
            // "" is used when the field is absent.
            if (editColumn.KeepUserInput)
            {
                string dataField = record.GetValue<string>(col.DataField,"");
                if (dataField != null)
                {
                    e.Value = dataField;
                    return true;
                }else{
                    return false;
                }
            }

            // With no editing row there is no typed input to consider, so the method returns
            // false.
            if (EditingRow == null) //如果当前编辑行是当前行.
            {
                return false;
            }

            // Rows other than the one being edited return true.
            if (EditingRow.Index != e.RowIndex)
            {
                return true;
            }

            var column = EditingRow.Cells[CurrentColumnIndex].OwningColumn;

            string column_field = column.DataField.ToLower();
            // An empty expression depends on no field, so the method returns true.
            if (string.IsNullOrEmpty(editColumn.Expression))
            {
                return true;
            }

            // Both the expression and the edited field name are lowercased, so the search for the
            // field inside the expression ignores case.
            string col_text_exp = editColumn.Expression.ToLower();
            var running_col_exp = col_text_exp;
            int index = 0;
            do
            {
                index = running_col_exp.IndexOf(column_field);
                if (index == -1)
                {
                    break;
                }
                //前后字符是\c 
                if (index == 0 || !char.IsLower(running_col_exp[index - 1]))
                {
                    var index_end = index + 1 + editColumn.Expression.Length;
                    if (index_end >= column_field.Length || !char.IsLower(column_field[index_end - 1]))
                    {
                        return false;
                    }
                }
                index += column_field.Length;
                running_col_exp = running_col_exp.Substring(column_field.Length) + 1;
            } while (index < col_text_exp.Length);

            // If no match returned false, the decision passes to the virtual overload. That
            // overload returns true unless a subclass overrides it.
            return HandleXWExpressionTextColumn(column, e);
        }

		//用于重写
        /// <summary>
        /// 处理文本表达式
        /// </summary>
		protected virtual bool HandleXWExpressionTextColumn(Column editColumn, ColumnGetCellValueEventArgs e)
        {
            return true;
        }

		private void DoBeforeDataBind(object sender, EventArgs e)
		{
			DataGrid grid = sender as DataGrid;
			System.Collections.IList list = grid.DataSource;

			// The pending default grouping is applied once. The flag is reset before
			// CheckCollapseGroup, so later binds do not apply it again.
			if (refreshDefaultGrouingStatePager)
			{
				refreshDefaultGrouingStatePager = false;
				XWBaseInfoColumn column = FindColumn(collapsingOrGroupingColumnName) as XWBaseInfoColumn;
				CheckCollapseGroup(column, true);
			}
		}

		//读取转换为中文显示的数据. 
		protected override void DoAfterDataBind()
		{
            //先恢复记录的index
            if (rowIndex != -1)
                this.SelectedRowIndex = rowIndex;

			base.DoAfterDataBind();

			SetRowsExpandInfo();

			bool hasColumnVisible = false;
			foreach (Column col in Columns)
			{
				if (col.IsVisible)
				{
					hasColumnVisible = true;
					break;
				}
			}
			// If binding leaves no visible column, the configuration did not apply, so the grid
			// falls back to its default configuration.
			if (!hasColumnVisible)
			{
			    //未配置成功,如果恢复默认.
			    new Reset(this).DoResetConfig();
			}

            bool isUpdateCache = false;

			foreach (var keyField in baseInfoKeyFields)
			{
				// When the grid has a pager, the cache refresh is skipped entirely, because the
				// loop breaks on its first entry.
				if (HasPager)
					break;
				// The key has the form "$Type$Field", so splitting on '$' gives "", Type, Field.
				// For example, "$Goods$GoodsId" gives the type "Goods".
				string typeName = keyField.Key.Split('$')[1];
				//使用XWBaseInfoColumn中保存的值.
				string field = keyField.Value.ToString();
				// Key values are collected from the bound rows. A field with no values leaves the
				// cache for that type untouched.
				object[] values = GetKeyVaues(DataSource, field);
                if (values.Length == 0)
                {
                    continue;
                }
				XWClientBaseInfoCache.UpdateCache(typeName, field, values);
                isUpdateCache = true;
			}

            loadedDataColumns.Clear();

            // Text replacement runs only when the cache was updated or expression columns exist.
            if (!isUpdateCache && ColumnExpressions.Count == 0)
                return;
			//存在基础资料列或者表达式列需要替换值.
			DoCheckExpressionColumnReplaceText();

		}

		private void SetRowsExpandInfo()
		{
			// The && binds tighter than ||, so this reads: SelectedColumn is null, or UnitColumn
			// is null while tree expand is enabled.
			if(SelectedColumn == null || UnitColumn == null && EnableTreeExpand)//如果是在树状状态下查询时会为null.重新给SelectedColumn 和 UnitColumn赋值 
			{
				SetSelectedColumn();
			}
			// A selected column that lacks a data field or caption stops expand setup.
			if (!CheckSelectedColumn())
				return;

			string[] items = GetColumnNameItems();
			// Expand info needs a four-part name such as "$Type$Field$Display". Splitting it gives
			// "", Type, Field, Display.
			if (!XWClientSettings.UseXiWa3 || DataSource == null || items.Length != 4)
			{
				return;
			}

			// The key column is looked up by "$Type$Field". In distributing mode, work continues
			// even if that column is missing.
			XWBaseInfoColumn baseColumn = FindColumn(string.Format("${0}${1}", items[1], items[2])) as XWBaseInfoColumn;
			if (baseColumn == null && !isDistributing)//配送单
			{
				return;
			}

			SetColumnExpandInfo(baseColumn, items);

			SetUnitColumn();
		}

		private string[] GetColumnNameItems()
		{
			// GetColumnNameItems falls back to UnitColumn's name when the selected column is an
			// expression column, or when its name does not have four parts.
			string[] items = SelectedColumn != null ? SelectedColumn.ColumnName.Split('$') : new string[0];

			if ((SelectedColumn != null && IsExpressionColumn(SelectedColumn)) || items.Length != 4)
			{
				items = UnitColumn != null ? UnitColumn.ColumnName.Split('$') : new string[0];
			}
			return items;
		}

		private void SetUnitColumn()
		{
			// While collapsing with no unit column, the selected column is used as the unit
			// column.
			if (UnitColumn == null && XWGridState == XWGridState.Collapsing)
			{
				UnitColumn = SelectedColumn;
			}
		}

		private bool CheckSelectedColumn()
		{
			// Returns false only when a selected column exists but lacks a data field or caption.
			// A null SelectedColumn passes.
			bool result = SelectedColumn != null && (string.IsNullOrEmpty(SelectedColumn.DataField) || string.IsNullOrEmpty(SelectedColumn.Caption));
			return !result;
		}

		private void SetColumnExpandInfo(XWBaseInfoColumn baseColumn, string[] items)
		{
			// The expand indicator defaults to UnitColumn, else SelectedColumn. If the base column
			// has a RowExpandField, the indicator moves to "$Type$Field$RowExpandField", and
			// nothing is set if that column is missing or hidden.
			Column rowExpandColumn = UnitColumn ?? SelectedColumn;
			// 已隐藏(不可配置)的列和带行展开字段的列
			if (baseColumn != null && !string.IsNullOrEmpty(baseColumn.RowExpandField))
			{
				Column column = FindColumn(string.Format("${0}${1}${2}",
					items[1], items[2], baseColumn.RowExpandField));
                if (column == null || !column.IsVisible)
				{
					return;
				}
                rowExpandColumn = column;
			}

            for (int rowIndex = 0; rowIndex < DataSource.Count; rowIndex++)
			{
				HashObject row = (HashObject)DataSource[rowIndex];
                int nestLevel = row.GetValue<int>(RowLevelField);
                // Rows whose level field is below 1, including rows without the field, get no
                // expand info.
                if (nestLevel < 1) continue;

				bool? isExpand = row.GetValue<bool?>(IsExpandField);
				// While collapsing, a row whose child count field exists and is zero or less gets
				// a null expand state instead of its stored one.
				if (XWGridState == XWGridState.Collapsing
                    && row.ContainsKey(SonNumField)
                    && row.GetValue<int>(SonNumField) <= 0)
				{
					isExpand = null;
				}

				SetRowColumnExpandInfo(rowIndex, rowExpandColumn, nestLevel, isExpand);
			}
		}

		private void SetSelectedColumn()
		{
			// Each base-info column with a RowExpandField is tried in turn, and the first one
			// whose expanded column exists becomes SelectedColumn. If every lookup fails,
			// SelectedColumn ends up null.
			foreach (var col in ColumnsInternal)
			{
				XWBaseInfoColumn baseCol = col as XWBaseInfoColumn;
				if (baseCol == null || string.IsNullOrEmpty(baseCol.RowExpandField))
				{
					continue;
				}
                SelectedColumn = FindColumn(string.Format("${0}${1}${2}", baseCol.TypeName,
                       (baseCol as Column).DataField, baseCol.RowExpandField));
				if (SelectedColumn != null)
				{
					break;
				}
			}
		}

        private void GetBaseInfoCellValue(ColumnGetCellValueEventArgs e,Column column)
        {
            // ColumnName has the form "$Type$KeyField$Display". The key value is read from the row
            // and used to fetch the cached base-info record. For DataField "GoodsId_Name", the
            // value is read from "Name".
            var data = (e.RowData as HashObject);
            string field = column.ColumnName;

            string typeName = field.Split('$')[1];
            string realField = field.Split('$')[2];
            // For columns with a custom caption, the key field is taken from the first
            // BaseInfoColumnInfos entry of the same type. The method returns without a value if no
            // entry matches.
            if (CustomColumnsCatpion.ContainsKey(field))
            {
                realField = null;
                foreach (var item in this.BaseInfoColumnInfos)
                {
                    if (typeName == item.TypeName)
                    {
                        realField = item.ColumnName;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(realField))
                {
                    return;
                }
                realField = realField.Split('$')[2];
            }
            if (data.ContainsKey(realField))
            {
                object key = data[realField];

                IHashObject record = data;
                // A null key leaves the lookup on the row itself rather than on the cache.
                if (key != null)
                    record = XWClientBaseInfoCache.GetRecord(typeName, key);

                if (record == null || !record.ContainsKey(column.DataField.Split('_')[1]) || record[column.DataField.Split('_')[1]] == null)
                {
                    // When the record has no value, "_costom" columns fall back to the raw value
                    // stored in the row under their own DataField.
                    if (column.DataField.Contains("_costom") && data.ContainsKey(column.DataField))
                        e.Value = data[column.DataField];
                    else
                        e.Value = null;
                }
                else
                {
                    e.Value = record[column.DataField.Split('_')[1]];
                }
            }
        }

		/// <summary>
		/// Matches on "DisplayField", trimmed and ignoring case. With no match, the outputs stay ""
		/// and 0. DecimalDigits copies the scale only when the number type's NumberFormat is 2. For
		/// example, DecimalScale 4 with format 2 gives 4 digits, and otherwise 0.
		/// </summary>
		private void GetCustomColumnNumberTypeName(object[] displayFields, string displayField, out string typeName, out int decimalScale, out int decimalDigits)
		{
			typeName = "";
			decimalScale = 0;
			decimalDigits = 0;
			displayField = displayField.Trim().ToLower();
			foreach (object item in displayFields)
			{
				HashObject fieldInfo = (HashObject)item;
				string field = fieldInfo.GetValue<string>("DisplayField");
				if (string.IsNullOrEmpty(field))
					continue;
				if (field.Trim().ToLower() != displayField)
					continue;

				typeName = fieldInfo.GetValue<string>("CustomFieldTypeName");
				decimalScale = fieldInfo.GetValue<int>("DecimalScale");
				IHashObject numberType = NumberTypeInfos.GetValue<IHashObject>(typeName);
				if (numberType != null && numberType.GetValue<int>("NumberFormat", 0) == 2)
					decimalDigits = decimalScale;
				return;
			}
		}

		/// <summary>
		/// Matches on "DataField" and returns the lowercased TypeName. It returns "" when there is
		/// no match or the type name is empty.
		/// </summary>
		private object GetBaseNumberTypeName(object[] displayFields, string displayField)
		{
			foreach (object item in displayFields)
			{
				HashObject fieldInfo = (HashObject)item;
				string field = fieldInfo.GetValue<string>("DataField");
				if (string.IsNullOrEmpty(field))
					continue;

				displayField = displayField.Trim().ToLower();
				if (field.Trim().ToLower() == displayField)
				{
					string typeName = fieldInfo.GetValue<string>("TypeName");
					return string.IsNullOrEmpty(typeName) ? "" : typeName.ToLower();
				}
			}
			return "";
		}

		/// <summary>
		/// Returns a bare column when the type has no config. Type "Goods", field "GoodsId" and
		/// display "Price" give ColumnName "$Goods$GoodsId$Price" and DataField "GoodsId_Price".
		/// Custom columns get the type prefixed, as in "GoodsGoodsId_Price".
		/// </summary>
		private XWNumberColumn CreateXWNumberColumn(string typeName, string dataField, string displayField, bool isCustomColumn = false)
		{
			XWNumberColumn column = new XWNumberColumn();
			if (BaseInfoConfigs == null || !BaseInfoConfigs.ContainsKey(typeName))
				return column;

			HashObject config = BaseInfoConfigs.GetValue<HashObject>(typeName);
			object[] displayFields = config.GetValue<object[]>("DisplayFields");
			column.ColumnName = "$" + typeName + "$" + dataField + "$" + displayField;
			column.DataField = dataField + "_" + displayField;
			if (isCustomColumn || CustomColumnsCatpion.ContainsKey(column.ColumnName))
				column.DataField = typeName + column.DataField;
			// Non-custom columns take their number type from the DataField match. Custom columns,
			// or an empty result, fall back to the DisplayField lookup, which also sets the
			// decimals.
			if (!isCustomColumn)
				column.TypeName = GetBaseNumberTypeName(displayFields, displayField).ToString();
			if (isCustomColumn || string.IsNullOrEmpty(column.TypeName))
			{
				string numberTypeName;
				int decimalScale;
				int decimalDigits;
				GetCustomColumnNumberTypeName(displayFields, displayField, out numberTypeName, out decimalScale, out decimalDigits);
				column.TypeName = numberTypeName;
				column.DecimalDigits = decimalDigits;
				column.DecimalScale = decimalScale;
			}
			column.DesignCaption = column.Caption = GetDataFieldCaption(typeName, dataField, displayField);
			column.Width = new DataGridLength(GetDefaultColumnWidth(typeName, dataField, displayField));
			// Each data field is recorded only once, even if the column is built again before the
			// next bind clears the list.
			if (!loadedDataColumns.Contains(column.DataField))
				loadedDataColumns.Add(column.DataField);
			return column;
		}

		private XWSelectorColumn CreateXWSelectorEditColumn(string typeName, string dataField, string displayField)
		{
			XWSelectorColumn column = new XWSelectorColumn();
			if (BaseInfoConfigs == null || !BaseInfoConfigs.ContainsKey(typeName))
				return column;

			HashObject config = BaseInfoConfigs[typeName] as HashObject;
			object[] displayFields = (object[])config["DisplayFields"];
			column.ColumnName = "$" + typeName + "$" + dataField + "$" + displayField;
			column.DataField = dataField + "_" + displayField;
			column.DisplayField = displayField;
			column.TypeName = GetBaseNumberTypeName(displayFields, displayField).ToString();
			// When no number type is configured, the selector uses the base-info type itself.
			if (string.IsNullOrEmpty(column.TypeName))
				column.TypeName = typeName;
			column.DesignCaption = column.Caption = GetDataFieldCaption(typeName, dataField, displayField);
			column.Width = new DataGridLength(GetDefaultColumnWidth(typeName, dataField, displayField));
			if (!loadedDataColumns.Contains(column.DataField))
				loadedDataColumns.Add(column.DataField);
			return column;
		}

		/// <summary>
		/// Date and check-box columns need no base-info config, so they are built from the names
		/// alone.
		/// </summary>
		private DateColumn CreateDateColumn(string typeName, string dataField, string displayField)
		{
			DateColumn column = new DateColumn();
			column.DataField = dataField + "_" + displayField;
			column.ColumnName = "$" + typeName + "$" + dataField + "$" + displayField;
			column.DesignCaption = column.Caption = GetDataFieldCaption(typeName, dataField, displayField);
			column.Width = new DataGridLength(GetDefaultColumnWidth(typeName, dataField, displayField));
			return column;
		}

		private DropDownColumn CreateDropDownColumn(string typeName, string dataField, string displayField)
		{
			DropDownColumn column = new DropDownColumn();
			if (BaseInfoConfigs == null || !BaseInfoConfigs.ContainsKey(typeName))
				return column;

			HashObject config = BaseInfoConfigs.GetValue<HashObject>(typeName);
			object[] displayFields = config.GetValue<object[]>("DisplayFields");
			// The drop-down items come from the matching field's DefaultValues. If none are found,
			// GetBaseDropDownDataSource throws and the column is not created.
			column.DataSource = GetBaseDropDownDataSource(displayFields, displayField);
			column.ColumnName = "$" + typeName + "$" + dataField + "$" + displayField;
			column.DataField = dataField + "_" + displayField;
			column.DesignCaption = column.Caption = GetDataFieldCaption(typeName, dataField, displayField);
			column.Width = new DataGridLength(GetDefaultColumnWidth(typeName, dataField, displayField));
			return column;
		}

		private object GetBaseDropDownDataSource(object[] displayFields, string field)
		{
			foreach (object item in displayFields)
			{
				HashObject fieldInfo = (HashObject)item;
				string name = fieldInfo.GetValue<string>("DataField");
				// Field names are compared trimmed and ignoring case. Fields without DefaultValues
				// are skipped, so a later entry with the same name can still supply them.
				if (string.IsNullOrEmpty(name) || name.Trim().ToLower() != field.Trim().ToLower())
					continue;
				HashObject defaultValues = fieldInfo.GetValue<HashObject>("DefaultValues");
				if (defaultValues != null)
					return defaultValues;
			}
			// A drop-down column must have default values; the matching field's values are used,
			// and having none is a configuration error that throws.
			throw new ArgumentException(string.Format("【{0}】列为DropDown类型，但是没有找到提供的默认值", field));
		}

		private CheckBoxColumn CreateCheckBoxColumn(string typeName, string dataField, string displayField)
		{
			CheckBoxColumn column = new CheckBoxColumn();
			column.ColumnName = "$" + typeName + "$" + dataField + "$" + displayField;
			column.DataField = dataField + "_" + displayField;
			column.DesignCaption = column.Caption = GetDataFieldCaption(typeName, dataField, displayField);
			column.Width = new DataGridLength(GetDefaultColumnWidth(typeName, dataField, displayField));
			return column;
		}

		private string LoadDisplayCaption(string typeName, string keyField, string displayField)
		{
			// Returns null unless the key column is registered, exists, and has captions.
			// DisplayFields and DisplayCaptions must split into the same count.
			string columnName = GetXWBaseInfoColumnName(typeName, keyField);
			if (!baseInfoKeyFields.ContainsKey(columnName) || FindColumn(columnName) == null)
				return null;

			XWBaseInfoColumn column = (XWBaseInfoColumn)FindColumn(columnName);
			if (string.IsNullOrEmpty(column.DisplayCaptions))
				return null;

			string[] fields = column.DisplayFields.Split(',');
			string[] captions = column.DisplayCaptions.Split(',');
			if (fields.Length != captions.Length)
				return null;
			return GetCaption(fields, captions, displayField);
		}

		private string GetCaption(string[] displayFields, string[] displayCaptions, string displayField)
		{
			// Fields and captions pair up by position. For example, "Code,Name" with "No.,Title"
			// looked up by "name" gives "Title".
			int index = 0;
			foreach (string field in displayFields)
			{
				if (field.ToLower().Trim().Equals(displayField.ToLower().Trim()))
					return displayCaptions[index];
				index++;
			}
			return null;
		}

		private void LoadColumnCaptionConfig()
		{
		}

		protected override void DoConfigColumns()
		{
			// Dynamic and custom columns are handled before the column scan, so the scan sees
			// them.
			HandlerDynamicColumn();
			HandlerCustomerEmpolder();
			isAllowSort = base.AllowSort;
			IList<XWBaseInfoColumnInfo> baseInfoColumns = new List<XWBaseInfoColumnInfo>();
			// The last visible column is captured before any expansion, so a trailing row delete
			// column can stay last.
			Column lastVisibleColumn = ColumnsInternal.LastVisibleColumn;
			hasExpressionTextColumn = false;

			foreach (Column column in ColumnsInternal)
			{
				if (column is XWBaseInfoColumn)
				{
					XWBaseInfoColumn baseColumn = column as XWBaseInfoColumn;
					string columnName = baseColumn.ColumnName;
					// The first DataField registered for a column name is kept. Later
					// configurations do not overwrite it.
					if (!baseInfoKeyFields.ContainsKey(columnName))
						baseInfoKeyFields.Add(columnName, baseColumn.DataField);
					// An explicit OnlyExpandVisible of false skips expansion. A hidden column is
					// expanded only when SaveInitConfig is set.
					if (baseColumn.OnlyExpandVisible == false)
						continue;
					if (!baseColumn.IsVisible && !baseColumn.SaveInitConfig)
						continue;

					baseInfoColumns.Add(new XWBaseInfoColumnInfo(baseColumn));
					// The original base-info column is hidden, and its expanded display columns
					// take its place.
					baseColumn.IsVisible = false;
				}
				else if (column is XWExpressionTextColumn)
				{
					(column as TextColumnBase).GetCellValue += _DoGetCellValue;
					hasExpressionTextColumn = true;
				}
			}

			//倒序展开基础资料列
			for (int i = baseInfoColumns.Count - 1; i >= 0; i--)
			{
				XWBaseInfoColumnInfo info = baseInfoColumns[i];
				bool needExpand = info.OnlyExpandVisible.HasValue
					? info.OnlyExpandVisible.Value
					: (info.IsVisible || info.SaveInitConfig);
				if (!needExpand)
					continue;
				ExpandBaseInfoColumn(info, info.Index, info.DisplayIndex, false);
			}

			ExpandAffixationColumn(lastVisibleColumn);
			ExpandCustomBaseInfoColumn();

			// Expression columns go at the end, but before a trailing row delete column.
			int expressionIndex = ColumnsInternal.Count;
			if (lastVisibleColumn is RowDeleteColumn)
				expressionIndex--;
			ExpandExpressionColumns(expressionIndex);

			if (!isDistributing && serverInfo != null)
				ApplyNumberConfig(serverInfo.GetValue<HashObject>("numberConfigs"));
			SetAllowSort();
		}

		private void SetAllowSort()
		{
			if (string.IsNullOrEmpty(AllowSortColumns))
				return;

			// AllowSortColumns is a comma list of DataFields. Every column not listed loses
			// sorting, so one entry turns sorting off everywhere else.
			string[] fields = AllowSortColumns.Split(',');
			List<string> sortFields = new List<string>(fields);
			if (fields.Length > 0)
			{
				foreach (Column column in Columns)
				{
					column.AllowSort = sortFields.Contains(column.DataField);
				}
			}
		}

		private void HandleBaseInfoColumn(Column column, IList<XWBaseInfoColumnInfo> baseInfoColumns)
		{
			string columnName = column.ColumnName;
			// Registers the key field whether or not the column is visible. Only visible columns
			// are collected for expansion and then hidden.
			if (!baseInfoKeyFields.ContainsKey(columnName))
				baseInfoKeyFields.Add(columnName, column.DataField);
			if (!column.IsVisible)
				return;

			XWBaseInfoColumn baseColumn = column as XWBaseInfoColumn;
			baseInfoColumns.Add(new XWBaseInfoColumnInfo(baseColumn));
			column.IsVisible = false;
		}

		private void ExpandAffixationColumn(Column lastVisibleColumn)
		{
			foreach (XWBaseInfoColumn column in affixationColumns)
			{
				if (column.DisplayFields == null)
					continue;

				// Affixation columns are appended at the end, before a trailing row delete column.
				// Each source column is hidden after it is expanded.
				int index = ColumnsInternal.Count;
				int displayIndex = ColumnsInternal.Count;
				if (lastVisibleColumn is RowDeleteColumn)
				{
					index--;
					displayIndex--;
				}
				ExpandBaseInfoColumn(new XWBaseInfoColumnInfo(column), index, displayIndex, true);
				column.IsVisible = false;
			}
		}
	}
}
