/*
 * Lets a report grid group or collapse its rows by a base-info column, validates user-entered date
 * segments for date grouping, and keeps the numeric column expression settings held in ConfigData.
 * DataGrouping and DataCollapsing check the grid state and open a layer dialog, and its Ok handler
 * calls DoDataGrouping or DoDataCollapsing. Those build CollapseGroupingParams, turn them into a
 * request with CreateGridStateParams and either hold it in gridStateParams or send it to
 * Pager.RefreshState. RefreshXWGridStateCommon sends the matching cancel command. XWGridState,
 * AllowSort and isAllowSort are the state these paths share, and a grid must be back in the Common
 * state before it can group or collapse again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Controls.IxveRix.UI;
using Galbenia.IxveRix.Script.Proxy;
using ArrayList = Galbenia.Collections.ArrayList;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 以分页方式展示和处理数据的网格
    /// </summary>
    public partial class XWGrid : DataGrid
    {
        #region 常量申明
        /// <summary>
        /// The first two names are the Command values sent to the pager: UpdateGroup for grouping
        /// requests and CollapseGroup for collapsing requests.
        /// </summary>
        private const string UpdateGroup = "UpdateGroup";//基本信息分组
        private const string CollapseGroup = "CollapseGroup";//基本信息合并
        private const string CollapseGroupExpand = "CollapseGroupExpand";//基本信息合并后展开
        #region ConfigData
        /// <summary>
        /// 数值列运算配置信息
        /// </summary>
        internal const string cColumnsExpressionsKey = "ColumnsExpressions";
        /// <summary>
        /// 列的显示
        /// </summary>
        private const string cColumnsVisibleKey = "ColumnsVisible";
        /// <summary>
        /// 数值列的数值格式
        /// </summary>
        private const string cColumnsNumberFormat = "ColumnsNumberFormat";
        /// <summary>
        /// 自定义时间分组
        /// </summary>
        private const string cCustomDateGroupKey = "CustomDateGroups";
        /// <summary>
        /// 列显示的顺序
        /// </summary>
        private const string cColumnsDisplayOrderKey = "ColumnsDisplayOrder";
        /// <summary>
        /// 用户标题
        /// </summary>
        private const string cCoustomColumnCaptionKey = "CustomColumnCaptions";

        private const string cColumnsCustomerEmpolder = "CustomerEmpolder";

        #endregion
        private string collapsingOrGroupingColumnName = null;
        private IHashObject xwExpressionNumberColumnInfo;
        private Stack<LayerInfo> layerStack;
        private IHashObject serverInfo;
        Column lastLocateColumn;
        string lastSearchText;
        #endregion
        private const double INT_FilterPanelExpandHeight = 70;
        private const double INT_FilterPanelToggleHeight = 10;


        private const string STR_NormalFormat = "普通格式";
        private const string STR_AccountFormat = "会计格式";
        private const string STR_ZeropostfixFormat = "末位补零式";
        private const string STR_UpperCaseFormat = "大写式";
        private const string STR_SemicolonFomat = "千分号格式";

        /// <summary>
        /// Sent as defaultOrderDataField in every grouping or collapsing request that
        /// CreateGridStateParams builds.
        /// </summary>
        private string defaultOrderField;
        /// <summary>
        /// Set to isDistributing before a request is built; CreateGridStateParams sets it back to
        /// false whenever the grid is distributing.
        /// </summary>
        private bool refreshBaseInfo;
        /// <summary>
        /// Sort setting put back into AllowSort when a grouping or collapse is cancelled;
        /// SetPagerState sets AllowSort to false while one is active.
        /// </summary>
        private bool isAllowSort;

        private Galbenia.Windows.Controls.Primitives.XWGridFilterPanel filterPanel;

        private IHashObject lastExFilter;

        /// <summary>
        /// Border容器
        /// </summary>
        private Border gridBorder;

        /// <summary>
        /// 默认数量格式
        /// </summary>
        private XWNumberFormat defaultNumberFormat = new XWNumberFormat();

        /// <summary>
        /// Sent under the key DefaultXWGirdState in both the requests that start grouping or
        /// collapsing and the requests that cancel them.
        /// </summary>
        XWGridState defaultXWGridState;

        private bool hasExpressionTextColumn = false;

        private int defaultFrozenColumnCount;

        /// <summary>
        /// Static, so one value is shared by every XWGrid instance in the process.
        /// </summary>
        private static bool updateColDisplayIndexAfterHideCol;

        /// <summary>
        /// 重置XWGridState相关状态信息
        /// </summary>
        private void RefreshXWGridStateCommon()
        {
            // Builds a cancel request for the pager; it is sent only when the grid is in the
            // Collapsing or Grouping state, and in the Common state nothing is sent and nothing
            // changes.
            IHashObject refreshInfo = new HashObject();
            IHashObject data = new HashObject();
            refreshInfo["DefaultXWGirdState"] = defaultXWGridState;

            // When distributing, the transfer page size and index go along so the pager can
            // rebuild the same transfer page.
            if (isDistributing)
            {
                refreshInfo["transPageSize"] = transPageSize;
                refreshInfo["currentTransPageIndex"] = currentTransPageIndex;
            }
            if (XWGridState == XWGridState.Collapsing)
            {
                // Data is null because a cancel needs no grouping details; afterwards sorting is
                // restored from isAllowSort and the state returns to Common.
                refreshInfo["Command"] = "CancelCollapse";
                refreshInfo["Data"] = null;
                Pager.RefreshState(refreshInfo);
                AllowSort = isAllowSort;
                XWGridState = XWGridState.Common;
            }
            else if (XWGridState == XWGridState.Grouping)
            {
                refreshInfo["Command"] = "CancelGroup";
                refreshInfo["Data"] = null;
                Pager.RefreshState(refreshInfo);
                AllowSort = isAllowSort;
                XWGridState = XWGridState.Common;
            }
            else
            {

            }
        }

        private void ResetXWGridAndFilterPanel()
        {
            RefreshXWGridStateCommon();
            // Grouping removes the filter panel. This puts it back as the first child of
            // OuterGrid, but only when a filter panel and a pager are both in use and the panel
            // is not already a child of OuterGrid.
            if (UseFilterPanel && HasPager && !OuterGrid.Children.Contains(filterPanel))
            {
                gridBorder = GetGridBorder();
                SetGridBorder();
                OuterGrid.Children.Insert(0, filterPanel);
            }
        }

        /// <summary>
        /// Reads MaxLayer from the base-info configuration for the type and clamps it to at least
        /// 1, so a missing or zero value (0 or less) gives 1; the layer dialog receives this value
        /// as its MaxLayer.
        /// </summary>
        private int GetMaxLayer(string typeName)
        {
            IHashObject xwInfo = GetBaseInfoConfig(typeName);
            int maxLayer = xwInfo.GetValue<int>("MaxLayer");
            maxLayer = maxLayer < 1 ? 1 : maxLayer;
            return maxLayer;
        }

        /// <summary>
        /// Builds parameters for grouping by date: the field name together with the list of date
        /// segments, normally the list checked by CheckDateList.
        /// </summary>
        private CollapseGroupingParams GetDateGroupingParams(string dataField, object dateList)
        {
            return new CollapseGroupingParams(dataField, dateList) { GroupingType = GroupingType.DateGrouping };
        }

        private CollapseGroupingParams GetBaseInfoGroupingParams(string typeName, string dataField, int layer)
        {
            // The column key is "$" + typeName + "$" + dataField, for example typeName T and
            // dataField F give "$T$F"; when that column exists its ExpandDataField is also passed
            // to the parameters.
            XWBaseInfoColumn baseInfoColumn = (XWBaseInfoColumn)FindColumn("$" + typeName + "$" + dataField);
            CollapseGroupingParams param = baseInfoColumn == null ? new CollapseGroupingParams(typeName, dataField, layer) :
           new CollapseGroupingParams(typeName, dataField, layer, baseInfoColumn.ExpandDataField);
            param.GroupingType = GroupingType.BaseInfoGrouping;
            return param;
        }

        /// <summary>
        /// 弹出选择层次的窗体，根据用户选择的数值对分页数据进行分组
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="dataField"></param>
        internal void DataGrouping(string typeName, string dataField)
        {
            // The grid state is checked before the dialog opens, so a grid that cannot be grouped
            // shows an error instead of a dialog.
            this.CheckGroupingState();
            var layerAction = new BaseInfoLayerAction();
            layerAction.PageParams["MaxLayer"] = GetMaxLayer(typeName);
            layerAction.Form.ShowModal();
            // Grouping runs only when the form raises Ok with DialogResult true; the chosen layer
            // and refresh flag come from the form.
            layerAction.Form.Ok += (sender, e) =>
            {
                if (layerAction.Form.DialogResult == true)
                {
                    this.DoDataGrouping(typeName, dataField, layerAction.Form.Layer, layerAction.Form.RefreshPage);
                }
            };

        }

        /// <summary>
        /// Builds base-info grouping parameters and either keeps them for later or applies them to
        /// the pager at once.
        /// </summary>
        private void DoDataGrouping(string typeName, string dataField, int layer, bool refreshPage)
        {
            CollapseGroupingParams param = GetBaseInfoGroupingParams(typeName, dataField, layer);
            param.GroupingType = GroupingType.BaseInfoGrouping;
            param.Command = XWGrid.UpdateGroup;
            // With a pager but no data source yet, the request is only stored in gridStateParams
            // and the state set to Grouping; none of the checks below run in this branch.
            if (HasPager && DataSource == null)
            {
                gridStateParams = CreateGridStateParams(param);
                XWGridState = XWGridState.Grouping;
            }
            else
            {
                // CheckGroupingState must run before XWGridState is changed, because it rejects
                // any state other than Common.
                CheckGroupingState();
                CheckBaseColumnInfo(typeName, dataField);
                if (layer < 1)
                    throw new AbortException("基本信息分组不能小于1层!");
                refreshBaseInfo = isDistributing;
                // SetPagerState sends the request to the pager and turns sorting off; the state is
                // set only after this call succeeds.
                SetPagerState(param, refreshPage);
                XWGridState = XWGridState.Grouping;
				// Grouping removes the filter panel; ResetXWGridAndFilterPanel puts it back when
				// the state is reset.
				if (UseFilterPanel && HasPager) RemoveFilterPanel();
            }
        }

        /// <summary>
        /// 弹出选择层次的窗体，根据用户选择的数值对分页数据进行合并
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="dataField"></param>
        internal void DataCollapsing(string typeName, string dataField)
        {
            this.CheckGroupingState();
            var layerAction = new BaseInfoLayerAction();
            layerAction.PageParams["MaxLayer"] = GetMaxLayer(typeName);
            layerAction.Form.ShowModal();
            layerAction.Form.Ok += (sender, e) =>
            {
                if (layerAction.Form.DialogResult == true)
                {
                    this.DoDataCollapsing(typeName, dataField, layerAction.Form.Layer, layerAction.Form.RefreshPage);
                }
            };
        }


        /// <summary>
        /// Works as DoDataGrouping but sends the CollapseGroup command and sets the Collapsing
        /// state; unlike grouping it leaves the filter panel in place.
        /// </summary>
        private void DoDataCollapsing(string typeName, string dataField, int layer, bool refreshPage)
        {
            CollapseGroupingParams param = GetBaseInfoGroupingParams(typeName, dataField, layer);
            param.GroupingType = GroupingType.BaseInfoGrouping;
            param.Command = XWGrid.CollapseGroup;
            if (HasPager && DataSource == null)
            {
                gridStateParams = CreateGridStateParams(param);
                XWGridState = XWGridState.Collapsing;
            }
            else
            {
                CheckGroupingState();
                CheckBaseColumnInfo(typeName, dataField);
                if (layer < 1)
                    throw new AbortException("基本信息合并不能小于1层!");
                refreshBaseInfo = isDistributing;
                SetPagerState(param, refreshPage);
                XWGridState = XWGridState.Collapsing;
            }

        }

        /// <summary>
        /// Cancels any grouping or collapse but, unlike ResetXWGridAndFilterPanel, does not put
        /// back a removed filter panel.
        /// </summary>
        public void ResetXWGridState()
        {
            RefreshXWGridStateCommon();
        }

        /// <summary>
        /// Throws AbortException when BaseInfoConfigs holds no entry, or a null one, for the type
        /// name.
        /// </summary>
        private void CheckBaseColumnInfo(string typeName, string dataField)
        {
            if (BaseInfoConfigs.GetValue<object>(typeName) == null)
                throw new AbortException("TypeName为\"" + typeName + "\"的基本信息列不存在!");
        }

        private void CheckGroupingState()
        {
            // Each failing check overwrites errStr, so the message passed on is from the last
            // failing check; for example, a grid already grouped reports the grouped-state message
            // even if it also has no summary field.
            string errStr = null;
            if (!HasPager)
                errStr = "非报表状态不允许分组或合并！";
            if (DataSource == null)
                errStr = "数据源为空不允许分组或合并!";

            if (HasPager && !Pager.IsMemoryPager)
                errStr = "分页数据源不允许分组或合并!";
            if (!HasVisibleSummary)
                errStr = "当前报表不存在合计字段，不允许分组或合并";

            if (XWGridState != XWGridState.Common)
                errStr = "当前报表为分组或合并状态，不能再进行分组或合并!";

			// The message is passed only when at least one check failed and set errStr.
			UIUtils.CheckError(!string.IsNullOrEmpty(errStr),errStr);

        }


        /// <summary>
        /// Sends the grouping or collapsing request to the pager; refreshPage is passed to
        /// RefreshState with it, and sorting is turned off while the state is active.
        /// </summary>
        private void SetPagerState(CollapseGroupingParams groupingParams, bool refreshPage)
        {
            refreshBaseInfo = isDistributing;
            IHashObject stateInfo = CreateGridStateParams(groupingParams);
            Pager.RefreshState(stateInfo, refreshPage);
            AllowSort = false;
        }

        /// <summary>
        /// Adds the grid's ordering, summary fields and summary expression to the grouping state
        /// info from the parameters, and wraps it with Command and DefaultXWGirdState. GridInfo and
        /// GridConfig stay null unless the grid is distributing.
        /// </summary>
        private IHashObject CreateGridStateParams(CollapseGroupingParams groupingParams)
        {
            IHashObject refreshInfo = new HashObject();
            IHashObject data = groupingParams.GetGroupingStateInfo();
            data["defaultOrderDataField"] = defaultOrderField;
            data["GridInfo"] = null;
            data["GridConfig"] = null;
            data["SonNumField"] = sonNumField;
            data["SummaryFields"] = SummaryFields;
            data["SummaryExpression"] = numberColumnSummaryExpression;
            if (isDistributing)
            {
                // Only a distributing grid sends its client info, ConfigData and transfer paging,
                // and in that case refreshBaseInfo is cleared.
                data["GridInfo"] = RequireClientInfo();
                data["GridConfig"] = ConfigData;
                refreshInfo["transPageSize"] = transPageSize;
                refreshInfo["currentTransPageIndex"] = currentTransPageIndex;
                refreshBaseInfo = false;
            }
            refreshInfo["Command"] = groupingParams.Command;
            refreshInfo["Data"] = data;
            refreshInfo["DefaultXWGirdState"] = defaultXWGridState;
            return refreshInfo;
        }

        /// <summary>
        /// Changes the caller's list: blank rows are removed, generated unknown segments added and
        /// all rows sorted by start date. Returns the first name that occurs a second time, or null
        /// when every name is unique; for example names A, B, A return A. Throws when the list is
        /// empty or a row is invalid.
        /// </summary>
        internal object CheckDateList(IList dateList, object minDate, object maxDate)
        {
            if (dateList.Count == 0)
                throw new AbortException("日期列表不能为空!");
            ArrayList names = new ArrayList();
            ArrayList delCaptions = new ArrayList();
            ArrayList unKnownDateList = new ArrayList();
            CheckDateList(dateList, minDate, maxDate, delCaptions, unKnownDateList);
            // Blank rows are removed only after the scan, because removing from dateList inside
            // its own foreach would break the enumeration.
            foreach (HashObject date in delCaptions)
            {
                dateList.Remove(date);
            }

            // Gap segments are appended at the end and put into place by the sort below.
            foreach (HashObject date in unKnownDateList)
            {
                dateList.Add(date);
            }

            // Names are compared only after sorting, so the duplicate returned is the first one in
            // start-date order.
            SortDateList(dateList);
            foreach (HashObject date in dateList)
            {
                if (!names.Contains(date["name"].ToString()))
                    names.Add(date["name"].ToString());
                else
                    return date["name"];
            }

            return null;
        }

        /// <summary>
        /// Reorders the list by start date. Each entry is kept in a map keyed by the short date
        /// string of its start date, the start dates are sorted, and each entry is read back
        /// through the key built from its sorted date.
        /// </summary>
        private static void SortDateList(IList dateList)
        {
            ArrayList startDateList = new ArrayList();
            IHashObject hashObject = new HashObject();
            object startdate;
            foreach (HashObject date in dateList)
            {
                startdate = date["startdate"];
                startDateList.Add(Convert.ToDateTime(startdate).Date);
                // The date part is used both for the sort and for the key, so the time of day has
                // no effect on the order.
                hashObject.Add(Convert.ToDateTime(startdate).ToShortDateString(), date);
            }
            startDateList.Sort();
            dateList.Clear();
            foreach (var sortedDate in startDateList)
            {
                startdate = Convert.ToDateTime(sortedDate).ToShortDateString();
                if (hashObject.ContainsKey(startdate.ToString()))
                    dateList.Add(hashObject[startdate.ToString()]);
            }
        }

        /// <summary>
        /// Goes through the rows in order. It gives each row default name, startdate and enddate
        /// entries, collects blank rows into delCaptions, checks the other rows and puts the
        /// unknown segments it generates into unKnownDateList.
        /// </summary>
        private void CheckDateList(IList dateList, object minDate, object maxDate, ArrayList delCaptions, ArrayList unKnownDateList)
        {
            IHashObject lastDate = new HashObject();
            // captionIndex is the 1-based row number shown to the user and counts blank rows;
            // currentIndex counts only non-blank rows, so the first filled row has currentIndex 1
            // even when blank rows come before it.
            int currentIndex = 1;
            int captionIndex = 1;
            int unKnownIndex = 1;
            foreach (HashObject date in dateList)
            {
                //检查当前LIST行数据是否包含相关的数据项
                if (!date.ContainsKey("name"))
                    date.Add("name", string.Empty);
                // Missing keys get defaults so the checks below can read them; a row with an empty
                // name and both dates null counts as blank.
                if (!date.ContainsKey("startdate"))
                    date.Add("startdate", null);
                if (!date.ContainsKey("enddate"))
                    date.Add("enddate", null);
                //检查当前日期时间段列表是否为未知日期段
                CheckCurrentRowDataList(date["name"], ref unKnownIndex);
                //判断当前行是否是空行
                if (string.IsNullOrEmpty(date["name"].ToString()) &&
                    date["startdate"] == null && date["enddate"] == null)
                {
                    //将当前行添加到删除列表类
                    delCaptions.Add(date);
                    // Only a blank final row leads to the trailing-gap check against the report's
                    // maximum date, using the last non-blank row seen.
                    if (captionIndex == dateList.Count)
                        CheckLastRowDateList(minDate, maxDate, lastDate, unKnownDateList, ref unKnownIndex);
                    captionIndex++;
                }
                else
                {
                    //检查当前日期时间段列表
                    CheckCurrentRowDate(minDate, maxDate, unKnownDateList,
                        lastDate, date, captionIndex, currentIndex, ref unKnownIndex);
                    // The last non-blank row is kept so the next filled row can be checked against
                    // its end date.
                    lastDate = date;
                    currentIndex++;
                    captionIndex++;
                }
            }
        }

        /// <summary>
        /// Rejects a row that has an empty name, a missing date, or a start date after its end
        /// date. The first filled row must overlap the report range, and every later row must start
        /// after the previous filled row ends; gaps become unknown segments.
        /// </summary>
        private void CheckCurrentRowDate(object minDate, object maxDate, ArrayList unknownDateList,
                                         IHashObject lastDate, IHashObject date, int dispalyIndex, int index, ref int unKnownIndex)
        {
            bool isStartToMin;
            //检查当前时间段列表项是否有空项
            CheckRowDateNullOrEmpty(date, dispalyIndex);
            //判断起始时间是否大于截止时间
            if (Convert.ToDateTime(date["startdate"]) > Convert.ToDateTime(date["enddate"]))
                throw new AbortException(string.Format("第{0}行的起始日期不能大于截止日期!", dispalyIndex));
            // Only the first filled row is compared with the report's minimum date, so a leading
            // gap is added once at most.
            if (index == 1)
            {
                //检查是否为第一行时间段
                isStartToMin = false;
                if (!CheckFirstRowDateList(minDate, maxDate, date, unknownDateList, ref unKnownIndex, ref isStartToMin))
                {
                    throw new AbortException(string.Format("第{0}行的{1}超出了当前报表所在的日期段,请修改!", dispalyIndex,
                                                            isStartToMin ? "起始日期" : "截止日期"));
                }
            }

            //判断最小日期是否符合当前时间段
            //大于最大日期代表最小日期不符合当前时间段
            bool isMinLargerEnd = Convert.ToDateTime(minDate.ToString()) < Convert.ToDateTime(date["startdate"].ToString());

            //判断截止日期是否符合当前时间段
            //截止日期小于最小日期代表当前时间段不符合
            bool isMaxLargerEnd = Convert.ToDateTime(maxDate.ToString()) < Convert.ToDateTime(date["startdate"].ToString());
            //当上述两个日期同时不符合时，最小日期大于最大日期并且起始时间大于最大日期，当前日期为非法的当前时间段
            if (isMinLargerEnd && isMaxLargerEnd)
            {
                // Both flags are true when the row starts after the report's maximum date, so a
                // row after the first that starts beyond the report range is rejected here.
                throw new AbortException(string.Format("第{0}行的起始日期超出了当前报表所在的日期段,请修改!", dispalyIndex));
            }

            // A later row must start strictly after the previous filled row ends; a start on that
            // same end day throws.
            if (index > 1 && lastDate.Count > 0)
            {
                //检查上一日期与该日期的关系
                if (!CheckNoFirstRowDateList(lastDate["enddate"], date["startdate"], unknownDateList, ref unKnownIndex))
                    throw new AbortException(string.Format("第{0}行的日期必须大于上一非空行的日期,请修改!", dispalyIndex));
            }
        }

        /// <summary>
        /// Messages use the row number shown to the user, counting blank rows.
        /// </summary>
        private static void CheckRowDateNullOrEmpty(IHashObject date, int dispalyIndex)
        {
            if (string.IsNullOrEmpty(date["name"].ToString()))
                throw new AbortException(string.Format("第{0}行的名称不能为空!", dispalyIndex));
            if (date["startdate"] == null || date["enddate"] == null)
                throw new AbortException(string.Format("第{0}行的日期不能为空!", dispalyIndex));
        }

        /// <summary>
        /// When a name holds the unknown-segment marker followed by a number, the next generated
        /// segment number is set to that number plus one; for example a row named with marker plus
        /// 3 makes the next generated one 4. This follows the last such row read, not the highest
        /// number.
        /// </summary>
        private static void CheckCurrentRowDataList(object name, ref int unknownIndex)
        {
            if (name.ToString().IndexOf("未知日期段") > -1)
            {
                string unkIndex = name.ToString().Replace("未知日期段", "");
                if (NumberUtils.IsDecimal(unkIndex))
                {
                    unknownIndex = int.Parse(unkIndex) + 1;
                }
            }
        }

        /// <summary>
        /// lastDate is empty when no filled row came before the blank final row, which means every
        /// row was blank, so the list is rejected as empty.
        /// </summary>
        private void CheckLastRowDateList(object minDate, object maxDate, IHashObject lastDate, ArrayList list, ref int index)
        {
            if (lastDate.Count == 0)
                throw new AbortException("日期列表不能为空!");
            DateTime lastStartDate = Convert.ToDateTime(lastDate["startdate"]).Date;
            DateTime lastEndDate = Convert.ToDateTime(lastDate["enddate"]).Date;
            DateTime minrptDate = Convert.ToDateTime(minDate).Date;
            DateTime maxrptDate = Convert.ToDateTime(maxDate).Date;
            // A gap after the last filled row becomes an unknown segment; for example a last row
            // ending on day 20 of a report ending on day 31 adds a segment for days 21 to 31.
            if (maxrptDate > lastEndDate)
            {
                HashObject date = new HashObject();
                date["name"] = "未知日期段" + index.ToString();
                date["startdate"] = lastEndDate.AddDays(1);
                date["enddate"] = maxrptDate;
                list.Add(date);
                index++;
            }
        }

        /// <summary>
        /// Returns false when the first filled row lies wholly outside the report range;
        /// isStartToMin tells the caller which date to name in the message, the start date when
        /// true and the end date otherwise.
        /// </summary>
        private bool CheckFirstRowDateList(object minDate, object maxDate, IHashObject firstDate, ArrayList list, ref int index, ref bool isStartToMin)
        {
            DateTime currentStartDate = Convert.ToDateTime(firstDate["startdate"]).Date;
            DateTime currentEndDate = Convert.ToDateTime(firstDate["enddate"]).Date;
            DateTime minrptDate = Convert.ToDateTime(minDate).Date;
            DateTime maxrptDate = Convert.ToDateTime(maxDate).Date;
            // A start after the report's maximum date sets isStartToMin so the message names the
            // start date.
            if (currentStartDate > maxrptDate)
            {
                isStartToMin = true;
                return false;
            }


            // An end before the report's minimum date leaves isStartToMin false, so the message
            // names the end date.
            if (currentEndDate < minrptDate)
                return false;

            HashObject date;
            // A start inside the range but after its minimum adds a leading segment; for example a
            // report starting on day 1 and a first row starting on day 5 gives a segment for days
            // 1 to 4.
            if (currentStartDate > minrptDate && currentStartDate <= maxrptDate)
            {
                if ((int)currentStartDate.Subtract(minrptDate).TotalDays > 0)
                {
                    date = new HashObject();
                    date["name"] = "未知日期段" + index.ToString();
                    date["startdate"] = minrptDate;
                    date["enddate"] = currentStartDate.AddDays(-1);
                    list.Add(date);
                    index++;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the previous filled row's end with the current row's start, using date parts
        /// only. Returns false when the current row does not start later; a gap of more than one
        /// day adds an unknown segment.
        /// </summary>
        private bool CheckNoFirstRowDateList(object lastEndDate, object currentStartDate, ArrayList list, ref int index)
        {
            DateTime currentChangeStratDate = Convert.ToDateTime(currentStartDate).Date;
            DateTime currentChangeEndDate = Convert.ToDateTime(lastEndDate).Date;


            HashObject date;
            if (currentChangeStratDate > currentChangeEndDate)
            {
                // For example a previous end on day 10 and a start on day 14 is a difference of 4,
                // which adds a segment for days 11 to 13; a start on day 11 is a difference of 1
                // and adds nothing.
                if ((int)currentChangeStratDate.Subtract(currentChangeEndDate).TotalDays > 1)
                {
                    date = new HashObject();
                    date["name"] = "未知日期段" + index.ToString();
                    date["startdate"] = currentChangeEndDate.AddDays(1);
                    date["enddate"] = currentChangeStratDate.AddDays(-1);
                    list.Add(date);
                    index++;
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// The cached expression-column info is rebuilt from the columns the next time
        /// XwExpressionNumberColumnInfo is read.
        /// </summary>
        internal void ClearXwExpressionNumberColumnInfo()
        {
            xwExpressionNumberColumnInfo = null;
        }
        /// <summary>
        /// 数值列运算配置信息
        /// </summary>
        public ColumnExpressionInfoCollection ColumnExpressions
        {
            // Makes sure ConfigData holds a ColumnExpressionInfoCollection under the expressions
            // key. Each branch that changes the stored value calls the getter again to return the
            // new value.
            get
            {
                if (ConfigData == null)
                {
                    ConfigData = new HashObject();
                }
                if (!ConfigData.ContainsKey(cColumnsExpressionsKey))
                {
                    ConfigData[cColumnsExpressionsKey] = new ColumnExpressionInfoCollection();
                    return ColumnExpressions;
                }
                else
                {
                    object configData = ConfigData[cColumnsExpressionsKey];
                    // A plain IHashObject stored under the key is wrapped in a
                    // ColumnExpressionInfoCollection and written back, so later reads get the
                    // collection directly.
                    if (configData is IHashObject)
                    {
                        ConfigData[cColumnsExpressionsKey] = new ColumnExpressionInfoCollection(configData as IHashObject);
                        return ColumnExpressions;
                    }
                    else if (configData is ColumnExpressionInfoCollection)
                    {
                        return (configData as ColumnExpressionInfoCollection);
                    }
                    else
                    {
                        // A value of any other type is removed, so the next read through the
                        // getter stores a new empty collection.
                        ConfigData.Remove(cColumnsExpressionsKey);
                        return ColumnExpressions;
                    }
                }
            }
            private set
            {
                if (ConfigData == null)
                {
                    ConfigData = new HashObject();
                }
                ConfigData[cColumnsExpressionsKey] = value;
            }
        }
        /// <summary>
        /// 获取所有的可变数值列表达式
        /// </summary>
        public ColumnExpressionInfoCollection AllColumnExpressions
        {
            // Merges the configured expressions with those taken from the XWExpressionNumberColumn
            // columns, keyed by DataField; on a duplicate key the first entry wins, so configured
            // expressions come before column ones.
            get
            {
                ColumnExpressionInfoCollection allColumnExpressions = new ColumnExpressionInfoCollection();
                foreach (var expressionInfo in ColumnExpressions)
                {
                    if (!allColumnExpressions.ContainsKey(expressionInfo.Key))
                    {
                        allColumnExpressions.Add(expressionInfo.Key, expressionInfo.Value);
                    }
                }
                foreach (var column in ColumnsInternal)
                {
                    if (column is XWExpressionNumberColumn)
                    {
                        if (!allColumnExpressions.ContainsKey(column.DataField))
                        {
                            allColumnExpressions.Add(column.DataField, new ColumnExpressionInfo(column as XWExpressionNumberColumn));
                        }
                    }
                }
                return allColumnExpressions;
            }
        }

        /// <summary>
        /// True when a visible, non-dynamic number column exists that is not an expression column;
        /// expression columns are skipped and the loop goes on.
        /// </summary>
        private bool HasExpressionVariable
        {
            get
            {
                foreach (var column in ColumnsInternal)
                {
                    if (column is NumberColumn)
                    {
                        //可变数值列
                        if (!(column as NumberColumn).IsDynamic && (column as NumberColumn).DesignVisible)
                        {
                            //没有合并其他数值列
                            if (IsExpressionColumn(column))
                            {
                                continue;
                            }
                            return true;
                        }

                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Copies the cached column expression info first and then every entry of
        /// AllColumnExpressions, so on a duplicate key the AllColumnExpressions data replaces the
        /// cached entry.
        /// </summary>
        internal IHashObject ExpressionInfo
        {
            get
            {
                IHashObject configInfo = new HashObject();
                foreach (var item in XwExpressionNumberColumnInfo)
                {
                    configInfo[item.Key] = item.Value;
                }
                foreach (var item in AllColumnExpressions)
                {
                    configInfo[item.Key] = item.Value.Data;
                }
                return configInfo;
            }
        }

        /// <summary>
        /// Built on first read from GetXWExpressionNumberColumnInfo and kept until
        /// ClearXwExpressionNumberColumnInfo sets it back to null.
        /// </summary>
        private IHashObject XwExpressionNumberColumnInfo
        {
            get
            {
                if (xwExpressionNumberColumnInfo == null)
                {
                    xwExpressionNumberColumnInfo = GetXWExpressionNumberColumnInfo();
                    return XwExpressionNumberColumnInfo;
                }
                else
                {
                    return xwExpressionNumberColumnInfo;
                }
            }
        }


        /// <summary>
        /// 获取可用来变化的数值列
        /// </summary>
        internal System.Collections.Generic.IList<NumberColumn> VaribaleNumberColumns
        {
            // Returns the number columns that can be used as variables in an expression, keeping
            // the order of ColumnsInternal.
            get
            {
                System.Collections.Generic.IList<NumberColumn> varibaleNumberColumns = new List<NumberColumn>();
                foreach (var column in ColumnsInternal)
                {
                    if (column is NumberColumn)
                    {
                        //1.排除不可用数值列
                        if (column is XWNumberColumn)
                        {
                            if (!(column as XWNumberColumn).AllowExpression)
                            {
                                continue;
                            }
                        }
                        //2.排除运算列
                        if (IsExpressionColumn(column))
                        {
                            continue;
                        }
                        //3.排除动态数值列
                        if (column.IsDynamic)
                        {
                            continue;
                        }
                        // A column is kept when it is visible at design time, visible now or named
                        // with a leading "$"; all other columns are skipped.
                        if (!(column.DesignVisible || column.IsVisible || column.ColumnName.StartsWith("$")))
                        {
                            continue;
                        }
                        if (column.ColumnName.StartsWith("$"))
                        {
                            // The base-info column is found by the name up to the last "$"; for
                            // example a column named "$T$F" gives "$T".
                            XWBaseInfoColumn baseInfoColumn = (XWBaseInfoColumn)FindColumn(column.ColumnName.Substring(0, column.ColumnName.LastIndexOf('$')));
                            // A "$" column is kept only when no base-info column is found, or when
                            // that column allows expanding (a missing AllowExpand counts as
                            // allowed) and has no DisplayCaptions.
                            if (baseInfoColumn != null && !((!baseInfoColumn.AllowExpand.HasValue || baseInfoColumn.AllowExpand.Value) && string.IsNullOrEmpty(baseInfoColumn.DisplayCaptions)))
                            {
                                continue;
                            }
                        }
                        varibaleNumberColumns.Add(column as NumberColumn);
                    }
                }
                return varibaleNumberColumns;
            }
        }

        /// <summary>
        /// 获取运算列配置信息
        /// </summary>
        /// <returns></returns>
        private IHashObject GetXWExpressionNumberColumnInfo()
        {
            // Goes over ColumnsItemsInternal and keeps each XWExpressionNumberColumn with a
            // non-empty DataField, keyed by that DataField; the collection's Data is what is
            // returned and cached.
            ColumnExpressionInfoCollection infoCollection = new ColumnExpressionInfoCollection();
            foreach (var column in ColumnsItemsInternal)
            {
                if (column is XWExpressionNumberColumn)
                {
                    if (string.IsNullOrEmpty(column.DataField))
                    {
                        continue;
                    }
                    XWExpressionNumberColumn xwColumn = column as XWExpressionNumberColumn;
                    infoCollection.Add(xwColumn.DataField, new ColumnExpressionInfo(xwColumn));
                }
            }
            return infoCollection.Data;
        }


        #region XWGridState

        private System.EventHandler<XWGridLayerChangingEventArgs> layerChanging;

        private System.EventHandler<XWGridLayerChangeEventArgs> layerChange;

        private System.EventHandler distributingStateChanged;

        private System.EventHandler allowSortChanged;

        private System.EventHandler allowFilterChanged;

        private System.EventHandler<XWGridPopopMenuEventArgs> popopMenuOpening;

        private System.EventHandler<XWGridPopopMenuEventArgs> popopMenuOpened;

        private System.EventHandler<AfterHideColumnEventArgs> afterHideColumn;

        private System.EventHandler<System.EventArgs> disableBarChartChange;

        Column currentColumn;

        string layerForSelect;

        /// <summary>
        /// 是否可查看冻结的列
        /// </summary>
        bool isRequireFreeze;

        Column contextColumn;

        string contextText;

        List<LayerInfo> layerInfoList;

        /// <summary>
        /// 层级缓存从服务器返回的数据
        ///layer 键值
        /// </summary>
        string cacheLayer;

        string filterDefinition;
        string filterState;
        string matrixfilterState;
        string customFilterState;

        /// <summary>
        /// 恢复函数，记录继续分页时控件的各项状态,包括分组/合并状态，过滤方式等。
        /// </summary>
        bool isAllowFilter;    //记录进入分页前是否可进行过滤条件
        bool isAllowMatrix;    //记录进入分页前是否可设置穿透

        int selectedLayer;

        /// <summary>
        /// 记录当前状态是否为冻结至序列处显示
        /// </summary>
        private bool isFreezeToSelectColumn = false;

        int freezeColumnCount;

        #endregion
    }
}
