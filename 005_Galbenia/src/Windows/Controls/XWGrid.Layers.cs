/*
 * Drives drill-down navigation through hierarchical rows ("layers") and gathers the column and
 * state information the grid sends with its queries. A row can be entered when its child-count
 * field is positive and it has a type id. NextLayer saves the current position as a LayerInfo on
 * layerStack and LayerInfoList, then reloads the pager for that parent id. PrevLayer and
 * FirstLayer pop saved positions and restore page size and page index. While XWGridState is
 * Collapsing or Grouping, layer navigation is off, and pager queries return the grid to Common.
 * RequireClientInfo walks the columns, refilling shared collections that are then packed into one
 * request object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
namespace Galbenia.Windows.Controls
{
	public partial class XWGrid : DataGrid
	{
		/// <summary>
		/// Builds parallel DataField and Caption lists. The first pass takes only columns named in
		/// '$type$field' form; for example "$dept$id" splits into "", "dept" and "id". It keys each
		/// column by its grid config name, keeps the first display index for each name, and sorts
		/// those indexes. The second pass expands each type into its configured DisplayFields. All
		/// ColumnsInternal columns are appended after that.
		/// </summary>
		private HashObject GetColumns()
		{
			var dataFields = new List<string>();
			var captions = new List<string>();
			var result = new HashObject();
			var baseInfoConfigs = (HashObject)serverInfo["baseInfoConfigs"];
			var sortNumberList= new ArrayList();
			var baseInfoGridConfig = new Dictionary<string, string> ();
			var tempBaseInfoGridConfig = new HashObject ();
			foreach (Column item in Columns)
			{
				int index = item.DisplayIndex;
				if (item.ColumnName [0] != '$')
					continue;
				var baseInfoTypeName = item.ColumnName.Split ('$') [1];
				var baseInfoTypeFiled =  item.ColumnName.Split ('$') [2];
				var baseInfotypeNameGridConfig = GetXWBaseInfoColumnName (baseInfoTypeName, baseInfoTypeFiled);
				if (!baseInfoGridConfig.ContainsKey (baseInfotypeNameGridConfig)) {
					// When several columns map to the same config name, only the first one met is
					// kept.
					baseInfoGridConfig.Add (baseInfotypeNameGridConfig, index.ToString ()); 
					sortNumberList.Add (index);
					tempBaseInfoGridConfig.Add (index.ToString (), baseInfotypeNameGridConfig);
				}
			}
			// Sorting puts the expanded fields in on-screen order; for example, stored indexes 4
			// and 1 are read back as 1, then 4.
			sortNumberList.Sort ();
			foreach (int index in sortNumberList) {
				var baseInfotypeNameGridConfig = tempBaseInfoGridConfig [index.ToString ()].ToString();
				// Only config names that are themselves in '$type$field' form are expanded; any
				// other name is passed over.
				if (baseInfotypeNameGridConfig[0] != '$')
					continue;
				var baseInfoTypeName = baseInfotypeNameGridConfig.Split ('$') [1];
				var baseInfoTypeFiled =  baseInfotypeNameGridConfig.Split ('$') [2];
				if(!baseInfoConfigs.ContainsKey(baseInfoTypeName))
					continue;
				var baseInfoConfig = (HashObject)baseInfoConfigs [baseInfoTypeName];
				if(!baseInfoFieldLists.ContainsKey(baseInfotypeNameGridConfig))
					continue;
				var baseInfoFieldList = (HashObject)baseInfoFieldLists [baseInfotypeNameGridConfig];
				var baseInfoDisplayFields = (object[])baseInfoConfig["DisplayFields"];
				foreach (HashObject baseInfoConfigField in baseInfoDisplayFields)  
				{
					// This check does not depend on the field being looked at, so none of the
					// distributing type's fields are added.
					if (baseInfoTypeName.Equals (distributingColumnName))
						continue;
					if (IsVisibledColumn (baseInfoTypeFiled,((object)baseInfoConfigField["DataField"]).ToString ()))
						continue;
					dataFields.Add(((object)baseInfoConfigField["DataField"]).ToString());
					captions.Add(((object)baseInfoConfigField["Caption"]).ToString());
				}
			}
			// Ordinary columns always come after all expanded base-info fields, whatever their
			// display index.
			foreach (Column item in ColumnsInternal) {
				dataFields.Add(item.DataField);
				captions.Add(item.Caption);
			}
			result.Add("DataField",dataFields);
			result.Add("Caption",captions);
			return result;
		}
		/// <summary>
		/// Returns the distinct, non-empty string values of keyField in first-seen order. A null
		/// source gives an empty array, and rows that are null, lack the key or hold null are
		/// skipped. For example, keys 1, "", 2 and 1 give ["1","2"].
		/// </summary>
		private object[] GetKeyVaues(System.Collections.IList gridDataSource,string keyField){
			var list = new ArrayList ();
			if (gridDataSource == null)
				return list.ToArray ();
			foreach (IHashObject obj in gridDataSource) {
				if (obj == null)
					continue;
				if (!obj.ContainsKey (keyField) || obj[keyField] == null)
					continue;
				var key = obj [keyField].ToString ();
				if (string.IsNullOrEmpty (key))
					continue;
				// Duplicates are found by a linear search of the values already collected.
				if (list.Contains (key))
					continue;
				list.Add (key);
			}
			return list.ToArray ();
		}
		public void FilterEx(GridFilterTreeNode filter)
		{
            // The tree's saved state is kept in lastExFilter before the tree is turned into a
            // single Json condition that has no data field.
            lastExFilter = filter.SaveData(true);
            var filterItem = new FilterItem();
            filterItem.dataField = null;
            filterItem.value = filter.ToCondition(filter);
            filterItem.type = DataFilterType.Json;
            filterItem.nullFieldList = filter.NullFieldList;
            filterItem.notNullFieldList = filter.NotNullFieldList;

            // LastFilters is replaced by one entry. That entry is a FilterParams whose FilterItem
            // fields are copied one by one from filterItem, plus a fixed display caption.
            this.LastFilters.Clear();
            var filterParams = new FilterParams();
            (filterParams as FilterItem).dataField = filterItem.dataField;
            (filterParams as FilterItem).value = filterItem.value;
            (filterParams as FilterItem).type = filterItem.type;
            (filterParams as FilterItem).nullFieldList = filterItem.nullFieldList;
            (filterParams as FilterItem).notNullFieldList = filterItem.notNullFieldList;
            filterParams.displayText = "条件过滤";
            this.LastFilters.Add(filterParams);
            // Only filterItem is sent, with append set to false.
            var args = new HashObject();
            args["items"] = new object[] { filterItem };
            args["append"] = false;
            RaiseGridFilter(args);
        }
		/// <summary>
		/// Snapshots the custom column captions before a config reset, so DoAfterResetConfig can
		/// write them back.
		/// </summary>
		protected virtual void DoBeforeResetConfig()
		{
			customColumnsCatpion = CustomColumnsCatpion;
		}
		/// <summary>
		/// Puts the snapshot taken in DoBeforeResetConfig into ConfigData, creating ConfigData if
		/// it is null, then raises AfterReset. If the before-hook did not run, a stale value is
		/// written.
		/// </summary>
		protected virtual void DoAfterResetConfig()
		{
			if (ConfigData == null)
				ConfigData = new HashObject();
			ConfigData[cCoustomColumnCaptionKey] = customColumnsCatpion;
			if (AfterReset != null)
				AfterReset(this,EventArgs.Empty);
		}
		/// <summary>
		/// Any pager query leaves the collapsed or grouped state. AllowSort is restored from
		/// isAllowSort and the state goes back to Common; both branches do the same thing.
		/// </summary>
		protected internal override void DoPagerBeforeQuery()
		{
			if (XWGridState == XWGridState.Collapsing)
			{
				AllowSort = isAllowSort;
				XWGridState = XWGridState.Common;
			}
			else if (XWGridState == XWGridState.Grouping)
			{
				AllowSort = isAllowSort;
				XWGridState = XWGridState.Common;
			}
		}
		protected internal override void DoFormBeforeRefresh()
		{
			// A form refresh also leaves the collapsed or grouped state, after the base refresh
			// work.
			base.DoFormBeforeRefresh();
			DoPagerBeforeQuery();
		}

		protected internal override bool DoGetPagerCanRefreshPage()
		{
			// Page refresh is refused while the grid is collapsed or grouped.
			if (XWGridState != XWGridState.Common)
				return false;
			return base.DoGetPagerCanRefreshPage();
		}
		protected internal override void DoPagerRefreshButtonClick(DataPager pager)
		{
			// After the base refresh, UnitColumn is cleared. If the default state is not Common,
			// refreshDefaultGrouingStatePager is flagged, and the filter panel's button state is
			// reset when that panel is in use.
			base.DoPagerRefreshButtonClick(pager);
			UnitColumn = null;
			if (DefaultXWGridState != XWGridState.Common)
			{
				refreshDefaultGrouingStatePager = true;
			}
			if(UseFilterPanel)
				filterPanel.ResetFilterButtonShowState();
		}
		/// <summary>
		/// Handlers can set Cancel on these args to stop NextLayer or PrevLayer before anything
		/// changes.
		/// </summary>
		public event EventHandler<XWGridLayerChangingEventArgs> LayerChanging;
		/// <summary>
		/// Raised from the pager's completion callback, after the new layer's data has been
		/// requested.
		/// </summary>
		public event EventHandler<XWGridLayerChangeEventArgs> LayerChange;
		public event EventHandler ClickDistribut;
        public string DistributName { get; set; }
        public event EventHandler AfterReset;
		public event EventHandler NonNextLayerDoubleClick;
		
		/// <summary>
		/// Adds a marker to the row number of rows that can be entered: XWClientSettings.LayerFlag,
		/// or ".." when that is empty. For example, "3" becomes "3..".
		/// </summary>
		private void _DoGetRowNo(object sender, DataGridGetRowNoEventArgs e)
		{
			var treeData = e.RowData as IHashObject;
			if (CanNextLayer(treeData))
			{
				e.RowNo = e.RowNo + (string.IsNullOrEmpty(XWClientSettings.LayerFlag) ? ".." : XWClientSettings.LayerFlag);
			}
		}
		
		/// <summary>
		/// Shows NextLayerDoubleClickHint only over rows that can be entered.
		/// </summary>
		private void _DoRowMouseEnter(object sender, DataGridRowMouseEnterEventArgs e)
		{
			var treeData = e.RowData as IHashObject;
			if (CanNextLayer(treeData) && !string.IsNullOrEmpty(NextLayerDoubleClickHint))
			{
				e.Hint = NextLayerDoubleClickHint;
			}
		}

		private void _DoRowDoubleClick(object sender, EventArgs e)
		{
			// Double-clicks are ignored while the pager is loading.
			if (HasPager && Pager.IsLoading) return;
			var rowData = SelectedRowData;
			// A row that can be entered is entered only if NextLayerDoubleClickEnabled is set;
			// otherwise nothing happens and NonNextLayerDoubleClick is not raised.
			if (CanNextLayer(rowData))
			{
				if (NextLayerDoubleClickEnabled)
				{
					NextLayer();
				}
			}
			else
			{
				if (NonNextLayerDoubleClick != null)
				{
					NonNextLayerDoubleClick(this, EventArgs.Empty);
				}
			}
		}

		protected internal override void DoRowKeyDown(KeyEventArgs e)
		{
			base.DoRowKeyDown(e);
			// Right drills down and Left goes back. Handled is true only when the move actually
			// started.
			if (e.Key == Key.Right)
			{
				e.Handled = NextLayer();
			}
			else if (e.Key == Key.Left)
			{
				e.Handled = PrevLayer();
			}
		}
		/// <summary>
		/// 进入下一层
		/// </summary>
		/// <returns></returns>
		public bool NextLayer()
		{
			IHashObject data;
			string parentId;
			// The order of checks is: a target type id, then the pager being idle, then a
			// cancelable LayerChanging event. Only after all three is the current position saved.
			if (!GetNextLayerTypeId(out data, out parentId))
				return false;
			if (Pager.IsLoading)
				return false;
			if (RaiseLayerChanging(true, data, parentId))
			{
				return false;
			}
            // Records the selection, page and page size so PrevLayer can restore them. Without
            // IsNextParam, ParentId is the parent id of the query being left. With IsNextParam
            // set, it is the id being entered, which PrevLayer later sends back with IsNextParam
            // false.
            LayerInfo layerInfo = new LayerInfo
            {
                SelectedRowIndex = SelectedRowIndex,
                PageIndex = Pager.PageIndex,
                PageSize = Pager.PageSize,
                ParentId = string.IsNullOrEmpty(IsNextParam) ? Pager.QueryParams.GetValue<string>(ParentIdParam) : parentId
            };
			if (layerStack == null)
				layerStack = new Stack<LayerInfo>();
			// Each entry goes on layerStack, which PrevLayer and FirstLayer pop, and also on
			// LayerInfoList.
			layerStack.Push(layerInfo);
			if(LayerInfoList == null)
			{
				LayerInfoList = new List<LayerInfo>();
			}
			LayerInfoList.Add(layerInfo);
			// LayerChange is raised in the refresh callback rather than right away.
			Pager.Refresh(GetLayerQueryParams(parentId, true), () =>
			{
				RaiseLayerChange(true, data, parentId);
			});
			return true;
		}
        /// <summary>
        /// Mirrors the stack entries. PrevLayer removes the first entry with a matching ParentId,
        /// but FirstLayer leaves this list untouched.
        /// </summary>
        internal List<XWGrid.LayerInfo> LayerInfoList { get; private set; }
        /// <summary>
		/// 进入指定层
		/// </summary>
		/// <returns></returns>
		public void GotoLayer(string parentId)
		{
			// Reloads a given parent with IsNextParam false. It does not touch layerStack and
			// raises no layer events.
			Pager.Refresh(GetLayerQueryParams(parentId, false));
		}
		/// <summary>
		/// 获取分层查询参数
		/// </summary>
        private IHashObject GetLayerQueryParams(string parentId,bool isNext)
        {
			// ParentIdParam is always set; IsNextParam only when it is configured. For example,
			// with "pid" and "next" this gives {pid: id, next: true}.
			IHashObject queryParams = new HashObject();
            queryParams[ParentIdParam] = parentId;
			if (!string.IsNullOrEmpty(IsNextParam))
			{
				queryParams[IsNextParam] = isNext;
			}
			return queryParams;
        }
		internal bool CanNextLayer()
		{
			IHashObject data;
			string typeId;
			return GetNextLayerTypeId(out data, out typeId);
		}
		private bool GetNextLayerTypeId(out IHashObject data,out string typeId)
		{
			// No drilling while collapsed or grouped, so both outputs are null.
			if (XWGridState == XWGridState.Collapsing || XWGridState == XWGridState.Grouping)
			{
				data = null;
				typeId = null;
				return false;
			}
			data = SelectedRowData;
			return GetNextLayerTypeId(data,out typeId);
		}
		private bool CanNextLayer(IHashObject data)
		{
			string typeId;
			return GetNextLayerTypeId(data, out typeId);
		}
		private bool GetNextLayerTypeId(IHashObject data,out string typeId)
		{
			typeId = null;
			if (!GetHasNextLayer(data))
				return false;
			// A type id is read only when there is a pager, TypeIdField and ParentIdParam are both
			// set, and the row is not null. An empty id means the row cannot be entered.
			if (HasPager && !string.IsNullOrEmpty(TypeIdField) && !string.IsNullOrEmpty(ParentIdParam) && data != null)
			{
				typeId = data.GetValue<string>(TypeIdField);
			}
			return !string.IsNullOrEmpty(typeId);
		}
		private bool GetHasNextLayer(IHashObject data)
		{
			// A positive SonNumField count means the row has children. When the count is null or ≤
			// 0, the code falls back to the field TypeIdField + "_" + SonNumField; for example,
			// "typeid_sonnum". A null in that field compares as not > 0, so it gives false.
			if (!string.IsNullOrEmpty(SonNumField) && data != null)
			{
				var sonCount = data.GetValue<int?>(SonNumField);
				if (sonCount <= 0 || sonCount == null)
					if (!string.IsNullOrEmpty(TypeIdField))
						return (data.GetValue<int?>(TypeIdField + "_" + SonNumField)) > 0;
					else
						return false;
				return true;
			}
			return false;
		}

        public string CustomLayerRoot { get; set; }
        internal bool CanPrevLayer()
		{
			// When no layers are saved, CustomLayerRoot is set and the grid is in Common state,
			// the stack is rebuilt from the selected row's type id. This happens only when that id
			// is longer than 5 characters.
			if (!string.IsNullOrEmpty(CustomLayerRoot) && !(layerStack != null && layerStack.Count > 0) && XWGridState != XWGridState.Collapsing && XWGridState != XWGridState.Grouping)
			{
				var data = SelectedRowData;
				if (data != null && !string.IsNullOrEmpty(TypeIdField) && data.ContainsKey(TypeIdField))
				{
                    string typeId = data.GetValue<string>(TypeIdField, "");
					if (typeId.Length > 5)
					{
						layerStack = new Stack<LayerInfo>();
                        LayerInfo layerInfo = new LayerInfo
                        {
                            SelectedRowIndex = 0,
                            PageIndex = 0,
                            PageSize = Pager.PageSize,
                            ParentId = CustomLayerRoot
                        };
                        layerStack.Push(layerInfo);
						if (LayerInfoList == null)
							LayerInfoList = new List<LayerInfo>();
						LayerInfoList.Add(layerInfo);
						// Pushes the root, then id prefixes in steps of 5 while i < length − 5. A
						// 20-character id pushes the root and the 5- and 10-character prefixes, so
						// the top entry is the grandparent of the row's own layer. Each rebuilt
						// entry starts at page 0, row 0.
						for (int i = 5; i < typeId.Length - 5; i = i + 5)
						{
                            layerInfo = new LayerInfo
                            {
                                SelectedRowIndex = 0,
                                PageIndex = 0,
                                PageSize = Pager.PageSize,
                                ParentId = typeId.Substring(0, i)
                            };
                            layerStack.Push(layerInfo);
							LayerInfoList.Add(layerInfo);
						}
					}
				}
			}
			// True whenever at least one saved layer exists, whether it was pushed by NextLayer or
			// rebuilt above.
			return layerStack != null && layerStack.Count > 0;
		}

		protected internal override bool DoPagerAfterDeleteRowToEmpty(Action onSuccess)
		{
			// When a delete empties the page, the grid goes up a layer and onSuccess runs after
			// the reload; true tells the caller it was handled.
			if (CanPrevLayer())
			{
				PrevLayer(onSuccess);
				return true;
			}
			return false;
		}
		/// <summary>
		/// 回到上一层
		/// </summary>
		/// <returns></returns>
		public bool PrevLayer()
		{
			return PrevLayer(null);
		}

		public bool PrevLayer(Action onSuccess)
		{
			if (!CanPrevLayer())
				return false;
			if (Pager.IsLoading)
				return false;
            // Peek rather than Pop, so a canceled LayerChanging leaves the stack as it was.
            LayerInfo layerInfo = layerStack.Peek();
			var parentId = layerInfo.ParentId;
			var pageIndex = layerInfo.PageIndex;
			if (RaiseLayerChanging(false, null, parentId))
			{
				return false;
			}
			if (LayerInfoList != null && layerInfo.ParentId != null)
			{
				// Removes only the first LayerInfoList entry with the same ParentId; entries with
				// a null ParentId are skipped. The break ends the loop right after Remove, before
				// the enumeration continues.
				foreach (var item in LayerInfoList)
				{
					if(item.ParentId == null)
					{
						continue;
					}
					if (item.ParentId.Equals(layerInfo.ParentId))
					{
						LayerInfoList.Remove(item);
						break;
					}
				}
			}
			layerStack.Pop();
		    // The saved page size is restored before the saved page index is requested. onSuccess
		    // runs before LayerChange.
		    Pager.SetPageSizeInternal(layerInfo.PageSize);
            Pager.RefreshPage(GetLayerQueryParams(parentId, false), pageIndex,()=>{
				if (onSuccess != null)
					onSuccess ();
				RaiseLayerChange(false, null, parentId);
			});
			return true;
		}
		/// <summary>
		/// 回到第一个母表层
		/// </summary>
		/// <returns></returns>
		public bool FirstLayer()
		{
			return FirstLayer(null);
		}
		public bool FirstLayer(Action onSuccess)
		{
			if (!CanPrevLayer())
				return false;
			if (Pager.IsLoading)
				return false;
			LayerInfo layerInfo = null;
			// Pops every entry; the last one popped is the bottom of the stack, the first saved
			// layer. CanPrevLayer ensured there was at least one, so layerInfo is not null.
			while (layerStack.Count > 0)
			{
				layerInfo = layerStack.Pop();
			}
			var parentId = layerInfo.ParentId;
			Pager.SetPageSizeInternal(layerInfo.PageSize);
			Pager.RefreshPage(GetLayerQueryParams(parentId,false), layerInfo.PageIndex, () =>
			{
				if (onSuccess != null)
					onSuccess();
				RaiseLayerChange(false, null, parentId);
			});
			return true;
		}
		
		/// <summary>
		/// Returns the handler's Cancel value, or false when there are no subscribers.
		/// </summary>
		private bool RaiseLayerChanging(bool isNext, object rowData, string parentId)
		{
			if (LayerChanging != null)
			{
				var args = new XWGridLayerChangingEventArgs(isNext, rowData, parentId);
				LayerChanging(this, args);
				return args.Cancel;
			}
			return false;
		}
		private void RaiseLayerChange(bool isNext, object rowData, string parentId)
		{
			if (LayerChange != null)
			{
				LayerChange(this, new XWGridLayerChangeEventArgs(isNext, rowData, parentId));
			}
		}
		
		private IHashObject RequireClientInfo()
		{
			var result = new HashObject();
			// Outside distributing mode, these three collections are rebuilt from scratch. In
			// distributing mode, new entries are added to what is already there. dateColumnsFields
			// and otherColumnsFields are never cleared here.
			if (!isDistributing)
			{
				numberTypeNames.Clear();
				permitGroupNames.Clear();
				baseInfoColumnInfos.Clear();
			}
			IDictionary<string, object> numberDataFields = new Dictionary<string, object>();
			XWBaseInfoColumn collapseGroupBaseInfoColumn = null;
			foreach (Column column in ColumnsItemsInternal)
			{
				if (column is XWBaseInfoColumn)
				{
					collapseGroupBaseInfoColumn = RequireXWBaseInfoColumn(column, collapseGroupBaseInfoColumn);
				}
				else if (column is XWNumberColumn)
				{
					RequireXWNumberColumnInfo(numberDataFields, column);
				}
				else if (column is DateColumn && column.ColumnName[0] != '$')
				{
					dateColumnsFields.Add(column.DataField.ToLower());
				}
				else otherColumnsFields.Add(column.DataField);
			}

			// These are added only after a clear, so their keys are not added twice.
			if (!isDistributing)
			{
				numberTypeNames.Add("numberFields", numberDataFields);
				numberTypeNames.Add("numberColumnTypeNames", numberColumnTypeNames);
				permitGroupNames.Add(PermitGroupName);
			}
			// Applies the default collapse or group state without refreshing the page.
			CheckCollapseGroup(collapseGroupBaseInfoColumn, false);
			result["PermitGroupName"] = permitGroupNames;
			result["NumberTypeNames"] = numberTypeNames;
			result["BaseInfoColumns"] = baseInfoColumnInfos;
			result["defaultOrderField"] = defaultOrderField;
			result["isDistributing"] = isDistributing;
			result["distributingTypeName"] = distributingColumnName;
			result["ExpressionColumnInfo"] = XwExpressionNumberColumnInfo;
			result["State"] = gridStateParams;
			return result;
		}

		private XWBaseInfoColumn RequireXWBaseInfoColumn(Column column,XWBaseInfoColumn collapseGroupBaseInfoColumn)
		{
			var baseInfoColumnInfo = new XWBaseInfoColumnInfo();
			string typeName = (column as XWBaseInfoColumn).TypeName.ToLower();
			string datafield = (column as XWBaseInfoColumn).DataField.ToLower();
			// The match against collapsingOrGroupingColumnName uses the column's name from before
			// the rename below.
			if (column.ColumnName.Equals(collapsingOrGroupingColumnName))
				collapseGroupBaseInfoColumn = column as XWBaseInfoColumn;
			column.ColumnName= GetXWBaseInfoColumnName(typeName, datafield);
			if (XWClientSettings.BaseInfoCoumnVisibleInfo.ContainsKey(typeName) && !XWClientSettings.BaseInfoCoumnVisibleInfo.GetValue<bool>(typeName))
			{
			    column.IsVisible = false;
			}
			// Initialized after the rename and visibility change. A column that is neither
			// DesignVisible nor SaveInitConfig stops here and is not described to the server.
			column.InternalInitialize ();
			if (!column.DesignVisible && !column.SaveInitConfig)
				return collapseGroupBaseInfoColumn;
			
			baseInfoColumnInfo.ColumnName = column.ColumnName;
			baseInfoColumnInfo.TypeName = typeName;
			baseInfoColumnInfo.DisplayFields = GetBaseInfoConfigFields (column as XWBaseInfoColumn);
			baseInfoColumnInfo.DataField = datafield;
			baseInfoColumnInfo.RootLayerIdLength = (column as XWBaseInfoColumn).RootLayerIdLength;
			baseInfoColumnInfo.DisplayCaptions = (column as XWBaseInfoColumn).DisplayCaptions;
			baseInfoColumnInfo.AllowExpand = (column as XWBaseInfoColumn).AllowExpand;
			baseInfoColumnInfo.SaveInitConfig = ((Column)(column as XWBaseInfoColumn)).SaveInitConfig;
			baseInfoColumnInfo.SaveInitVisible = ((Column)(column as XWBaseInfoColumn)).SaveInitVisible;
            baseInfoColumnInfo.IsDiyCol = ((Column)(column as XWBaseInfoColumn)).IsDiyCol;
			baseInfoColumnInfos.Add(baseInfoColumnInfo);
			permitGroupNames.Add(typeName);
			// The first root layer id length seen for a type name is kept.
			if(!baseColumnRootLengthInfos.ContainsKey(typeName))  baseColumnRootLengthInfos.Add(typeName, (column as XWBaseInfoColumn).RootLayerIdLength);
			return collapseGroupBaseInfoColumn;
		}
		private void RequireXWNumberColumnInfo(IDictionary<string, object> numberDataFields,Column column)
		{
			var numberColumn = column as XWNumberColumn;
			// Columns with no DataField are skipped. The lower-cased field maps to its type name,
			// and the first mapping wins.
			if(string.IsNullOrEmpty(column.DataField))
				return;
			var dataFiled = column.DataField;
			var typeName=numberColumn.TypeName;
			if (!numberDataFields.ContainsKey(dataFiled.ToLower()))
				numberDataFields.Add(dataFiled.ToLower(), typeName);
			if (!numberColumnTypeNames.Contains(numberColumn.TypeName))
				numberColumnTypeNames.Add(numberColumn.TypeName);
			// Summary expressions are keyed by the DataField as written; a later column with the
			// same field replaces an earlier one.
			if (!string.IsNullOrEmpty(numberColumn.SummaryExpression)){
				var item = new HashObject ();
				item ["TypeName"] = numberColumn.TypeName;
				item ["SummaryExpression"] = numberColumn.SummaryExpression;
				numberColumnSummaryExpression [((Column)numberColumn).DataField] = item;
			}
		}

		private void CheckCollapseGroup(XWBaseInfoColumn baseInfoColumn,bool refreshPage)
		{
			if (baseInfoColumn == null)
				return;
			// Records the column's name, then applies the collapse or group state named by
			// DefaultXWGridState, if it is one of those two.
			collapsingOrGroupingColumnName = ((Column)baseInfoColumn).ColumnName;
			if (DefaultXWGridState == XWGridState.Collapsing)
				DoDataCollapsing(baseInfoColumn.TypeName, ((Column)baseInfoColumn).DataField, CollapsingOrGroupingLayer, refreshPage);
			if (DefaultXWGridState == XWGridState.Grouping)
				DoDataGrouping(baseInfoColumn.TypeName, ((Column)baseInfoColumn).DataField, CollapsingOrGroupingLayer, refreshPage);
		}

		private string CombineAffixationDisplayFields(string typeName,string displayFields)
		{
			// The display fields are returned unchanged unless the settings hold extra fields for
			// this type name, in which case the two are merged.
			if (!XWClientSettings.BaseInfoDisplayFields.ContainsKey(typeName))
				return displayFields;
			return CombineBaseInfoFields(displayFields, XWClientSettings.BaseInfoDisplayFields[typeName].ToString());
		}
	}
}
