/*
 * Drives a pop-up report that spreads a source grid's numeric summary fields across a list of date
 * ranges, one block of columns per range. The constructor copies display settings from the target
 * grid onto the pop-up grid. Initialize appends an optional "其他" range, clones the base-info
 * config container, copies eligible columns, adds total and Customer columns, and records the
 * resulting column count. A pager over the date list then drives CustomerPageIndexChanging, which
 * rebinds a fixed block of columns to the ranges on the current page and refreshes the grid. Data
 * binding and the pop-up menu handlers trim base-info fields and menu entries that the target's
 * base-info columns forbid.
 */
using Galbenia.Collections;
using Galbenia.Windows.Common;
using System.Collections.Generic;
using System.Collections;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class DateDistributingReportAction : PageAction<DateDistributingReportForm, Galbenia.Web.UI.Proxy.DateDistributingReportServiceProxy>
    {

        /// <summary>
        /// Grid the report is built from; its columns, summary fields and base-info settings are
        /// read throughout.
        /// </summary>
        private XWGrid targetGrid;
        private string distDateField; //时间分布时栏目的时间字段
        private IHashObject gridInfo;//表格信息
        private IList dateList; //时间区间集合
        /// <summary>
        /// Read from gridInfo["numberFields"]. Only its keys are used here, as the set of numeric
        /// fields that may be spread across dates.
        /// </summary>
        private IHashObject numberFields;
        /// <summary>
        /// Taken from the target grid. A field is spread over the date ranges only if it is also a
        /// key of numberFields.
        /// </summary>
        private IList<string> summaryFields;

        public DateDistributingReportAction(XWGrid targetGrid, string dateField, IHashObject gridInfo, IList dateList, string distributName)
        {
            // Width is the host width minus 100, but never below 200: a 1280-wide host gives 1180,
            // and a 250-wide host gives 200.
            Form.Width = System.Math.Max(UIUtils.ApplicationHostSize.Width - 100, 200);
            this.targetGrid = targetGrid;
            this.distDateField = dateField;
            this.gridInfo = gridInfo;
            this.numberFields = (IHashObject)gridInfo["numberFields"];
            this.dateList = dateList;
            // The pop-up grid has distributing, base-info filtering, expressions and locate turned
            // off, and is marked as distributing itself.
            Form.grid.AllowDistributing = false;
            Form.grid.AllowBaseInfoFilter = false;
            Form.grid.AllowExpression = false;
            Form.grid.AllowLocate = false;
            Form.grid.IsDistributing = true;
            summaryFields = targetGrid.SummaryFields;
            Form.grid.PermitGroupName = targetGrid.PermitGroupName;
            Form.grid.NumberTypeNames = targetGrid.NumberTypeNames;
            Form.grid.BaseInfoFieldLists = targetGrid.BaseInfoFieldLists;
            Form.grid.BaseInfoKeyFields = targetGrid.BaseInfoKeyFields;
            Form.grid.BaseColumnRootLengthInfos = targetGrid.BaseColumnRootLengthInfos;
            // Grid_AfterDataBind runs after each bind of the pop-up grid, trimming base-info
            // display fields and hooking the menu handler.
            Form.grid.AfterDataBind += new System.EventHandler(Grid_AfterDataBind);
            // Both report actions get the given name only when it is non-empty; otherwise they
            // keep the names set by the form.
            if (!string.IsNullOrEmpty(distributName))
            {
                Form.reportAction.ReportName = distributName;
                Form.reportActionCurrent.ReportName = distributName;
            }
        }

        #region 时间日期分布表 不允许编辑基础信息  私有方法
        private void Grid_AfterDataBind(object sender, System.EventArgs e)
        {
            // Base info columns with DisableFields have those fields removed from the pop-up's own
            // copy of the config's DisplayFields, so the pop-up cannot show or edit them.
            foreach (Column c in targetGrid.Columns)
            {
                if (!(c is XWBaseInfoColumn)||string.IsNullOrEmpty(((XWBaseInfoColumn)c).DisableFields))
                {
                    continue;
                }

                // The shared hash is copied key by key into a fresh one, which then replaces the
                // entry in the pop-up's container. The values inside are still the same objects
                // the target uses.
                IHashObject sharedHash = (IHashObject)Form.grid.BaseInfoConfigs[((XWBaseInfoColumn)c).TypeName];
                IHashObject configHash = new HashObject();
                foreach (string key in sharedHash.Keys)
                    configHash.Add(key, sharedHash[key]);
                Form.grid.BaseInfoConfigs[((XWBaseInfoColumn)c).TypeName] = configHash;
                object[] displayFields = configHash.GetValue<object[]>("DisplayFields");
                // DisableFields is split on commas with only the outer whitespace trimmed, so
                // names are matched exactly as they sit between the commas.
                List<string> fieldList = new List<string>(((XWBaseInfoColumn)c).DisableFields.Trim().Split(','));
                List<object> dyfields = new List<object>(displayFields);
                // Walking backwards lets RemoveAt drop an entry without shifting the entries still
                // to be checked.
                for (int i = dyfields.Count - 1;i>=0;i--)
                {
                    IHashObject ho = (IHashObject)dyfields[i];
                    if(fieldList.Contains(ho.GetValue<string>("DataField")))
                    {
                        dyfields.RemoveAt(i);
                    }
                }
                // This writes into the pop-up's own copy of the config hash, so the target grid
                // keeps its full list.
                configHash["DisplayFields"] = dyfields.ToArray();
            }

            // Export permission follows the target grid.
            Form.grid.AllowExport = targetGrid.AllowExport;
            Form.grid.PopopMenuLoaded += new System.EventHandler<XWGridPopopMenuEventArgs>(GridPopopMenuLoaded);
        }

        /// <summary>
        /// Menu trimming applies only when the selected column's name starts with "$". The first
        /// key of the target's BaseInfoFieldLists that prefixes that name picks the base-info
        /// column whose flags are checked.
        /// </summary>
        private void GridPopopMenuLoaded(object sender, XWGridPopopMenuEventArgs e)
        {
            if (!(Form.grid.SelectedColumn.ColumnName.StartsWith("$")))
            {
                return;
            }

            foreach (string name in targetGrid.BaseInfoFieldLists.Keys)
            {
                if (!Form.grid.SelectedColumn.ColumnName.StartsWith(name))
                {
                    continue;
                }

                XWBaseInfoColumn column = (XWBaseInfoColumn)targetGrid.FindColumn(name);
                // Each flag hides its menu entry only when it is explicitly false; a null value
                // leaves the entry shown.
                if (column.AllowCollapse.HasValue && !column.AllowCollapse.Value)
                {
                    RemovePopupMenu("】合并", e.PopupMenu);
                }

                if (column.AllowDistributing.HasValue && !column.AllowDistributing.Value)
                {
                    RemovePopupMenu("】转分布表", e.PopupMenu);
                }

                if (column.AllowGrouping.HasValue && !column.AllowGrouping.Value)
                {
                    RemovePopupMenu("】转分组表", e.PopupMenu);
                }
                // Only the first matching base-info name is used.
                break;
            }
        }

        private void RemovePopupMenu(string name, PopupMenu menu)
        {
            // The first item whose text ends with the given suffix is hidden, not removed. Later
            // matches stay visible, and no match leaves the menu unchanged.
            foreach (MenuItem m in menu.Items)
            {
                if (!m.Text.EndsWith(name))
                {
                    continue;
                }

                m.IsVisible = false;
                break;
            }
        }

        //转分布表 增加其他的时间区间 需要后台配置SQL返回其他字段
        private void AddOtherDate()
        {
            // The flag is compared as text, so any value whose string form is "true" in any letter
            // case, with or without surrounding spaces, counts.
            if (Form.ExistsOtherDate.Value.ToString().ToUpper().Trim() == "TRUE")
            {
                IHashObject tempObject = new HashObject();
                tempObject.Add("name","其他");
                tempObject.Add("startdate","");
                tempObject.Add("enddate","");
                // The entry is appended to the same list object passed to the constructor, so the
                // caller's list grows too. It also counts toward the date pager's total.
                dateList.Add(tempObject);  
            }
        }

        #endregion

        public override void Initialize()
        {
            // AddOtherDate runs before base.Initialize and before the column build below.
            AddOtherDate();
            base.Initialize();
            #region 时间日期分布表前台展示
            XWGrid grid = Form.grid;
            // The pop-up grid gets its own copy of the target's config container, whose entries
            // Grid_AfterDataBind later replaces.
            HashObject baseInfoConfigs = null;
            // If the target's container is null, the pop-up's container stays null. Otherwise the
            // new container holds the same entry objects, so replacing an entry later affects only
            // the pop-up.
            if (targetGrid.BaseInfoConfigs != null)
            {
                baseInfoConfigs = new HashObject();
                foreach (string key in targetGrid.BaseInfoConfigs.Keys)
                    baseInfoConfigs.Add(key, targetGrid.BaseInfoConfigs[key]);
            }
            grid.BaseInfoConfigs = baseInfoConfigs;
            //建客户列
            Column customer = new Column();
            // This column is handed to AddXWNumberColumn for every copied number column, and is
            // appended only after the total columns.
            customer.ColumnName = "Customer";

            // Only the target's visible columns are considered, in their current order.
            foreach (Column column in targetGrid.ColumnsInternal.GetVisibleColumns())
            {
                if (!IsAllowAddColumn(column))
                {
                    continue;
                }
                //判断配置中是否配置了将栏目字段显示为所配代码的描述
                if (targetGrid.IsConfigDisplayCations(column.ColumnName) == true)
                {
                    continue;
                }

                #region 复制列
                if (column is TextColumn)
                    DistributingReportAction.AddTextColumn(grid, (TextColumn)column);

                if (column is XWNumberColumn)
                    DistributingReportAction.AddXWNumberColumn(grid, customer, (XWNumberColumn)column, numberDecimalScale);

                if (column is DateColumn)
                    DistributingReportAction.AddDateColumn(grid, (DateColumn)column);

                // The data field of every column that passes both checks, whatever its type, goes
                // into baseInfoFields, which is sent with each page refresh.
                baseInfoFields.Add(column.DataField);
                #endregion
            }

            DistributingReportAction.CreateTotalColumn(grid, targetGrid, summaryFields, numberFields);
            grid.Columns.Add(customer);

            // InitColumsCount is the column count so far plus one page of date columns per numeric
            // summary field. With 10 columns, page size 3 and two such fields, it becomes 16.
            InitColumsCount = base.Form.grid.Columns.Count;

            foreach (string field in summaryFields)
            {
                if (numberFields.ContainsKey(field))
                    InitColumsCount += Form.pgCustomer.PageSize;
            }

            DistributingReportAction.SetReportActionLimit(targetGrid, Form.grid, Form.reportActionCurrent, Form.reportAction, Form.btnCurrentPagePrint, Form.btnFullDataPrint);
            // Both print buttons take the target's AllowDistributingReport flag.
            Form.btnCurrentPagePrint.IsEnabled = Form.btnFullDataPrint.IsEnabled = targetGrid.AllowDistributingReport;

            #endregion
        }

        private bool IsAllowAddColumn(Column newCol)
        {
            // A column is left out when it is a base-info column or bound to the distribution date
            // field.
            if (newCol is XWBaseInfoColumn || newCol.DataField.Equals(distDateField))
                return false;

            // A number column whose name does not start with "$" is kept only if its data field is
            // both a summary field and a key of numberFields. For example, "Amount" listed only in
            // summaryFields is dropped.
            if (newCol.ColumnName[0] != '$' && newCol is XWNumberColumn && (!summaryFields.Contains(newCol.DataField) || !numberFields.ContainsKey(newCol.DataField)))
                return false;

            if (newCol is DateColumn && distDateField.Equals(newCol.DataField))
                return false;
            return true;

        }

        internal void DoPrintAll(object sender, System.EventArgs e)
        {
            (sender as Button).Action.Execute();
        }

        internal void DoSummaryLoaded(object sender, System.EventArgs e)
        {

            DataPager pager = Form.pgCustomer;
            // The date pager counts date ranges, not grid rows, including the "其他" range if it was
            // added.
            pager.Init(dateList.Count);
        }

        internal void DoCustomerPageIndexChanged(object sender, System.EventArgs e)
        {
            int pageIndex = (sender as DataPager).PageIndex;
            int pageSize = (sender as DataPager).PageSize;
            CustomerPageIndexChanging(pageIndex, pageSize);
        }

        private void CustomerPageIndexChanging(int pageIndex, int pageSize)
        {
            XWGrid grid = Form.grid;

            // numberFieldCount is how many columns each date range occupies.
            int numberFieldCount = 0;
            foreach (string field in summaryFields)
            {
                if (numberFields.ContainsKey(field))
                    numberFieldCount++;
            }

            IHashObject info = new HashObject();
            string currentDateName = string.Empty;

            // The rewrite starts numberFieldCount*(pageSize+1) below InitColumsCount and stops
            // numberFieldCount below it. With InitColumsCount 16, page size 3 and two fields, it
            // covers indices 8 to 13: six columns, two per date.
            int colIndex = InitColumsCount - numberFieldCount * (pageSize + 1);

            // Slots past the end of dateList still use up columns but are hidden. They keep the
            // previous range's name in their caption and DataField.
            for (int i = pageIndex * pageSize; i < (pageIndex + 1) * pageSize; i++)
            {
                bool visible = true;
                if (i >= dateList.Count)
                    visible = false;

                if (colIndex >= InitColumsCount - numberFieldCount)
                    break;

                if (visible)
                {
                    info = (HashObject)dateList[i];
                    currentDateName = info["name"].ToString();
                }

                // Fields are taken in numberFields key order, skipping any not in summaryFields,
                // so each date gets one column per numeric summary field.
                foreach (string field in numberFields.Keys)
                {
                    if (!summaryFields.Contains(field))
                        continue;

                    Column col = grid.Columns[colIndex];
                    col.IsVisible = visible;
                    col.DesignVisible = visible;

                    if (col.Parent != null)
                    {
                        col.Parent.SetBandVisible(visible);
                        col.Parent.SetBandCaption(currentDateName);
                    }

                    // The column is rebound to the field name joined to the range name, for
                    // example "Amount_其他", and its ReportField is cleared.
                    col.DataField = field + "_" + currentDateName;
                    col.ReportField = null;

                    colIndex++;
                }
            }

            IHashObject parameters = new HashObject();
            XWGridState gridstate = grid.XWGridState;

            // The refresh parameters carry the page index and size, the grouping state and the
            // copied data fields. The grid state is read before RefreshState and written back
            // after it.
            parameters.Add("turnPage", true);
            parameters.Add("currentTransPageIndex", pageIndex);
            parameters.Add("transPageSize", pageSize);
            parameters.Add("groupingState", gridstate);
            parameters.Add("baseInfoFields", baseInfoFields);

            grid.Pager.RefreshState(parameters, true);
            grid.XWGridState = gridstate;

            grid.CurrentTransPageIndex = pageIndex;
            grid.TransPageSize = pageSize;
        }

        /// <summary>
        /// Decimal scales shared with the number-column copies and handed to the chart.
        /// </summary>
        private IHashObject numberDecimalScale = new HashObject();

        private IList<string> baseInfoFields = new List<string>();

        /// <summary>
        /// Set in Initialize and used as the anchor for the paged column block.
        /// </summary>
        private int InitColumsCount = 0;

        /// <summary>
        /// Returns true as soon as any child is visible; a column with no children gives false.
        /// </summary>
        private bool ChildrenColumnVisible(Column parentColumn)
        {
            foreach (Column column in parentColumn.Children)
                if (column.IsVisible)
                    return true;
            return false;
        }

        internal void DoChart(object sender, System.EventArgs e)
        {
            DistributingChartAction act = new DistributingChartAction();

            List<string> hidedFields = new List<string>();
            hidedFields.Clear();

            // The chart's decimal scale is the largest DecimalScale among the number columns,
            // never below 1.
            int maxDecimalScale = 1;

            #region 获取grid中需要隐藏的字段
            foreach (Column column in Form.grid.Columns)
            {
                if (column is NumberColumn)
                {
                    maxDecimalScale = System.Math.Max(maxDecimalScale, ((NumberColumn)column).DecimalScale);
                }

                if (!column.HasParent)
                    continue;

                // Child columns that have ReplaceText are passed to the chart by caption.
                if (!string.IsNullOrEmpty(column.ReplaceText))
                    hidedFields.Add(column.Caption);
            }
            #endregion

            act.PageParams["hidedFields"] = hidedFields;
            act.PageParams["pagerID"] = Form.grid.Pager.ID;
            act.PageParams["gridInfo"] = gridInfo;
            act.PageParams["dateField"] = distDateField;
            act.PageParams["distList"] = dateList;
            act.PageParams["chartType"] = Galbenia.Windows.Controls.IxveRix.XWChart.XWChartType.ZH_ChartXTime;
            act.PageParams["numberDecimalScale"] = numberDecimalScale;
            act.DecimalScale = maxDecimalScale;
            List<string> customerHided = new List<string>();

            // Hidden child columns are passed by data field, taken from ColumnsInternal rather
            // than Columns.
            foreach (Column column in Form.grid.ColumnsInternal)
            {
                if (!column.HasParent)
                    continue;
                if (column.IsVisible)
                    continue;

                customerHided.Add(column.DataField);
            }

            act.PageParams["customerHidedFields"] = customerHided;

            int pageCount = Form.pgCustomer.PageCount;
            int pageSize = Form.pgCustomer.PageSize;

            // The chart gets page count times page size, enough to cover every page of date ranges
            // rather than only the current one.
            act.PageParams["pageSize"] = pageCount * pageSize;
            act.ExecuteModal();
        }

        internal void DoPrintAllAfterClick(object sender, PrintButtonEventArgs e)
        {
            // The word is inserted one character before the first '(', so "Print (A4)" becomes
            // "Print全部 (A4)". With no '(' or a '(' at the start, the text is unchanged.
            int leftParenthesisIndex = e.Text.IndexOf('(');

            if (leftParenthesisIndex < 1)
                return;

            e.Text = e.Text.Insert(leftParenthesisIndex - 1, "全部");
        }

        internal void DoPrintCurPageAfterClick(object sender, PrintButtonEventArgs e)
        {
            // Same rule as DoPrintAllAfterClick, inserting "当前".
            int leftParenthesisIndex = e.Text.IndexOf('(');

            if (leftParenthesisIndex < 1)
                return;

            e.Text = e.Text.Insert(leftParenthesisIndex - 1, "当前");
        }
        #region Constructors

        public DateDistributingReportAction() : base() { }
        public DateDistributingReportAction(DateDistributingReportForm form) : base(form) { }

        #endregion

        #region Methods

        protected override DateDistributingReportForm CreateForm()
        {
            // The form layout comes from the DateDistributingReport GAML resource.
            return Galbenia.Windows.Gaml.GamlReader.LoadForm<DateDistributingReportForm>("IxveRix/UI/DateDistributingReport.gaml");
        }

        #endregion

    }//DateDistributingReportAction
}
