/*
 * Expands base-info columns of the grid into one generated column per display field, each named
 * "$type$keyField$displayField". Settings come from client options (BaseInfoDisplayFields,
 * AffixationFieldsPosition), from server info stored by DoGotServerInfo, and from BaseInfoConfigs.
 * ExpandBaseInfoColumn drives the path: GetBaseInfoDisplayFields builds the field keys, permission
 * and disable checks drop fields, GetNewColumnType picks a type, and CreateColumn builds each
 * column before it is inserted. Affixation fields either join a column's own display list or go to
 * separate affixation columns, which RefreshAffixationColumnDisplayIndex orders after normal
 * columns. In bill grids, cell values come through _DoGetCellValue, and sorting first stores those
 * values in the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

using Galbenia.Common;
using Galbenia.Collections;
using Galbenia.IxveRix.Script.Proxy;

namespace Galbenia.Windows.Controls {
	public partial class XWGrid : DataGrid {

		/// <summary>
		/// Copies a column's identity and visibility into a new column whose DisplayFields are the
		/// configured affixation fields for its type that the column does not already show; returns
		/// null when the type has no affixation entry, and the caller then adds nothing.
		/// </summary>
		private XWBaseInfoColumn GetAffixationColumn(XWBaseInfoColumn column) {
			XWBaseInfoColumn tColumn = new XWBaseInfoColumn();
			tColumn.TypeName = column.TypeName;
			tColumn.DataField = column.DataField;
			tColumn.IsVisible = column.IsVisible;
			tColumn.ColumnName = column.ColumnName;
			tColumn.DesignVisible = column.DesignVisible;
			if (!XWClientSettings.BaseInfoDisplayFields.ContainsKey(column.TypeName)) return null;
			else {
				tColumn.DisplayFields = CheckAfficationFields(column.DisplayFields,XWClientSettings.BaseInfoDisplayFields[column.TypeName].ToString());
			}
			return tColumn;
		}

		/// <summary>
		/// Keeps the affixation fields that are absent from displayFields, in order, joined by
		/// commas; matching is exact and case-sensitive, with no trimming. Example: "code,name"
		/// with "name,spec,unit" gives "spec,unit".
		/// </summary>
		private string CheckAfficationFields(string displayFields,string afficationFields) {
			IList<string> displayFieldList = new List<string>();
			foreach(string field in displayFields.Split(',')) {
				if(!displayFieldList.Contains(field)) displayFieldList.Add(field);
			}
			// Starts as null so the first kept field gets no leading comma; if every affixation
			// field is already displayed, null is returned rather than an empty string.
			string retStr = null;
			foreach(string field in afficationFields.Split(',')) {
				if(displayFieldList.Contains(field)) continue;
				if(retStr != null) retStr += ",";
				retStr += field;
			}
			return retStr;
		}

		/// <summary>
		/// Merges affixation fields into the display list, then applies them in one of two ways
		/// depending on AffixationFieldsPosition. The return value also includes ReturnFields.
		/// </summary>
		private string GetBaseInfoConfigFields(XWBaseInfoColumn column) {

			String result = CombineAffixationDisplayFields(column.TypeName, column.DisplayFields);
			// In this mode the column itself is changed, so a later expansion of it creates the
			// affixation fields as ordinary fields; otherwise the column keeps its list and a
			// separate affixation column is queued.
			if(XWClientSettings.AffixationFieldsPosition == AffixationFieldsPosition.EndOfCurrentColumn) column.DisplayFields = result;
			else {
				XWBaseInfoColumn tColumn = GetAffixationColumn(column);
				if(null != tColumn) affixationColumns.Add(tColumn);
			}

			if (string.IsNullOrEmpty(column.ReturnFields)) return result;
			else {
				string reutrnFields = CombineBaseInfoFields(result, column.ReturnFields);
				return reutrnFields;
			}
		}

		/// <summary>
		/// Appends the fields that are missing from displayFields, comparing trimmed, lower-cased
		/// names. Appended names are trimmed and lower-cased, while displayFields stays as given.
		/// Example: "Code,Name" with " name,Price" gives "Code,Name,price".
		/// </summary>
		private string CombineBaseInfoFields(string displayFields, string fields) {
			string retStr = displayFields;
			foreach (string field in fields.Split(',')) {
				bool exist = false;
				foreach (string field2 in displayFields.Split(',')) {
					if (field.Trim().ToLower().Equals(field2.Trim().ToLower())) {
						exist = true;
						break;
					}
				}
				if (exist) {
					continue;
				} else {
					if (retStr != null) {
						retStr += ",";
					}
					retStr += field.Trim().ToLower();
				}
			}
			return retStr;
		}

		/// <summary>
		/// Renumbers visible columns from 1, normal columns first and affixation columns after
		/// them. Example: A, $t$k$spec (affixation), B becomes A=1, B=2, spec=3.
		/// </summary>
		private void RefreshAffixationColumnDisplayIndex() {
			// A saved display order in ConfigData takes precedence, so nothing is renumbered.
			if ((null != ConfigData) && ConfigData.ContainsKey(cColumnsDisplayOrderKey)) return;
			// This local list is separate from the affixationColumns field used by
			// GetBaseInfoConfigFields.
			List<Column> affixationColumns = new List<Column>();
			List<Column> normalColumns = new List<Column>();
			foreach (Column column in ColumnsInternal.GetVisibleColumns()) {
				string columnName = column.ColumnName;
				if (IsAffixationFieldColumn(columnName)) affixationColumns.Add(column);
				else normalColumns.Add(column);
			}
			int i = 1;
			foreach (Column column in normalColumns) {
				column.DisplayIndex = i;
				i++;
			}
			foreach (Column column in affixationColumns) {
				column.DisplayIndex = i;
				i++;
			}
		}

		/// <summary>
		/// True only when the name parses as "$type$key$field", the type has an affixation entry,
		/// the position is not EndOfCurrentColumn, and the field appears in that entry; the
		/// comparison is trimmed and case-insensitive.
		/// </summary>
		private bool IsAffixationFieldColumn(string columnName) {
			string[] baseInfo;
			if (!GetBaseInfoFromColName(columnName, out baseInfo)) return false;
			IHashObject baseInfoDisplayFields = XWClientSettings.BaseInfoDisplayFields;
			if (!baseInfoDisplayFields.ContainsKey(baseInfo[1])) return false;
			XWBaseInfoColumn currentColumn = (XWBaseInfoColumn)FindColumn(baseInfo[2]);
			if (XWClientSettings.AffixationFieldsPosition == AffixationFieldsPosition.EndOfCurrentColumn) return false;
			else {
				string fields = baseInfoDisplayFields.GetValue<String>(baseInfo[1]);
				foreach (string field in fields.Split(',')) {
					if (field.ToLower().Trim().Equals(baseInfo[3].ToLower().Trim())) return true;
				}
				return false;
			}
		}

		protected override IHashObject DoRequireClientInfo() {
			return RequireClientInfo();
		}

		/// <summary>
		/// A null server reply becomes an empty HashObject, so later GetValue calls need no null
		/// check. allowXiWa can only be switched off here: it stays true only when both the local
		/// flag and the server's "allowXiWa" are true.
		/// </summary>
		protected override void DoGotServerInfo(IHashObject serverInfo) {
			this.serverInfo = serverInfo == null ? new HashObject() : serverInfo;
            allowXiWa = allowXiWa && this.serverInfo.GetValue<bool>("allowXiWa");
		}

		/// <summary>
		/// Resolves a caption in this order: LoadDisplayCaption, then the custom caption stored
		/// under "$type$key$display", then the local config entry whose DataField matches
		/// displayField. It returns "" when nothing matches, and CreateColumn treats that as a
		/// reason to reject the column.
		/// </summary>
		private string GetDataFieldCaption(string typeName, string keyField, string displayField) {
			string caption = LoadDisplayCaption(typeName, keyField, displayField);
			if (!string.IsNullOrEmpty(caption)) return caption;
			string key = string.Format("${0}${1}${2}", typeName, keyField, displayField);
			if (CustomColumnsCatpion.ContainsKey(key))
				caption = CustomColumnsCatpion.GetValue<string>(key);
			// A custom caption is replaced by "(DisplayName)Caption" from server info when a
			// server entry matches both DataField and DisplayField; otherwise the custom caption
			// is kept.
			if (!string.IsNullOrEmpty(caption)) {
				// GetServerBaseInfo throws, rather than returning null, when server info lacks
				// baseInfoConfigs or the type.
				object[] displayFields = (object[])GetServerBaseInfo(typeName)["DisplayFields"];
				foreach (HashObject field in displayFields) {
					if (field.GetValue<string>("DataField") == keyField && field.GetValue<string>("DisplayField", null) == displayField) {
						caption = string.Format("({0}){1}", GetServerBaseInfo(typeName).GetValue<string>("DisplayName"), field.GetValue<string>("Caption"));
						break;
					}
				}
				return caption;
			}
			IHashObject baseInfoConfig = GetBaseInfoConfig(typeName);
			if (baseInfoConfig == null) return "";

			object[] dataFields = baseInfoConfig.GetValue<object[]>("DisplayFields");
			foreach (HashObject field in dataFields) {
				// The config entry's DataField is matched against displayField, not keyField.
				// Custom fields get their type's display name as a prefix.
				if (field.GetValue<string>("DataField").ToLower() == displayField.ToLower()) {
					return field.GetValue<bool>("IsCustomField") ? string.Format("({0}){1}", baseInfoConfig.GetValue<string>("DisplayName"), field.GetValue<string>("Caption")) : field.GetValue<string>("Caption");
				}
			}
			return "";
		}

		/// <summary>
		/// Looks up the entry whose DataField equals displayField, ignoring case, and returns its
		/// ReportField; returns "" when there is no config or no entry.
		/// </summary>
		public string GetReportField(string typeName, string displayField) {
			IHashObject baseInfoConfig = GetBaseInfoConfig(typeName);
			if (baseInfoConfig == null) return "";
			object[] dataFields = baseInfoConfig.GetValue<object[]>("DisplayFields");
			foreach (HashObject field in dataFields) {
				if (field.GetValue<string>("DataField").ToLower() == displayField.ToLower()) return field.GetValue<string>("ReportField");
			}
			return "";
		}

		/// <summary>
		/// Width precedence: an existing column found by dataField whose width is above 1, then the
		/// DefaultWidth of the config entry whose DataField exactly equals displayField, then 100.
		/// A width of 1 or less counts as unset.
		/// </summary>
		private int GetDefaultColumnWidth(string typeName, string dataField, string displayField) {
			Column column = FindColumn(dataField);
			if ((null != column) && (column.Width.Value > 1)) return (int)column.Width.Value;
			if (null == BaseInfoConfigs || !BaseInfoConfigs.ContainsKey(typeName)) return 100;

			HashObject baseInfoConfig = (HashObject)BaseInfoConfigs[typeName];
			if (null == baseInfoConfig) return 100;

			object[] fields = (object[])baseInfoConfig["DisplayFields"];
			foreach (HashObject field in fields) {
				// The cast unboxes the value directly, so DefaultWidth must be stored as a boxed
				// int or the cast throws.
				if ((field["DataField"]).ToString() == displayField) return (int)field["DefaultWidth"];
			}

			return 100;
		}

		private HashObject GetServerBaseInfo(XWBaseInfoColumnInfo columInfo) {
			return GetServerBaseInfo(columInfo.TypeName);
		}

		private HashObject GetServerBaseInfo(string typeName) {
			if ((null==serverInfo) || (!serverInfo.ContainsKey("baseInfoConfigs"))) {
				throw new Exception("基本信息配置：" + typeName);
			}
			if (!serverInfo.GetValue<HashObject>("baseInfoConfigs").ContainsKey(typeName)) {
				throw new Exception("找不到基本信息类型：" + typeName);
			}
			return serverInfo.GetValue<HashObject>("baseInfoConfigs").GetValue<HashObject>(typeName);
		}

		/// <summary>
		/// Accepts only names that start with '$' and split into exactly four parts. Example:
		/// "$goods$gid$name" gives type "goods", key "gid" and field "name" at indexes 1 to 3;
		/// "$goods$gid" fails.
		/// </summary>
		private bool GetBaseInfoFromColName(string columnName, out string[] baseInfo) {
			baseInfo = null;

			// The length check comes first so that reading columnName[0] cannot throw on an empty
			// name.
			if ((0 == columnName.Length) || ('$' != columnName[0])) {
				return false;
			}
			baseInfo = columnName.Split('$');
			if (4 != baseInfo.Length) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when the server's permitConfigs list for the type contains the field; the match is
		/// exact and case-sensitive. A missing or empty permitConfigs disallows nothing.
		/// </summary>
		private bool IsDisallowField(string typeName, string dataFiled) {
			IHashObject allPermitConfigs = serverInfo.GetValue<IHashObject>("permitConfigs");
			if (null == allPermitConfigs || allPermitConfigs.Count == 0) return false;
			if (!allPermitConfigs.ContainsKey(typeName)) return false;
			IList permitDataFiled = (IList)allPermitConfigs[typeName];
			foreach (string field in permitDataFiled) {
				if (field.Equals(dataFiled)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Splits on comma or tab but does not trim each entry, so " b" in "a, b" does not match
		/// "b".
		/// </summary>
		private bool CheckFieldExist(string arrDisplayFields, string displayField) {
			char[] flag = { ',', '\t' };
			foreach (string itemCol in arrDisplayFields.Trim().Split(flag)) {
				if (itemCol.Equals(displayField))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Lists the numeric fields of the type that the column does not display, framed by commas.
		/// Example: DisplayFields "name" with Number fields qty and price gives ",qty,price,". The
		/// result is "" for an unknown type and "," for a null config.
		/// </summary>
		private string GetBaseInfoNumberField(XWBaseInfoColumnInfo columnInfo) {
			string rs = ",";
			if (null == BaseInfoConfigs || !BaseInfoConfigs.ContainsKey(columnInfo.TypeName))
				return "";
			HashObject baseInfoConfig = BaseInfoConfigs.GetValue<HashObject>(columnInfo.TypeName);
			if (null == baseInfoConfig) return rs;
			object[] dataFields = baseInfoConfig.GetValue<object[]>("DisplayFields");
			foreach (IHashObject field in dataFields) {
				string sDataField = field.GetValue<string>("DataField");
				if (!CheckFieldExist(columnInfo.DisplayFields, sDataField) && field.GetValue<XWFieldType>("FiledType") == XWFieldType.Number)
					rs += sDataField + ",";
			}
			// Trim removes only whitespace, so the framing commas stay; the leading comma lets the
			// string be appended directly to the display list.
			return rs.Trim();
		}

		/// <summary>
		/// Maps each key "$type$dataField$field" to its display field. Keys keep the column's
		/// original casing, and a repeated field overwrites its earlier entry, leaving one key.
		/// </summary>
		private IHashObject GetBaseInfoDisplayFields(XWBaseInfoColumnInfo baseInfoColumn, bool isAffixationColumn) {
			bool fieldIsInit = (ConfigData == null) || !ConfigData.ContainsKey(cColumnsVisibleKey);
			

			char[] splitChars = { ',', '\t' };
			string arrDisplayFields = baseInfoColumn.DisplayFields.Trim();
			// Example: "name,spec" plus ",qty," gives "name,spec,qty,". CreateColumn later creates
			// these extra numeric columns hidden because they are not in DisplayFields.
			if (!isAffixationColumn) arrDisplayFields += GetBaseInfoNumberField(baseInfoColumn);
			string[] arrFields = arrDisplayFields.Split(splitChars);
			HashObject calcColumnFields = new HashObject();
			foreach (string displayField in arrFields) {
				// Skips the empty pieces left by doubled or trailing separators.
				if(string.IsNullOrEmpty(displayField.Trim())) continue;
				if (IsDisallowField(baseInfoColumn.TypeName, displayField))
					continue;
				string colKey = string.Format("${0}${1}${2}", baseInfoColumn.TypeName, baseInfoColumn.DataField, displayField);
				calcColumnFields[colKey] = displayField;

			}
			

			if (fieldIsInit || isAffixationColumn) return calcColumnFields;
			return calcColumnFields;
		}

		/// <summary>
		/// Returns the type of the entry whose DataField exactly equals displayField, or Text by
		/// default.
		/// </summary>
		private XWFieldType GetNewColumnType(string typeName, string displayField) {
			if (null == BaseInfoConfigs || !BaseInfoConfigs.ContainsKey(typeName) || (null == BaseInfoConfigs[typeName]))
				return XWFieldType.Text;

			HashObject baseInfoConfig = BaseInfoConfigs.GetValue<HashObject>(typeName);
			object[] dataFields = baseInfoConfig.GetValue<object[]>("DisplayFields");
			foreach (IHashObject field in dataFields) {
				if (displayField == field.GetValue<string>("DataField", "")) return field.GetValue<XWFieldType>("FiledType");
			}
			return XWFieldType.Text;
		}

		/// <summary>
		/// Matches the lower-case displayField against a custom field's lower-cased DisplayField or
		/// any entry's lower-cased DataField. When the matched entry is a full custom base-info
		/// field, keyField and displayField are rewritten to its values, and the caller builds the
		/// column name from them.
		/// </summary>
		private XWFieldType GetNewColumnType(ref string typeName, ref string keyField, ref string displayField) {
			if (null == BaseInfoConfigs || !BaseInfoConfigs.ContainsKey(typeName) || (null == BaseInfoConfigs[typeName]))
				return XWFieldType.Text;

			HashObject baseInfoConfig = BaseInfoConfigs.GetValue<HashObject>(typeName);
			object[] dataFields = baseInfoConfig.GetValue<object[]>("DisplayFields");
			foreach (IHashObject field in dataFields) {
				bool isCustomFiled = field.GetValue<bool>("IsCustomField");
				if ((isCustomFiled && field.GetValue<string>("DisplayField", "") != null && displayField == field.GetValue<string>("DisplayField", "").ToLower()) || displayField == field.GetValue<string>("DataField", "").ToLower()) {
					if (IsBaseInfoCustomFiled(field)) {
						keyField = field.GetValue<string>("DataField");
						displayField = field.GetValue<string>("DisplayField");
					}
					return field.GetValue<XWFieldType>("FiledType", XWFieldType.Text);
				}
			}
			return XWFieldType.Text;
		}

		private bool IsBaseInfoCustomFiled(IHashObject info) {
			return info.GetValue<bool>("IsCustomField") && info.GetValue<string>("TypeName") != null && info.GetValue<string>("DisplayField") != null;
		}

 
		/// <summary>
		/// For each computed field key, the method reuses or creates a column; index (insert
		/// position) and displayIndex advance by one for each created column. Field states gathered
		/// in oDisplayColsField are stored in baseInfoFieldLists when the loop ends.
		/// </summary>
		private void ExpandBaseInfoColumn(XWBaseInfoColumnInfo columnInfo, int index, int displayIndex, bool isAffixationColumn) {
			IHashObject oDisplayColsField = new HashObject();
			IHashObject displayFields = GetBaseInfoDisplayFields(columnInfo, isAffixationColumn);
			bool isBillGrid = !HasPager;

			string typeName = columnInfo.TypeName.ToLower();
			string keyField = columnInfo.DataField.ToLower();
			string oldKeyField = keyField;
			XWBaseInfoColumn beforColumn = (XWBaseInfoColumn)FindColumn(columnInfo.ColumnName);
			foreach (KeyValuePair<string, object> pair in displayFields) {
				string displayField = pair.Value.ToString();
				string oDisplayField = displayField;
				// Resets keyField because GetNewColumnType may have rewritten it for the previous
				// field.
				keyField = oldKeyField;
				string colKey = pair.Key;
				if (IsPermitConfig(typeName, displayField)) continue;
				
				Column column = FindColumn(colKey);
				if (null != column) {
					// An existing affixation column is removed and recreated when the last visible
					// column is a RowDeleteColumn; both counters step back by one before the
					// column is rebuilt.
					if (isAffixationColumn && ColumnsInternal.LastVisibleColumn is RowDeleteColumn) {
						Columns.Remove(column);
						column = null;
						index--;
						displayIndex--;
					}
				}
				if (IsDisableFields(columnInfo.ColumnName, displayField)) continue;
				if (null == column) {
					XWFieldType fieldType = GetNewColumnType(ref typeName, ref keyField, ref displayField);

					// If the type lookup renamed the key or field and a column with the renamed
					// name already exists, the field is skipped so no duplicate column is created.
					if ((oldKeyField != keyField || oDisplayField != displayField) && FindColumn(string.Format("${0}${1}${2}", typeName, keyField, displayField)) != null) {
						continue;
					}
					if (!CreateColumn(columnInfo, typeName, keyField, displayField, fieldType, displayIndex, isBillGrid, ref column)) continue;
					designColumnsVisible[column.ColumnName] = column.IsVisible;
					InsertColumn(column, index);
					index++;
					displayIndex++;
					if (!oDisplayColsField.ContainsKey(displayField)) {
						oDisplayColsField.Add(displayField, column.IsVisible ? "visible" : "hidden");
					}
				}
				// The column is non-null here because every failed path above continues; each
				// column takes the source column's background color.
				if (null != beforColumn) {
					column.BackColor = beforColumn.BackColor;
				}
			}
			// Normal columns register their field states once, and only when expansion is allowed;
			// affixation columns merge theirs into any existing entry.
			if (AllowBaseInfoExpand(columnInfo.ColumnName) && !baseInfoFieldLists.ContainsKey(columnInfo.ColumnName) && !isAffixationColumn) baseInfoFieldLists.Add(columnInfo.ColumnName, oDisplayColsField);
			if (isAffixationColumn) AddAfficationBaseInfoField(columnInfo.ColumnName, oDisplayColsField);


			if (null != BaseInfoConfigs && BaseInfoConfigs.ContainsKey(typeName)) {
				// Writes whatever keyField held after the last loop pass, which is the original
				// key or one rewritten by GetNewColumnType.
				if (GetServerBaseInfo(typeName) != null) GetServerBaseInfo(typeName)["KeyField"] = keyField;
			}
		}

		/// <summary>
		/// Configures a new column from columnInfo. CheckBox and DropDown columns are forced
		/// read-only, and CustomBaseInfo columns are always hideable and addable. Returns false,
		/// and removes the column's DataField from loadedDataColumns, when no caption resolves.
		/// </summary>
		private bool CreateColumn(XWBaseInfoColumnInfo columnInfo, string typeName, string keyField, string displayField, XWFieldType fieldType, int displayIndex, bool isBillGrid, ref Column newCol) {
			newCol = CreateColumn(typeName, keyField, displayField, fieldType);
			newCol.IsReadOnly = columnInfo.IsReadOnly;
			newCol.ReportField = GetReportField(typeName, displayField);
			if (fieldType == XWFieldType.CheckBox || fieldType == XWFieldType.DropDown) {
				newCol.IsReadOnly = true;
			}
			if (fieldType == XWFieldType.CustomBaseInfo) {
				newCol.AllowHide = true;
				newCol.AllowAddColumn = true;
			}
			else {
				newCol.IsEnabled = columnInfo.IsEnabled;
				newCol.AllowHide = columnInfo.AllowHide;
				newCol.AllowAddColumn = columnInfo.AllowAddColumn;
			}

			if (string.IsNullOrEmpty(newCol.Caption)) {
				loadedDataColumns.Remove(newCol.DataField);
				return false;
			}
			newCol.SaveInitConfig = columnInfo.SaveInitConfig;
			newCol.SaveInitVisible = columnInfo.SaveInitVisible;
			newCol.DisplayIndex = displayIndex;
			// Only fields listed in columnInfo.DisplayFields can be visible, with
			// OnlyExpandVisible overriding IsVisible when it is set; all others start hidden.
			if (CheckFieldExist(columnInfo.DisplayFields, displayField)) newCol.IsVisible = columnInfo.OnlyExpandVisible.HasValue ? columnInfo.OnlyExpandVisible.Value : columnInfo.IsVisible;
			else newCol.IsVisible = false;
			newCol.DesignVisible = newCol.IsVisible;
			newCol.IsDiyCol = columnInfo.IsDiyCol;
			if (isBillGrid) {
				((TextColumnBase)newCol).GetCellValue += _DoGetCellValue;
			}
			return true;
		}

		/// <summary>
		/// Any field type not tested here, such as a date, falls through to a date column.
		/// </summary>
		private Column CreateColumn(string typeName, string keyField, string displayField, XWFieldType fieldType) {
			Column newCol;
			if (fieldType == XWFieldType.Text) newCol = CreateTextColumn(typeName, keyField, displayField);
			else if (fieldType == XWFieldType.CustomBaseInfo) newCol = CreateCustomBaseInfoTextColumn(typeName, keyField, displayField);
			else if (fieldType == XWFieldType.Number) newCol = CreateXWNumberColumn(typeName, keyField, displayField, false);
			else if (fieldType == XWFieldType.CheckBox) newCol = CreateCheckBoxColumn(typeName, keyField, displayField);
			else if (fieldType == XWFieldType.DropDown) newCol = CreateDropDownColumn(typeName, keyField, displayField);
			else newCol = CreateDateColumn(typeName, keyField, displayField);
			return newCol;
		}

		/// <summary>
		/// Skips null entries and lower-cases each configured entry before comparing it with
		/// displayField as given. A group with no config filters nothing.
		/// </summary>
		private bool IsPermitConfig(string groupName, string displayField) {
			object[] filterConfig = GetPermitConfig(groupName);
			if (filterConfig == null) return false;
			foreach (object obj in filterConfig) {
				if (obj == null) continue;
				// 这是因为在之前配置中忽略了大小写，现在统一将字段比较的时候转小写
				if (obj.ToString().ToLower().Equals(displayField)) return true;
			}
			return false;
		}

		private object[] GetPermitConfig(string groupName) {
			return PermitConfigs.GetValue<object[]>(groupName);
		}

		/// <summary>
		/// Creates the column's entry if it is missing, then adds only fields not yet recorded, so
		/// the first recorded state of each field is kept.
		/// </summary>
		private void AddAfficationBaseInfoField(string columnName, IHashObject baseInfoField) {
			if (!baseInfoFieldLists.ContainsKey(columnName)) baseInfoFieldLists.Add(columnName, new HashObject());
			IHashObject baseAffixationInfo = baseInfoFieldLists[columnName] as HashObject; 
			foreach (KeyValuePair<String,object> pair in baseInfoField) {
				if (baseAffixationInfo.ContainsKey(pair.Key)) continue;
				baseAffixationInfo.Add(pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Example: type goods, key gid, field name gives DataField "gid_name" and ColumnName
		/// "$goods$gid$name", the form GetBaseInfoFromColName parses.
		/// </summary>
		private TextColumn CreateTextColumn(string typeName, string dataField, string displayField) {
			TextColumn textColumn = new TextColumn();
			textColumn.DataField = dataField + "_" + displayField;
			textColumn.ColumnName = "$" + typeName + "$" + dataField + "$" + displayField;
			textColumn.DesignCaption = textColumn.Caption = GetDataFieldCaption(typeName, dataField, displayField);

			DataGridLength columnWidth = new DataGridLength(GetDefaultColumnWidth(typeName, dataField, displayField));
			textColumn.Width = columnWidth;
			return textColumn;
		}

		/// <summary>
		/// Same as CreateTextColumn except that the type name prefixes the DataField, for example
		/// "goodsgid_name".
		/// </summary>
		private TextColumn CreateCustomBaseInfoTextColumn(string typeName, string dataField, string displayField) {
			TextColumn textColumn = new TextColumn();
			textColumn.DataField = typeName + dataField + "_" + displayField;
			textColumn.ColumnName = "$" + typeName + "$" + dataField + "$" + displayField;
			textColumn.DesignCaption = textColumn.Caption = GetDataFieldCaption(typeName, dataField, displayField);

			DataGridLength columnWidth = new DataGridLength(GetDefaultColumnWidth(typeName, dataField, displayField));
			textColumn.Width = columnWidth;

			return textColumn;
		}


		/// <summary>
		/// Does nothing unless the grid has expression text columns and the row is a HashObject.
		/// </summary>
		protected internal override void DoAfterColumnRaiseChange(ColumnChangeEventArgs e) {
			base.DoAfterColumnRaiseChange(e);
			if(!hasExpressionTextColumn) return;
			IHashObject rowData = e.RowData as HashObject;
			if (rowData == null) return;

			// 更新文本框值是否为空
			if (e.Column is XWExpressionTextColumn) {
				rowData["__" + e.Column.DataField] = !ObjectUtils.IsNullOrEmpty(e.Value);
			}
			// 删除公式文本框编辑过的值（如果没有删除，则下次刷新的时候该文本框都会显示之前的用户输入值）
			else {
				foreach (Column column in ColumnsInternal) {
					XWExpressionTextColumn textColumn = column as XWExpressionTextColumn;
					if (textColumn != null && !textColumn.KeepUserInput) {
						rowData.Remove("__" + textColumn.DataField);
					}
				}
			}
		}

		/// <summary>
		/// Rows that are not displayed get no cell rendering, so each expression text column's
		/// value is computed here directly.
		/// </summary>
		protected internal override void DoModifyNonDisplayedRowData(int rowIndex, object rowData) {
			base.DoModifyNonDisplayedRowData(rowIndex, rowData);
			if(!hasExpressionTextColumn) return;
			foreach (Column column in ColumnsInternal) {
				if (column is XWExpressionTextColumn) {
					_DoGetCellValue(column, new ColumnGetCellValueEventArgs(rowData, rowIndex, column, null));
				}
			}
		}

		/// <summary>
		/// Once the expression text handler claims a cell, no further handling is done; otherwise
		/// names starting with '$' are base-info columns and all other names are expression
		/// columns.
		/// </summary>
		internal void _DoGetCellValue(object sender, ColumnGetCellValueEventArgs e) {
			if (e.RowData == null) return;
			Column column = e.Column;
			IHashObject rowData = e.RowData as HashObject;
			if(HandleXWExpressionTextColumn(rowData, e, column)) return;
			string name = column.ColumnName;
			if ('$' != name[0]) GetExpressionCellValue(e, column, rowData);
			else GetBaseInfoCellValue(e, column);
		}

        /// <summary>
        /// When auto-build is on both globally and for this grid, the method stores the clicked
        /// column's value in every saved row that lacks it, for '$' columns only, so the sort has a
        /// stored value in each row.
        /// </summary>
        protected override void DoBeforeProcessSort(Column clickColumn)
        {
            if (!XWClientSettings.XWGridAutoBuildBaseInfo || !AutoBuildBaseInfo)
            {
                base.DoBeforeProcessSort(clickColumn);
                return;
            }
            IList rows = SaveData(true);
            for (int i = 0; i < rows.Count; i++)
            {
                IHashObject rowData = (IHashObject)rows[i];
                // Rows that already hold the DataField are left alone, which also keeps the Add
                // below from hitting a duplicate key.
                if (rowData == null || rowData.ContainsKey(clickColumn.DataField) || !clickColumn.ColumnName.StartsWith("$")) continue;
                ColumnGetCellValueEventArgs itemEvent = new ColumnGetCellValueEventArgs(rowData, i, clickColumn, null);
                GetBaseInfoCellValue(itemEvent, clickColumn);
                rowData.Add(clickColumn.DataField, itemEvent.Value);
            }
            base.DoBeforeProcessSort(clickColumn);
        }
    }
}
