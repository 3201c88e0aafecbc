/*
 * Builds a pop-up distribution report from a source grid. The constructor copies grid settings and
 * wires events. Initialize clones the source's visible text, date and summary number columns, then
 * appends a total band and a customer band. After that, the customer pager remaps a fixed window
 * of columns to one page of distribution items at a time. Paging and charting both use the
 * distribution list, the per-field decimal scales and InitColumsCount, all filled in Initialize,
 * so Initialize must run before the pager events. Closing the form returns the source grid to its
 * common state.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Windows.Gaml;
using Galbenia.Data;
using System.ComponentModel;
using System.Windows;
using Galbenia.IxveRix.UI.Proxy;
using System.Linq;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class DistributingReportAction : PageAction<DistributingReportForm, DistributingReportServiceProxy>
	{
		private XWGrid targetGrid;
		private string disTypeName;
		private IHashObject gridInfo;
		private int layer;
		/// <summary>
		/// Distribution items read in Initialize; paging reads each item's "caption" and "typeid"
		/// entries.
		/// </summary>
		private object[] distList;
		/// <summary>
		/// Maps DataField to decimal scale for non-'$' number columns; it is handed to the chart.
		/// </summary>
		private IHashObject numberDecimalScale = new HashObject();
		private IList<string> summaryFields;
		private IHashObject numberFields;
		/// <summary>
		/// Holds the DataFields of every column accepted in Initialize; it is sent with the pager
		/// state on each page change.
		/// </summary>
		private IList<string> baseInfoFields = new List<string>();
		/// <summary>
		/// Holds the column count after Initialize plus one customer page of columns per summary
		/// number field; the paging window is measured back from it.
		/// </summary>
		private	int InitColumsCount = 0;
		/// <summary>
		/// Sizes the form to the host less a margin, never below 200. A 1280×800 host gives width
		/// 1180 and grid height 450, while a 250-wide host gives width 200.
		/// </summary>
		public DistributingReportAction(XWGrid targetGrid, string distributingColumnName, IHashObject gridInfo, int layer, string distributName)
		{
			Form.Width = Math.Max(UIUtils.ApplicationHostSize.Width - 100,200);
            Form.grid.Height = Math.Max(UIUtils.ApplicationHostSize.Height - 350, 200);
			
			this.targetGrid = targetGrid;
			this.disTypeName = distributingColumnName;
			this.gridInfo = gridInfo;
			this.layer = layer;
            // Maps number DataFields to the captions used for total and customer columns. Later
            // code indexes it by those fields.
            numberFields = gridInfo.GetValue<IHashObject>("numberFields");
            //表格设置
            Form.grid.AllowDistributing = false;		
			Form.grid.AllowBaseInfoFilter = false;
			Form.grid.AllowExpression = false;
			Form.grid.AllowLocate = false;
			Form.grid.IsDistributing = true;
			Form.grid.DistributingColumnName = distributingColumnName;
			Form.grid.PagerPageSize = 15;
			

			//分布表扩展属性添加
			summaryFields = targetGrid.SummaryFields;			
			Form.grid.PermitGroupName = targetGrid.PermitGroupName;
			Form.grid.NumberTypeNames = targetGrid.NumberTypeNames;
			Form.grid.DistributingColumnName = disTypeName;
			Form.grid.BaseInfoFieldLists = targetGrid.BaseInfoFieldLists;
			Form.grid.BaseInfoKeyFields = targetGrid.BaseInfoKeyFields;
			Form.grid.BaseColumnRootLengthInfos = targetGrid.BaseColumnRootLengthInfos;

            // The report name is overridden only when one is given; otherwise both report actions
            // keep their own.
            if (!string.IsNullOrEmpty(distributName))
            {
                Form.reportAction.ReportName = distributName;
                Form.reportActionCurrent.ReportName = distributName;
            }
            
			Form.grid.AfterDataBind += new EventHandler(Grid_AfterDataBind);
			Form.Closing += new EventHandler<CancelEventArgs>(Form_Closing);
			Form.reportAction.DirectPrint = XWClientSettings.DistributDirectPrint;
			Form.reportActionCurrent.DirectPrint = XWClientSettings.DistributDirectPrint;
			//将基础信息字段的右键菜单中不需要的去除掉

			Form.grid.PopopMenuLoaded += GridPopopMenuLoaded;
			
		}

		public DistributingReportAction(DistributingReportForm form)
			: base(form)
		{
		}

		public DistributingReportAction()
		{
		}

		protected override DistributingReportForm CreateForm()
		{
			return GamlReader.LoadForm<DistributingReportForm>("IxveRix/UI/DistributingReport.gaml");
		}

		/// <summary>
		/// Handles '$' columns only. The first base-info field whose name prefixes the selected
		/// column decides what to hide, and an item is hidden only when its flag is explicitly
		/// false, so a null flag leaves the menu intact.
		/// </summary>
		private void GridPopopMenuLoaded(object sender, XWGridPopopMenuEventArgs e)
		{
			if (!Form.grid.SelectedColumn.ColumnName.StartsWith("$")) return;
			//不允许行合并
			foreach (string columnName in targetGrid.BaseInfoFieldLists.Keys)
			{
				if (!Form.grid.SelectedColumn.ColumnName.StartsWith(columnName)) continue;
				XWBaseInfoColumn baseInfoColumn = (XWBaseInfoColumn)targetGrid.FindColumn(columnName);
				if(baseInfoColumn.AllowCollapse.HasValue && !(bool)baseInfoColumn.AllowCollapse)RemovePopupMenu("】合并", e.PopupMenu);
				if(baseInfoColumn.AllowDistributing.HasValue && !(bool)baseInfoColumn.AllowDistributing)RemovePopupMenu("】转分布表", e.PopupMenu);
				if(baseInfoColumn.AllowGrouping.HasValue && !(bool)baseInfoColumn.AllowGrouping)RemovePopupMenu("】转分组表", e.PopupMenu);
				break;
			}
		}
		
		/// <summary>
		/// Hides only the first item whose text ends with the suffix; the item stays in the
		/// collection.
		/// </summary>
		private void RemovePopupMenu(string name, PopupMenu menu)
		{
			foreach (MenuItem item in menu.Items)
			{
				if (item.Text.EndsWith(name)) 
				{
					item.IsVisible = false;
					break;
				}
			}
		}

		void Form_Closing(object sender, CancelEventArgs e)
		{
			targetGrid.XWGridState = XWGridState.Common;
		}

		private void Grid_AfterDataBind(object sender, EventArgs e)
		{
			// Strips each base-info column's disabled fields from the pop-up's own copy of the
			// display configuration, iterating backwards so RemoveAt does not skip entries.
			foreach (Column col in targetGrid.Columns)
			{
				XWBaseInfoColumn baseInfo = col as XWBaseInfoColumn;
				//禁用列
				if (baseInfo == null || string.IsNullOrEmpty(baseInfo.DisableFields)) continue;
                // Initialize copied only the outer table, so this entry may still be the object
                // shared with the source grid; it is copied key by key before any edit.
                IHashObject shared = (IHashObject)Form.grid.BaseInfoConfigs[baseInfo.TypeName.ToLower()];
                IHashObject config = new HashObject();
                foreach (string key in shared.Keys)
                    config.Add(key, shared[key]);
                Form.grid.BaseInfoConfigs[baseInfo.TypeName.ToLower()] = config;
                object[] displayFields = config.GetValue<object[]>("DisplayFields");
                // Trims the outer ends only and splits on commas, so "a, b" yields "a" and " b".
                List<string> disableFields = new List<string>(baseInfo.DisableFields.Trim().Split(','));
                List<object> temp = new List<object>(displayFields);
                for (int i = temp.Count - 1; i >= 0; i--)
                {
                    IHashObject field = (IHashObject)temp[i];
                    if (disableFields.Contains(field.GetValue<string>("DataField")))
                    {
                        temp.RemoveAt(i);
                    }
                }
				// Writes into the pop-up's own copy, so the source grid keeps its full list.
				config["DisplayFields"] = temp.ToArray();
			}
			// Each bind copies the source grid's export flag, overwriting whatever this grid held
			// before, including the value from SetReportActionLimit.
			Form.grid.AllowExport = targetGrid.AllowExport;
		}

		/// <summary>
		/// Only '$' text columns are cloned; other text columns are skipped.
		/// </summary>
		internal static void AddTextColumn(XWGrid grid, TextColumn newCol)
		{
			if (newCol.ColumnName[0] != '$') return;
			AddColumn(grid, new TextColumn() { ColumnName = newCol.ColumnName, Caption = newCol.Caption, Width = newCol.Width, DataField = newCol.DataField, IsVisible = newCol.IsVisible, SummaryText = newCol.SummaryText });
		}

		internal static void AddXWNumberColumn(XWGrid grid, Column band, XWNumberColumn newCol, IHashObject numberDecimalScale)
		{
			//分布列
			if (newCol.ColumnName[0] == '$')
			{
				AddColumn(grid, new XWNumberColumn()
				{
					TypeName = newCol.TypeName,
					ColumnName = newCol.ColumnName,
					Caption = newCol.Caption,
					Width = newCol.Width,
					DataField = newCol.DataField,
					IsVisible = newCol.IsVisible,
					SummaryText = newCol.SummaryText,
					DecimalScale = newCol.DecimalScale,
					DecimalDigits = newCol.DecimalDigits,
					UpperCaseKind = newCol.UpperCaseKind,
					AllowSort = newCol.AllowSort,
					DisplayThousandSeperator = newCol.DisplayThousandSeperator,
					ReplaceText = newCol.ReplaceText,
					TextAlign = newCol.TextAlign,
					NumberFormat = newCol.NumberFormat
				});
			}
			else
			{
				AddNumberColumn(band, newCol);
				// Non-zero decimal digits win. Digits 0 with scale 2 records 2, and digits 3
				// records 3. The first entry per DataField is kept.
				int scale = newCol.DecimalDigits == 0 ? newCol.DecimalScale : newCol.DecimalDigits;
				if (!numberDecimalScale.ContainsKey(newCol.DataField))
					numberDecimalScale.Add(newCol.DataField, scale);
			}
		}

		/// <summary>
		/// Unlike text columns, date columns are cloned whatever their name, and they keep their
		/// Index.
		/// </summary>
		internal static void AddDateColumn(XWGrid grid, DateColumn newCol)
		{
			AddColumn(grid, new DateColumn() { ColumnName = newCol.ColumnName, Caption = newCol.Caption, Width = newCol.Width, DataField = newCol.DataField, SummaryText = newCol.SummaryText, IsVisible = newCol.IsVisible, Index = newCol.Index });
		}

		/// <summary>
		/// Adds a "CustomerTotal" band with one child per numberFields key that is also a summary
		/// field and an XWNumberColumn in the source. Each child binds to key + "_合计" and takes its
		/// caption from numberFields. Every key is expected to exist in the source grid, since the
		/// FindColumn result is dereferenced.
		/// </summary>
		internal static void CreateTotalColumn(XWGrid grid, XWGrid targetGrid,  IList<string> summaryFields, IHashObject numberFields)
		{
			Column customerTotal = new Column() { ColumnName = "CustomerTotal", Caption = "合计", DesignVisible = true };
			foreach (string col in numberFields.Keys)
			{
				string parent = "";
				if (targetGrid.FindColumn(col).Parent != null)
				{
					parent = targetGrid.FindColumn(col).Parent.Caption;
				}
				if (summaryFields.Contains(col) && targetGrid.FindColumn(col) is XWNumberColumn) 
				{
					XWNumberColumn numberColumn = (XWNumberColumn)targetGrid.FindColumn(col);
					customerTotal.Children.Add(new XWNumberColumn() 
					{
						DataField = col + "_合计",
						Caption = numberFields[col].ToString(),
						TypeName = numberColumn.TypeName,
						IsMoney = numberColumn.IsMoney,
						IsVisible = numberColumn.IsVisible,
						Width = numberColumn.Width,
						DecimalScale = numberColumn.DecimalScale,
						DecimalDigits = numberColumn.DecimalDigits,
						UpperCaseKind = numberColumn.UpperCaseKind,
						SummaryExpression = numberColumn.SummaryExpression,
						AllowSort = numberColumn.AllowSort,
						DisplayThousandSeperator = numberColumn.DisplayThousandSeperator,
						ReplaceText = numberColumn.ReplaceText,
						TextAlign = numberColumn.TextAlign,
						NumberFormat = numberColumn.NumberFormat,
						DisplayEmptyForZero = numberColumn.DisplayEmptyForZero
					});
				}
				
			}
			grid.Columns.Add(customerTotal);
		}

		/// <summary>
		/// Takes permissions from the first Button on the source form whose action is a
		/// ReportAction; with no such button nothing changes. A null permission counts as allowed,
		/// so export null with print false still enables the print buttons.
		/// </summary>
		internal static void SetReportActionLimit(XWGrid targetGrid, XWGrid grid, ReportAction acReportCur, ReportAction acReportFull, Button btnPrintCur, Button btnPrintFull)
		{
			ReportAction actionSource = null;
			foreach (IControl item in targetGrid.Form.Controls)
			{
				if (!(item is Button)) continue;
				Button button = item as Button;
				if (!(button.Action is ReportAction)) continue;
				actionSource = button.Action as ReportAction;
				if (actionSource != null) break;
			}
			if (actionSource != null)
			{
				acReportCur.AllowExport = acReportFull.AllowExport = actionSource.AllowExport;
				acReportCur.AllowPrint = acReportFull.AllowPrint = actionSource.AllowPrint;
				bool exportAction = actionSource.AllowExport ?? true;
				bool printAction = actionSource.AllowPrint ?? true;

				// When the setting limits only export and print, the buttons' enabled state is
				// left alone here.
				if (!XWClientSettings.DistributeReportOnlyLimitExportAndPrint)
				{
                    btnPrintCur.IsEnabled = btnPrintFull.IsEnabled = exportAction || printAction;
				}
				grid.AllowExport = actionSource.AllowExport ?? true;
			}
		}

		/// <summary>
		/// Order matters: base setup runs first, then distList is read, columns are cloned and the
		/// total and customer bands are appended. Only after that is InitColumsCount measured.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			distList = (object[])Form.distList.Value;
			XWGrid grid = Form.grid;
			HashObject baseInfoConfigs = null;
			if (targetGrid.BaseInfoConfigs != null)
			{
				// Copies only the outer table; each per-type config object stays shared until
				// Grid_AfterDataBind copies it.
				baseInfoConfigs = new HashObject();
				foreach (string key in targetGrid.BaseInfoConfigs.Keys)
					baseInfoConfigs.Add(key, targetGrid.BaseInfoConfigs[key]);
			}
			grid.BaseInfoConfigs = baseInfoConfigs;
			// This band gathers the summary number columns that AddNumberColumn parents to it.
			Column customerCol = new Column() { ColumnName = "Customer" };
			foreach (Column col in targetGrid.ColumnsInternal.GetVisibleColumns())
			{
				if (!IsAllowAddColumn(col)) continue;
				if (targetGrid.IsConfigDisplayCations(col.ColumnName)) continue;	//配置不显示字段
				//其他文本列
				if (col is TextColumn) AddTextColumn(grid, col as TextColumn);
				//数字列
				if (col is XWNumberColumn) AddXWNumberColumn(grid, customerCol, col as XWNumberColumn, numberDecimalScale);
				//日期列
				if (col is DateColumn) AddDateColumn(grid, col as DateColumn);
				//避免创建分页器的时候检查summaryFields列表中是否含有基础信息字段，产生误判
				baseInfoFields.Add(col.DataField);
			}
			//把每一次点击生成的客户统计量列插入到表格列末尾前面
			CreateTotalColumn(grid, targetGrid, summaryFields, numberFields);
			//修改客户总计列中列标头和所属列组标头
			foreach (Column col in customerCol.Children)
			{
				if (string.IsNullOrEmpty(col.DataField)) continue;
				string parent = "";
				if (targetGrid.FindColumn(col.DataField).Parent != null)
				{
					parent = targetGrid.FindColumn(col.DataField).Parent.Caption;
				}
				// Replaces the parent-prefixed caption from AddNumberColumn with the numberFields
				// caption. IsAllowAddColumn already ensured the key exists.
				col.Caption = numberFields[col.DataField].ToString();
			}
			grid.Columns.Add(customerCol);

			// With 10 columns, two summary fields present in numberFields and a page size of 5,
			// the count is 10 + 2×5 = 20.
			InitColumsCount = this.Form.grid.Columns.Count;
			foreach (string col in summaryFields)
			{
				if(numberFields.ContainsKey(col)) InitColumsCount += this.Form.pgCustomer.PageSize;
			}
			SetReportActionLimit(targetGrid, Form.grid, Form.reportActionCurrent, Form.reportAction, Form.btnCurrentPagePrint, Form.btnFullDataPrint);
			if(!XWClientSettings.DistributeReportOnlyLimitExportAndPrint)
			{
				// Runs after SetReportActionLimit and overrides its button state, so with the
				// setting off the buttons follow only the source grid's AllowDistributingReport.
				Form.btnCurrentPagePrint.IsEnabled = Form.btnFullDataPrint.IsEnabled = targetGrid.AllowDistributingReport;
			}
		}

		private static void AddNumberColumn(Column band, XWNumberColumn numCol)
		{
			XWNumberColumn numberColumn = new XWNumberColumn()
			{
				TypeName = numCol.TypeName,
				DataField = numCol.DataField,
				Caption = (numCol.Parent != null ? numCol.Parent.Caption + "_" : "") + numCol.Caption,
				IsMoney = numCol.IsMoney,
				IsVisible = numCol.IsVisible,
				Width = numCol.Width,
				DecimalScale = numCol.DecimalScale,
				DecimalDigits = numCol.DecimalDigits,
				UpperCaseKind = numCol.UpperCaseKind,
				SummaryExpression = numCol.SummaryExpression,
				AllowSort = numCol.AllowSort,
				DisplayThousandSeperator = numCol.DisplayThousandSeperator,
				ReplaceText = numCol.ReplaceText,
				TextAlign = numCol.TextAlign,
				NumberFormat = numCol.NumberFormat,
				DisplayEmptyForZero = numCol.DisplayEmptyForZero
			};
			numberColumn.Parent = band;
			//不再添加到表头上，只修改caption即可
		}

		/// <summary>
		/// Initializes the column and then appends it at the end of the internal collection.
		/// </summary>
		private static void AddColumn(DataGrid grid, Column newColumn)
		{
			newColumn.InternalInitialize();
			int index = grid.Columns.Count;
			grid.ColumnsInternal.Insert(index, newColumn);
		}

		/// <summary>
		/// Rebuilds the first two '$' segments and compares them with the distribution column name,
		/// so "$Area$Name$x" becomes "$Area$Name". The name needs at least two '$' characters.
		/// </summary>
		private bool IsDistributingColumn(string columnName)
		{
			string type = columnName.Split('$')[1];
			string name = columnName.Split('$')[2];
			return string.Format("${0}${1}", type, name).Equals(disTypeName);
		}

		/// <summary>
		/// Rejects base-info columns and the current distribution column. A non-'$' number column
		/// passes only if its DataField is both a summary field and a numberFields key. Every other
		/// column passes, including non-'$' text columns, which AddTextColumn then skips.
		/// </summary>
		private bool IsAllowAddColumn(Column newCol)
		{
			//基础信息字段或者当前分布条件列
			if (newCol is XWBaseInfoColumn || (newCol.ColumnName[0] == '$' && IsDistributingColumn(newCol.ColumnName))) return false;
			//只添加汇总字段数学列
			else if (newCol.ColumnName[0] != '$' && newCol is XWNumberColumn &&
				(!summaryFields.Contains(newCol.DataField) || !numberFields.ContainsKey(newCol.DataField))) return false;
			return true;
		}

		internal void DoSummaryLoaded(object sender, EventArgs e)
		{
			DataPager pager = Form.pgCustomer;
			// The customer pager is sized by the number of distribution items.
			pager.Init(distList.Length);
		}
		
		internal void DoCustomerPageIndexChanged(object sender, EventArgs e)
		{
			//客户统计量分页
			int pageIndex = ((DataPager)sender).PageIndex;
			int pageSize = ((DataPager)sender).PageSize;
			CustomerPageIndexChanging(pageIndex, pageSize);
		}

		/// <summary>
		/// Maps one page of distribution items onto a fixed window of grid columns. For each item,
		/// every summary number field gets one column, whose DataField becomes field + "_" + typeid
		/// and whose band caption becomes the item's caption.
		/// </summary>
		private void CustomerPageIndexChanging(int pageIndex, int pageSize)
		{
			XWGrid grid = Form.grid;
			int column = 0;
			foreach (string col in this.summaryFields)
			{
				if(numberFields.ContainsKey(col)) column++;
			}
			HashObject distItem = new HashObject();
			string dividingCol = string.Empty, columnType = string.Empty;
			// The window starts column × (pageSize + 1) before InitColumsCount, and the loop stops
			// column before it, leaving the last column positions untouched. With InitColumsCount
			// 20, two fields and page size 5, index runs from 8 to 17, two columns per item.
			int index = InitColumsCount - ((column) * (pageSize + 1));
			for (int i = (pageIndex) * pageSize; i < (pageIndex + 1) * pageSize; i++)
			{
				bool doVisible = true;
				//总列数小于分布项最大数量（解决最后一页隐藏列问题）
				if (i >= distList.Length) doVisible = false;
				//显示范围内总列数小于index，防止越界
				if (index >= InitColumsCount - column)
				{
					break;
				}
				// Slots past the end of distList are hidden and keep the previous item's caption
				// and typeid.
				if (doVisible)
				{
					distItem = (HashObject)distList[i];
					dividingCol = ((object)distItem["caption"]).ToString();
					columnType = ((object)distItem["typeid"]).ToString();
				}
				//遍历summaryFields中的字段
				foreach (string col in this.numberFields.Keys)
				{
					if (!this.summaryFields.Contains(col)) continue;
					Column curColumn = grid.Columns[index];
					curColumn.IsVisible = curColumn.DesignVisible = doVisible;
					curColumn.Parent.SetBandVisible(doVisible);
					curColumn.Parent.SetBandCaption(dividingCol);
					curColumn.DataField = col + "_" + columnType;
					curColumn.ReportField = null;
					index++;
				}
			}
			/*同步当前页码和每页条数*/
			HashObject state = new HashObject();
			// The grid state is captured before the pager refresh and restored after it.
			XWGridState gridState = grid.XWGridState;
			state.Add("turnPage", true);
			state.Add("currentTransPageIndex", pageIndex);
			state.Add("transPageSize", pageSize);
			state.Add("groupingState", gridState);
			state.Add("baseInfoFields", baseInfoFields);
			grid.Pager.RefreshState(state, true);
			grid.XWGridState = gridState;
			grid.CurrentTransPageIndex = pageIndex;
			grid.TransPageSize = pageSize;

		}

		/// <summary>
		/// Returns true at the first visible child; with no children it returns false.
		/// </summary>
		private bool ChildrenColumnVisible(Column parentColumn)
		{
			foreach (Column child in parentColumn.Children)
			{
				if (child.IsVisible)
					return true;
			}
			return false;
		}

		internal void DoPrintAll(object sender, EventArgs e)
		{
			(((Button)sender).Action as IAction).Execute();
		}

		#region 生成分布表报表图
		//生成图表按钮
		internal void DoChart(object sender, EventArgs e) 
		{
			// Passes the chart the distribution list, the decimal scales and the columns to hide.
			// Hidden captions come from child columns with ReplaceText, and hidden DataFields from
			// child columns that are invisible.
			DistributingChartAction action = new DistributingChartAction();
			List<string> hidedColumn = new List<string>();
			hidedColumn.Clear();
			// Starting at 1 keeps the chart's DecimalScale at least 1 even when every number
			// column has scale 0.
			int maxDecimalScale = 1;
			foreach (Column item in Form.grid.Columns)
			{
				if (!item.HasParent) continue;
				//不导出隐藏列
				if (!string.IsNullOrEmpty(item.ReplaceText)) hidedColumn.Add(item.Caption);
			}
			action.PageParams["pagerID"] = Form.grid.Pager.ID;
			action.PageParams["gridInfo"] = gridInfo;
			action.PageParams["chartType"] = 0;
			action.PageParams["distList"] = distList;
			action.PageParams["hidedFields"] = hidedColumn;
			action.PageParams["numberDecimalScale"] = numberDecimalScale;
			List<string> customerHidedFields = new List<string>();
			foreach (Column col in Form.grid.ColumnsInternal)
			{
				if (col is NumberColumn)
				{
					maxDecimalScale = Math.Max(maxDecimalScale, ((NumberColumn)col).DecimalScale);
				}
				if (!col.HasParent || col.IsVisible) continue;
				customerHidedFields.Add(col.DataField);
			}
			action.PageParams["customerHidedFields"] = customerHidedFields;
			int customerPageCount = Form.pgCustomer.PageCount;
			int customerPageSize = Form.pgCustomer.PageSize;
			// Covers every customer page: 3 pages of 5 give 15.
			action.PageParams["pageSize"] = customerPageCount * customerPageSize;
			action.DecimalScale = maxDecimalScale;
			action.ExecuteModal();
		}
		#endregion
		#region 全部页按钮事件
		internal void DoPrintAllAfterClick(object sender, PrintButtonEventArgs e)
		{
			// Inserts "全部" before the character preceding '(', so "Print (20)" becomes "Print全部
			// (20)". Text without '(' or starting with it is left unchanged.
			int index = e.Text.IndexOf('(');
			if (index < 1) return;
			e.Text = e.Text.Insert(index - 1, "全部");
		}

		internal void DoPrintCurPageAfterClick(object sender, PrintButtonEventArgs e)
		{
			// Same rule with "当前", marking the current-page button.
			int index = e.Text.IndexOf('(');
			if (index < 1) return;
			e.Text = e.Text.Insert(index - 1, "当前");
		}
		#endregion
	}
}
