/*
 * Event-argument types for report print hooks, plus logic that expands a template column group
 * into dynamic report columns. ReportInterceptorBeforePrintEventArgs keeps parallel lists of
 * detail field definitions and detail data, seeded by the constructor and extended by callers.
 * GridExpandColumn indexes detailFieldsList with the same index it uses for Grids. ExpandColumn
 * records a ReportColumnExpandInfo under the template name and adds hidden fields named after the
 * group caption. It then replaces the chosen grid's template-group fields with one field per
 * caption entry, each copying the template's formatting. The drop-down args read, and before the
 * drop-down also change, the report name and style index on the ReportAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Common;

namespace Galbenia.Windows.Controls
{
    #region ReportImageFieldInfo

    internal sealed class ReportImageFieldInfo
    {
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string url;
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
    }

    #endregion ReportImageFieldInfo

    #region ReportColumnExpandInfo

    /// <summary>
    /// Filled by ExpandColumn with the underscore-prefixed group caption, the names of the
    /// generated detail fields, and the caller's grid name.
    /// </summary>
    internal sealed class ReportColumnExpandInfo
    {
        private string groupCaption;
        public string GroupCaption
        {
            get { return groupCaption; }
            set { groupCaption = value; }
        }
        private string[] fieldNames;
        public string[] FieldNames
        {
            get { return fieldNames; }
            set { fieldNames = value; }
        }
        private int? firstCellIndex;
        public int? FirstCellIndex
        {
            get { return firstCellIndex; }
            set { firstCellIndex = value; }
        }
        private string gridName;
        public string GridName
        {
            get { return gridName; }
            set { gridName = value; }
        }
    }

    #endregion ReportColumnExpandInfo

    #region ReportInterceptorBeforePrintEventArgs

    public class ReportInterceptorBeforePrintEventArgs : EventArgs
    {
        #region InitMethods

        /// <summary>
        /// A null detailList becomes an empty HashObjectList, so DetailList and DetailLists[0] are
        /// never null. Entry 0 of both per-grid lists comes from these arguments.
        /// </summary>
        internal ReportInterceptorBeforePrintEventArgs(ReportAction action, MasterFieldDataCollection masterFields, DetailFieldDataCollection detailFields, IHashObjectList detailList)
        {
            this.Sender = action;
            this.masterFields = masterFields;
            this.detailFields = detailFields;
            this.detailList = detailList ?? new HashObjectList();
            detailFieldsList.Add(detailFields);
            detailLists.Add(this.detailList);
        }

        internal ReportInterceptorBeforePrintEventArgs(ReportAction action, MasterFieldDataCollection masterFields, DetailFieldDataCollection detailFields, IHashObjectList detailList, int styleIndex)
            : this(action, masterFields, detailFields, detailList)
        {
            this.StyleIndex = styleIndex;
        }

        internal ReportInterceptorBeforePrintEventArgs(ReportAction action, MasterFieldDataCollection masterFields, DetailFieldDataCollection detailFields, IHashObjectList detailList, int styleIndex, ReportExecuteAction exeuteAction)
            : this(action, masterFields, detailFields, detailList, styleIndex)
        {
            this.exeuteAction = exeuteAction;
        }

        #endregion InitMethods;

        #region fileds

        private MasterFieldDataCollection masterFields;
        private DetailFieldDataCollection detailFields;
        /// <summary>
        /// One field collection per grid, in grid order. GridExpandColumn reads the entry at the
        /// selected grid's index.
        /// </summary>
        private List<DetailFieldDataCollection> detailFieldsList = new List<DetailFieldDataCollection>();
        private IHashObjectList detailList;
        private List<IHashObjectList> detailLists = new List<IHashObjectList>();
        /// <summary>
        /// Keyed by template name. A second expansion of the same template is stored under the name
        /// with "2" appended.
        /// </summary>
        private IDictionary<string, ReportColumnExpandInfo> expands = new Dictionary<string, ReportColumnExpandInfo>();
        private ReportExecuteAction exeuteAction;
        private ReportAction sender;
        private int styleIndex;

        public List<DetailFieldDataCollection> DetailFieldsList
        {
            get { return detailFieldsList; }
        }

        /// <summary>
        /// The position an added collection takes is the grid index GridExpandColumn later uses for
        /// it.
        /// </summary>
        public void AddDetailFieldList(DetailFieldDataCollection fields)
        {
            this.detailFieldsList.Add(fields);
        }
        public List<IHashObjectList> DetailLists
        {
            get { return detailLists; }
        }

        /// <summary>
        /// A null list is replaced with an empty one, matching the constructor.
        /// </summary>
        public void AddDetailLists(IHashObjectList detail)
        {
            this.detailLists.Add(detail ?? new HashObjectList());
        }

        #endregion fileds

        /// <summary>
        /// This reads the global client setting, while ExpandColumn's grid choice also checks
        /// Sender.IsUsingGalbeniaReport.
        /// </summary>
        public bool UseGalbeniaReport
        {
            get { return ClientSettings.UseGalbeniaReport; }
        }

        public ReportAction Sender
        {
            get { return sender; }
            private set { sender = value; }
        }

        public DataGrid[] Grids
        {
            get { return Sender.Grids; }
        }

        internal IDictionary<string, ReportColumnExpandInfo> Expands
        {
            get { return expands; }
        }

        public IHashObjectList DetailList
        {
            get { return detailList; }
        }

        public int StyleIndex
        {
            get { return styleIndex; }
            private set { styleIndex = value; }
        }

        public ReportExecuteAction ExecuteAction
        {
            get { return exeuteAction; }
        }

        #region ExpandColumn
        /// <summary>
        /// 在模板中添加一组动态列
        /// </summary>
        /// <param name="templateName">模板中的组名称</param>
        /// <param name="fieldCaptionMap">源列标题IHashObject, 键为dataField</param>
        /// <param name="fieldNameMap">源字段名称IHashObject, fieldNameMap与fieldCaptionMap中的元素个数必须一致</param>
        /// <param name="groupCaption">动态列所属的组标题</param>
        public void ExpandColumn(string templateName, IHashObject fieldCaptionMap, IHashObject fieldNameMap, string groupCaption)
        {
            ExpandColumn(templateName, fieldCaptionMap, fieldNameMap, groupCaption, string.Empty);
        }

        /// <summary>
        /// 在模板中添加一组动态列
        /// </summary>
        /// <param name="templateName">模板中的组名称</param>
        /// <param name="fieldCaptionMap">源列标题IHashObject, 键为dataField</param>
        /// <param name="fieldNameMap">源字段名称IHashObject, fieldNameMap与fieldCaptionMap中的元素个数必须一致</param>
        /// <param name="groupCaption">动态列所属的组标题</param>
        /// <param name="gridName">指定的grid名称</param>
        public void ExpandColumn(string templateName, IHashObject fieldCaptionMap, IHashObject fieldNameMap, string groupCaption, string gridName)
        {
            // Empty strings are rejected as well as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(templateName)) throw new ArgumentNullException("templateName");
            if (string.IsNullOrEmpty(groupCaption)) throw new ArgumentNullException("groupCaption");

            // When no grid has any records, nothing is recorded and no fields change.
            int totalCount = 0;
            foreach (DataGrid grid in Grids)
            {
                totalCount += grid.RecordCount;
            }
            if (totalCount == 0) return;

            // For example, groupCaption "Month" gives "_Month", used as the expand info caption
            // and as both the name and data field of the hidden detail field.
            string hidingGroupCaption = "_" + groupCaption;
            ReportColumnExpandInfo expandInfo = new ReportColumnExpandInfo()
            {
                GroupCaption = hidingGroupCaption,
                FieldNames = new string[0],
                GridName = gridName
            };

            // For example, the first call for "T" stores the info under "T" and leaves
            // _templateName empty. A second call for "T" stores it under "T2", and that non-empty
            // _templateName later steers the grid choice.
            string _templateName = expands.Keys.Contains(templateName) ? templateName + "2" : string.Empty;
            if (string.IsNullOrEmpty(_templateName)) expands.Add(templateName, expandInfo);
            else expands.Add(_templateName, expandInfo);
            ReportUtils.AddHiddenMasterField(masterFields, groupCaption, string.Empty);

            DetailFieldData hiddenDetailField = new DetailFieldData()
            {
                name = hidingGroupCaption,
                dataField = hidingGroupCaption,
                hidden = true,
            };

            int gridIndex = 0;
            // The second grid is used only when there are several grids and the report uses the
            // Galbenia report: either no grid name is given and this is the repeated template, or
            // the name matches Grids[1].
            if (Grids.Length > 1 && Sender.IsUsingGalbeniaReport)
            {
                // The && binds tighter than the ||, so grid 1 is chosen when no grid name is given
                // and the template repeats, or when Grids[1] has the given name.
                if (string.IsNullOrEmpty(gridName) && !string.IsNullOrEmpty(_templateName) ||
                    Grids[1].Name == gridName) gridIndex = 1;
            }
            // Returning here keeps the recorded expand info and hidden master field but leaves the
            // detail fields untouched.
            if (Grids[gridIndex].RecordCount == 0 && ClientSettings.UseGalbeniaReport) return;
            GridExpandColumn(gridIndex, templateName, fieldCaptionMap, fieldNameMap, expandInfo, hiddenDetailField);
        }

        private void GridExpandColumn(int gridIndex, string templateName, IHashObject fieldCaptionMap, IHashObject fieldNameMap, ReportColumnExpandInfo expandInfo, DetailFieldData hiddenDetailField)
        {
            // The hidden field is appended at the end and has no group name, so the removal loop
            // below never deletes it.
            detailFieldsList[gridIndex].Add(hiddenDetailField);

            DetailFieldData templateField;
            // i is the position where the new fields will be inserted, and templateField supplies
            // their formatting.
            int i = detailFieldsList[gridIndex].GetIndexByGroupName(templateName, out templateField);
            // Walking backwards lets RemoveAt run without shifting entries not yet visited. For
            // example, [A, T1, T2, B, hidden] with i = 1 becomes [A, B, hidden].
            for (int j = detailFieldsList[gridIndex].Count - 1; j >= i; j--)
            {
                if (detailFieldsList[gridIndex][j].groupName == templateName)
                {
                    detailFieldsList[gridIndex].RemoveAt(j);
                }
            }

            // With a null caption map, the template-group fields are only removed and FieldNames
            // stays an empty array.
            if (fieldCaptionMap != null)
            {
                if (fieldNameMap == null) throw new ArgumentNullException("fieldNameMap");
                // A count mismatch throws ArgumentNullException, with the message passed as the
                // parameter name.
                if (fieldNameMap.Count != fieldCaptionMap.Count) throw new ArgumentNullException("fieldNameMap 中的元素个数必须与 fieldCaptionMap 一致");

                List<string> fieldNames = new List<string>();

                AddFields(gridIndex, templateField, i, fieldCaptionMap, fieldNameMap, fieldNames);
                expandInfo.FieldNames = fieldNames.ToArray();
            }
        }

        private void AddFields(int gridIndex, DetailFieldData templateField, int firstFieldIndex, IHashObject fieldCaptionMap, IHashObject fieldNameMap, IList<string> fieldNames)
        {
            // n starts at the template group's old position and advances, so the new fields fill
            // that slot in caption-map enumeration order.
            int n = firstFieldIndex;
            foreach (KeyValuePair<string, object> item in fieldCaptionMap)
            {
                string fieldName = item.Key;
                // A caption value that is not a string throws InvalidCastException.
                string caption = (string)item.Value;

                DetailFieldData detailField = new DetailFieldData();
                detailField.dataField = fieldName;
                detailField.caption = caption;

                // The name map is looked up by the same data-field key. An empty result names the
                // field from the normalized caption; otherwise the name is "_" plus the mapped
                // name, and a hidden master field carries the caption. For example, a mapped name
                // "Jan01" gives "_Jan01".
                string defaultName = fieldNameMap.GetValue<string>(fieldName);
                if (string.IsNullOrEmpty(defaultName))
                {
                    detailField.name = ReportUtils.NormalizeReportField(caption);
                }
                else
                {
                    detailField.name = "_" + defaultName;
                    ReportUtils.AddHiddenMasterField(masterFields, defaultName, caption);
                }
                fieldNames.Add(detailField.name);

                // Every formatting and grouping setting is copied from the template field,
                // including groupName, so the new columns take the template group's place.
                detailField.footer = templateField.footer;
                detailField.calcSum = templateField.calcSum;
                detailField.replaceText = templateField.replaceText;
                detailField.decimalDigits = templateField.decimalDigits;
                detailField.decimalScale = templateField.decimalScale;
                detailField.displayThousandSeperator = templateField.displayThousandSeperator;
                detailField.columnWidth = templateField.columnWidth;
                detailField.headerAlign = templateField.headerAlign;
                detailField.textAlign = templateField.textAlign;
                detailField.groupName = templateField.groupName;
                detailField.isDynamic = templateField.isDynamic;
                detailField.displayEmptyForZero = templateField.displayEmptyForZero;
                detailFieldsList[gridIndex].Insert(n, detailField);
                n++;
            }
        }

        #endregion ExpandColumn
    }
    #endregion ReportInterceptorBeforePrintEventArgs

    #region PrintButtonReportInterceptorBeforeDropDownEventArgs

    /// <summary>
    /// The setters write through to Sender, so a handler can change the report name and style index
    /// before the drop-down appears.
    /// </summary>
    public class PrintButtonReportInterceptorBeforeDropDownEventArgs : EventArgs
    {
        internal PrintButtonReportInterceptorBeforeDropDownEventArgs(ReportAction action)
        {
            this.Sender = action;
        }
        private ReportAction sender;
        public ReportAction Sender
        {
            get { return sender; }
            private set { sender = value; }
        }

        public bool UseGalbeniaReport
        {
            get { return ClientSettings.UseGalbeniaReport; }
        }

        public string ReportName
        {
            get { return Sender.ReportName; }
            set { Sender.ReportName = value; }
        }

        public int? StyleIndex
        {
            get { return Sender.CustomStyleIndex; }
            set { Sender.CustomStyleIndex = value; }
        }
    }
    #endregion PrintButtonReportInterceptorBeforeDropDownEventArgs;

    #region PrintButtonReportInterceptorAfterDropDownEventArgs

    /// <summary>
    /// Read-only counterpart of the before-drop-down args, showing the report name and style index
    /// as the ReportAction now holds them.
    /// </summary>
    public class PrintButtonReportInterceptorAfterDropDownEventArgs : EventArgs
    {
        internal PrintButtonReportInterceptorAfterDropDownEventArgs(ReportAction action)
        {
            this.sender = action;
        }

        private ReportAction sender;
        public ReportAction Sender
        {
            get { return sender; }
        }

        public string ReportName
        {
            get { return Sender.ReportName; }
        }

        public int? StyleIndex
        {
            get { return Sender.CustomStyleIndex; }
        }
    }
    #endregion PrintButtonReportInterceptorAfterDropDownEventArgs
}
