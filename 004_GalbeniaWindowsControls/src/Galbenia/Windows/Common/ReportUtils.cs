/*
 * Gathers report and Excel-export data from a form and its data grids, and posts an export request
 * to the server. Master fields come from the form's labeled, data-bound and image controls. Detail
 * fields come from a grid's displayed columns, and detail rows come from each grid's records or
 * its client pager data source. ExportXls puts these into one hash object, serializes it to JSON
 * and submits it through a hidden form. GetGridsData reads the hidden flags that InitDetailFields
 * sets on detail fields, so the field setup runs first when both are used; report handlers passed
 * to GetGridsData can reshape single rows and the whole list.
 */
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Serialization.Json;
using Galbenia.Windows.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;


namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 报表类
    /// </summary>
    public static class ReportUtils
    {
        /// <summary>
        /// Name and data field of the row-number detail field that InitDetailFields puts first when
        /// the grid shows row numbers. GetGridsData skips this field when it places the summary
        /// caption in a footer row.
        /// </summary>
        internal const string RowNoFieldName = "行号";

        /// <summary>
        /// NormalizeReportField turns every character in this string into an underscore, including
        /// carriage return and line feed.
        /// </summary>
        private const string NormalizeReportField_RegexEscape = "#@`^!~*/\\|\r\n+";

        #region 导出Excel和打印
        /// <summary>
        /// 导出Excle
        /// </summary>
        /// <param name="grid">要导出的表格</param>
        public static void ExportXls(DataGrid grid)
        {
            // A null title leaves reportName out of the export object.
            ExportXls(null, grid);
        }

        /// <summary>
        /// Fills the export object for one grid. Detail fields are always included. After that,
        /// either the rows themselves are added, or, for a grid paged page by page, only what the
        /// server needs to fetch every page.
        /// </summary>
        internal static void ExportXls(string title, DataGrid grid)
        {
            IHashObject dataObj = new HashObject();

            if (!String.IsNullOrEmpty(title))
            {
                dataObj["reportName"] = title;
            }
            if (grid != null)
            {
                DetailFieldDataCollection detailFields = new DetailFieldDataCollection();
                dataObj["detailFields"] = detailFields;
                // Called with no footer handling, no master fields, not in full-data mode and as
                // the first grid. Columns therefore land in display order and no hidden master
                // fields are written.
                InitDetailFields(grid, detailFields, false, null, false, true);

                DataPager pager = grid.FindPager();
                // With no pager, or a pager that shows all rows, every record is already on the
                // client and is sent as detailData. No row or list handler is passed, so the
                // ExportData action only reaches the sender-free path.
                if (pager == null || pager.ShowAll)
                {
                    dataObj["detailData"] = GetGridsData(
                        new DataGrid[] { grid }, null, null, null, null, ReportExecuteAction.ExportData);
                }
                else
                {
                    // Otherwise no rows are sent. Only the pager id and the fullDataMode flag go
                    // out, and InitColumnExpands adds the child-column layout of any expanded
                    // bands.
                    dataObj["detailPagerId"] = grid.PagerClientId;
                    dataObj["fullDataMode"] = true;
                    InitColumnExpands(grid, dataObj);
                }
            }

            ExportXls(dataObj);
        }
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="dataObj">导出数据对象</param>
        internal static void ExportXls(IHashObject dataObj)
        {
            #region 获取HTML元素
            HtmlDocument doc = HtmlPage.Document;
            // The hidden input is looked up by id, so the form is built only on the first export
            // and reused by later ones.
            HtmlElement dataInput = doc.GetElementById("__exportData");
            if (dataInput == null)
            {
                HtmlElement form = doc.CreateElement("form");
                form.SetAttribute("method", "post");
                // The form posts to the export page, and the _blank target opens the response in a
                // new window.
                form.SetAttribute("action", BrowserUtils.ConvertUrl("~/_Sys/UI/Report/Export.gspx"));
                form.SetAttribute("target", "_blank");

                dataInput = doc.CreateElement("input");
                dataInput.SetAttribute("id", "__exportData");
                dataInput.SetAttribute("type", "hidden");
                // The payload travels in a post field named data.
                dataInput.SetAttribute("name", "data");
                form.AppendChild(dataInput);

                doc.Body.AppendChild(form);
            }
            #endregion

            // The whole object is serialized to JSON into the input's value. The input's parent is
            // the form built above, and submitting it through the script bridge sends the post.
            dataInput.SetAttribute("value", JavaScriptSerializer.SerializeInternal(dataObj));
            HtmlElement inputForm = dataInput.Parent;
            ((ScriptObject)inputForm).Invoke("submit");
        }

        #endregion

        #region 报表关联IReportControl逻辑
        /// <summary>
        /// Walks the form's controls in order and records a master field for each visible report
        /// control. Controls that come after the grid are flagged as footer fields. The grid's
        /// column-expand captions are then added as hidden fields. Fields are found by data field
        /// before being created, so a repeated key updates the existing entry instead of adding
        /// another.
        /// </summary>
        internal static void InitMasterFields(Form form, DataGrid grid, MasterFieldDataCollection masterFields)
        {
            ControlCollection controls = form.Controls;
            bool isFooter = false;
            foreach (IControl c in controls)
            {
                // Invisible controls are skipped before the grid check. If the grid itself is not
                // really visible, isFooter never turns true and every later control stays a header
                // field.
                if (!UIUtils.GetRealVisible(c)) continue;

                // Once the grid is reached, the flag stays true for the rest of the loop.
                if (!isFooter && c == grid) isFooter = true;

                IReportControl rc = c as IReportControl;
                if (rc == null || !rc.ReportVisible) continue;

                string reportField = rc.ReportField;

                #region 从ILabeledControl和IDataBoundControl中获取
                // For a labeled, data-bound control the caption becomes the field name and the
                // data field its key. Example: Label "客户&nbsp;名称" with DataField "CustName" gives
                // key CustName named "客户 名称". Setting ReportField "Customer" renames it
                // "Customer", and with no DataField the name doubles as the key.
                if (c is ILabeledControl && c is IDataBoundControl)
                {
                    ILabeledControl lc = (ILabeledControl)c;
                    IDataBoundControl dc = (IDataBoundControl)c;
                    string dataField = dc.DataField;
                    string label = lc.Label;
                    if (!string.IsNullOrEmpty(label))
                    {
                        label = label.Replace("&nbsp;", " ");
                    }
                    if (!string.IsNullOrEmpty(reportField))
                    {
                        label = reportField;
                    }
                    if (!string.IsNullOrEmpty(label) && string.IsNullOrEmpty(dataField))
                    {
                        dataField = label;
                    }
                    if (!string.IsNullOrEmpty(dataField) && !string.IsNullOrEmpty(label))
                    {
                        MasterFieldData field = GetMasterField(masterFields, dataField);
                        field.name = label;
                        field.value = rc.ReportText;
                        field.hasValue = true;
                        field.isFooter = isFooter;
                    }
                }
                #endregion

                #region 主表单中图片等其他类型的处理
                else if (ClientSettings.UseGalbeniaReport)
                {
                    // Images and multi-image controls are exported only when the Galbenia report
                    // engine is enabled. Controls that are both labeled and data-bound never reach
                    // this branch.
                    if (c is Galbenia.Windows.Controls.Image && !string.IsNullOrEmpty(reportField))
                    {
                        // A null report text is treated as empty, and an empty URL adds no field.
                        string url = rc.ReportText ?? string.Empty;
                        if (!string.IsNullOrEmpty(url))
                        {
                            string name = reportField;
                            AddImageToMasterFields(masterFields, c, isFooter, reportField, name, url);
                        }
                    }
                    //主表单中处理多个图片情况
                    else if (c is IMultiImageReportControl)
                    {
                        // Only images with a non-empty URL are added, under keys 图片1, 图片2 and so
                        // on. The counter i advances only for added images, so an empty URL leaves
                        // no gap in the numbering.
                        IList<ReportImageFieldInfo> images = ((IMultiImageReportControl)c).GetImages();
                        int i = 0;
                        foreach (ReportImageFieldInfo image in images)
                        {
                            string url = image.Url;
                            if (string.IsNullOrEmpty(url)) continue;

                            //图片字段的处理
                            reportField = "图片" + (i + 1);

                            //解决了某个ReportImageFieldInfo类的实例的Name属性相同无法添加进MasterFields集合
                            string name = GetUniqueImageName(image, i, images, reportField);

                            AddImageToMasterFields(masterFields, c, isFooter, reportField, name, url);
                            i++;
                        }
                    }
                }
                #endregion
            }

            if (grid != null)
            {
                IList columnExpands = grid.ColumnExpands;
                if (columnExpands != null)
                {
                    // Band layouts in the expands are handled elsewhere; only the remaining
                    // expands become hidden master fields here.
                    InitMasterFieldsFromColumnExpandsForExport(grid, masterFields, columnExpands);
                }
            }
        }

        /// <summary>
        /// Returns the image's own Name unless an entry before position index in the list has the
        /// same name. In that case the default key is returned so that two master fields do not
        /// share a name. Example: names A, B, A with non-empty URLs give A, B and then 图片3.
        /// </summary>
        private static string GetUniqueImageName(ReportImageFieldInfo image, int index, IList<ReportImageFieldInfo> images, string defaultName)
        {
            for (int i = 0; i < index; i++)
            {
                if (image.Name == images[i].Name) return defaultName;
            }
            return image.Name;
        }

        /// <summary>
        /// Finds or creates the master field keyed by reportField and stores the URL as its value.
        /// The control's current size becomes the image size used by the report.
        /// </summary>
        private static void AddImageToMasterFields(MasterFieldDataCollection masterFields, IControl control, bool isFooter, string reportField, string name, string url)
        {
            MasterFieldData field = GetMasterField(masterFields, reportField);
            field.name = name;
            field.value = url;
            field.hasValue = true;
            ReportImageInfo imageInfo = new ReportImageInfo();
            Size size = UIUtils.GetSize((UIElement)control);
            imageInfo.width = size.Width;
            imageInfo.height = size.Height;
            field.imageInfo = imageInfo;
            field.isFooter = isFooter;
        }

        /// <summary>
        /// For each column expand that is not a band of the grid, adds one hidden master field per
        /// report field, keyed by '_' plus the report field, with the matching caption as value.
        /// Expands whose reportFields or captions list is missing, or whose lists differ in length,
        /// are skipped. Example: reportFields [a, b] with captions [X, Y] give _a=X and _b=Y.
        /// </summary>
        private static void InitMasterFieldsFromColumnExpandsForExport(
            DataGrid grid, MasterFieldDataCollection masterFields, IList columnExpands)
        {
            foreach (IHashObject columnExpand in columnExpands)
            {
                string name = columnExpand != null ? columnExpand.GetValue<string>("name") : null;
                if (!string.IsNullOrEmpty(name))
                {
                    Column bandColumn = grid.FindBand(name);
                    // An expand matching a band column is laid out as detail fields by
                    // InitColumnExpands instead.
                    if (bandColumn != null) continue;
                }

                IList reportFields = columnExpand.GetValue<IList>("reportFields");
                IList captions = columnExpand.GetValue<IList>("captions");
                if (reportFields != null && captions != null && reportFields.Count == captions.Count)
                {
                    for (int i = 0; i < reportFields.Count; i++)
                    {
                        // Entries with an empty caption are skipped.
                        string reportField = "_" + reportFields[i];
                        string caption = (string)captions[i];
                        if (string.IsNullOrEmpty(reportField) || string.IsNullOrEmpty(caption)) continue;
                        MasterFieldData masterField = FindMasterField(masterFields, reportField);
                        if (masterField == null)
                        {
                            masterField = new MasterFieldData();
                            masterFields.Add(masterField);
                        }
                        masterField.name = reportField;
                        masterField.dataField = reportField;
                        masterField.value = caption;
                        masterField.hidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Find-or-create by data field. A new field is appended to the collection, and dataField
        /// is set in both cases, so callers only fill in name and value.
        /// </summary>
        private static MasterFieldData GetMasterField(MasterFieldDataCollection masterFields, string dataField)
        {
            MasterFieldData field = FindMasterField(masterFields, dataField);
            if (field == null)
            {
                field = new MasterFieldData();
                masterFields.Add(field);
            }
            field.dataField = dataField;
            return field;
        }

        /// <summary>
        /// Linear search on dataField only, not on name. Returns the first match, or null when none
        /// exists.
        /// </summary>
        internal static MasterFieldData FindMasterField(MasterFieldDataCollection masterFields, string dataField)
        {
            foreach (MasterFieldData field in masterFields)
            {
                if (field.dataField == dataField)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends a hidden master field named '_' plus detailName without setting a data field or
        /// checking for an existing entry. Repeated calls with the same name therefore add
        /// duplicates.
        /// </summary>
        internal static void AddHiddenMasterField(
            MasterFieldDataCollection masterFields, string detailName, string value)
        {
            MasterFieldData field = new MasterFieldData()
            {
                name = '_' + detailName,
                value = value,
                hidden = true
            };

            masterFields.Add(field);
        }
        #endregion

        #region 从grid中获取DetailFields和详细数据
        /// <summary>
        /// Compares name with each field's name using Equals, so name must not be null. Serves the
        /// renaming loop in InitDetailFields.
        /// </summary>
        private static bool IsExistsFiledName(DetailFieldDataCollection detailFields, string name)
        {
            foreach (DetailFieldData field in detailFields)
            {
                if (name.Equals(field.name)) return true;
            }
            return false;
        }
        /// <summary>
        /// Merges the grid's displayed columns into detailFields, which may already hold fields
        /// from an earlier grid or call. Existing fields are matched by data field and updated; new
        /// ones are appended. initFooter turns on summary-footer handling, and masterFields
        /// receives hidden name and caption mappings. fullDataMode also takes in columns kept out
        /// of the report but visible at design time.
        /// </summary>
        internal static void InitDetailFields(
            DataGrid grid, DetailFieldDataCollection detailFields, bool initFooter, MasterFieldDataCollection masterFields
            , bool fullDataMode, bool isFirstGrid)
        {
            // Commits pending edits or builds the template first, so that columns, widths and
            // summary values are available.
            CheckGridApplyTemplate(grid);

            // Data sizes of the visible displayed columns, keyed by data field. Only positive
            // sizes are kept, and they are copied onto fields that already exist.
            IDictionary<string, int> columnDataSize = new Dictionary<string, int>();
            IEnumerable<Column> columns = grid.ColumnsInternal.GetDisplayedColumns();
            foreach (Column column in columns)
            {
                string dataField = column.DataField;
                if (column.IsVisible && !string.IsNullOrEmpty(dataField))
                {
                    int size = column.DataSize;
                    if (size > 0) columnDataSize[dataField] = size;
                }
            }

            // Index of the pre-existing fields by data field. If two fields share a data field,
            // the later one wins in the map.
            IDictionary<string, DetailFieldData> fieldMap = new Dictionary<string, DetailFieldData>();
            foreach (DetailFieldData field in detailFields)
            {
                string dataField = field.dataField;
                fieldMap[dataField] = field;
                int size;
                if (columnDataSize.TryGetValue(dataField, out size) && size > 0) field.size = size;
            }

            // The row-number field is inserted only once, at position 0, with a fixed width of 40
            // and centered text.
            if (grid.ShowRowNo && !fieldMap.ContainsKey(RowNoFieldName))
            {
                DetailFieldData field = new DetailFieldData();
                field.name = RowNoFieldName;
                field.caption = grid.RowNoColumnCaption;
                field.dataField = RowNoFieldName;
                field.size = 0;
                field.columnWidth = 40;
                field.headerAlign = "center";
                field.textAlign = "center";
                if (initFooter) field.footer = grid.SummaryText;
                detailFields.Insert(0, field);
            }


            #region 布局修改地方
            foreach (Column column in columns)
            {
                string dataField = column.DataField;
                string reportField = column.ReportField;
                // Columns without a data field or a report field never reach the report.
                if (string.IsNullOrEmpty(dataField) || string.IsNullOrEmpty(reportField)) continue;
                bool isFieldVisible = false;
                bool reportVisible = column.ReportVisible;

                // In full-data mode, a column kept out of the report still goes in if it is
                // visible at design time and is either dynamic or not stored as hidden. A missing
                // stored visibility counts as visible. Fields admitted this way are flagged
                // hidden.
                if (!reportVisible && fullDataMode)
                {
                    bool? visible = grid.LoadColumnVisible(column);
                    reportVisible = column.DesignVisible && (column.IsDynamic || (visible ?? true));
                    isFieldVisible = true;
                }

                if (reportVisible)
                {
                    DetailFieldData field;

                    // When handling the first grid, an existing field is moved to the end, so the
                    // final order follows this grid's columns. For later grids, existing fields
                    // keep their place.
                    if (!fieldMap.TryGetValue(dataField, out field))
                    {
                        field = new DetailFieldData();
                        detailFields.Add(field);
                    }
                    else if (isFirstGrid)
                    {
                        detailFields.Remove(field);
                        detailFields.Add(field);
                    }

                    field.hidden = isFieldVisible;
                    field.isDynamic = column.IsDynamic;
                    string name = NormalizeReportField(reportField);
                    // The name is normalized and then prefixed with underscores until no other
                    // field uses it. Clearing this field's own name first stops it clashing with
                    // itself. Example: "金额/元" becomes "金额_元", or "_金额_元" if that name is already
                    // taken.
                    field.name = null;
                    while (IsExistsFiledName(detailFields, name)) name = '_' + name;
                    field.name = name;
                    string caption = column.ReportCaption;

                    if (masterFields != null)
                    {
                        // A changed name is mapped back to the original report field as a hidden
                        // master field. An unchanged name that differs from the caption is mapped
                        // to the caption instead, but only for columns outside any group and
                        // without a parent.
                        if (field.name != reportField) //用于报表重名的情况，将表单字段中重名的key装入
                        {
                            AddHiddenMasterField(masterFields, field.name, reportField);
                        }
                        else if (field.name != caption
                            && string.IsNullOrEmpty(column.GroupName) && !column.HasParent) //使用表头中文做key
                        {
                            AddHiddenMasterField(masterFields, field.name, caption);
                        }

                    }

                    field.caption = caption;
                    field.dataField = dataField;
                    field.size = column.DataSize;
                    // The rendered width is truncated to a whole number.
                    field.columnWidth = (int)column.ActualWidth;
                    field.headerAlign = AlignToStr(column.HeaderAlign);
                    field.textAlign = AlignToStr(column.TextAlign);

                    // Decides whether the report sums the column itself (calcSum) or shows the
                    // grid's own footer text.
                    if (initFooter && column.ReportShowFooter)
                    {
                        bool calcSum = grid.ReportCalcSum;
                        string footer = column.Footer;
                        NumberColumn numberColumn = column as NumberColumn;
                        if (numberColumn != null)
                        {
                            calcSum = calcSum && numberColumn.ReportCalcSum;
                            // A zero total that the column displays as empty would leave no
                            // footer, so "0" is written to give the report a number to sum.
                            if (string.IsNullOrEmpty(footer) && calcSum && numberColumn.DisplayEmptyForZero && column.SummaryValue == 0) footer = "0";
                        }
                        field.footer = footer;
                        bool valueEx = !string.IsNullOrEmpty(footer);
                        // A footer starting with '*' is dropped and is not treated as a value.
                        if (valueEx && footer.StartsWith("*")) //报表汇总的值不是钱数时，以*开头表示指定汇总样式
                        {
                            field.footer = null;
                            valueEx = false;
                        }
                        bool upperCase = NumberColumnIsUpperCase(column);
                        // Only number or percent columns with a footer are checked. A footer that
                        // parses as a decimal qualifies; otherwise only an upper-case column does.
                        bool needEnsureNumber = valueEx && (column is NumberColumn || column is PercentColumn);
                        if (needEnsureNumber)
                        {
                            needEnsureNumber = NumberUtils.IsDecimal(footer) ? true : upperCase;
                        }
                        if (needEnsureNumber)
                        {
                            if (upperCase)
                            {
                                // Upper-case columns take their footer from the formatted summary
                                // value. If that text contains an 'E', as in scientific notation,
                                // the report does not sum it.
                                field.footer = ((NumberColumn)column).FormatNumber(column.SummaryValue);
                                //将小写格式的科学计数法转换为大写数，不符合其格式,不符合大写格式
                                if (field.footer.IndexOf("E", StringComparison.OrdinalIgnoreCase) >= 0) needEnsureNumber = false;
                            }
                            else if (!calcSum) //格式化时计算汇总值
                            {
                                // When the report is not summing, thousand separators are removed
                                // so the footer is a plain number: "1,234.50" becomes "1234.50".
                                field.footer = field.footer.Replace(",", "");
                            }
                        }
                        // The report sums only when the footer is a usable number and both the
                        // grid and the column allow summing.
                        field.calcSum = needEnsureNumber && calcSum;

                        // If the report is not summing and the footer differs from the column's
                        // summary text, the footer is passed as hidden master field name_合计. The
                        // field is then flagged to read its total from the master.
                        if (!calcSum && !string.IsNullOrEmpty(field.footer) && field.footer != column.SummaryText)
                        {
                            AddHiddenMasterField(masterFields, field.name + "_合计", field.footer);
                            field.sumFromMaster = true;
                        }
                    }

                    // Type-specific settings run after the generic ones, so an image column's
                    // columnWidth is replaced by its image width.
                    InitDetailField(column, field);

                    // A null group name becomes an empty string.
                    field.groupName = column.GroupName ?? string.Empty;
                }
            }
            #endregion
        }

        /// <summary>
        /// 判断数字列是否以大写形式显示
        /// </summary>
        /// <param name="column">列</param>
        /// <returns>是否大写</returns>
        public static bool NumberColumnIsUpperCase(Column column)
        {
            // True only for columns that support upper-case numbers and have a kind other than
            // None.
            IUpperCaseableNumberColumn numberColumn = column as IUpperCaseableNumberColumn;
            if (numberColumn != null)
            {
                return numberColumn.UpperCaseKind != NumberUpperCaseKind.None;
            }
            return false;
        }

        /// <summary>
        /// Sets columnType and type-specific settings; columns of other types leave columnType
        /// unchanged. Percent is tested before Number. Both then read digits, scale, separator and
        /// zero display through a NumberColumn cast, plus the upper-case kind as an int when the
        /// column supports it.
        /// </summary>
        private static void InitDetailField(Column column, DetailFieldData field)
        {
            bool isNumericType = false;
            if (column is PercentColumn)
            {
                field.columnType = "Percent";
                isNumericType = true;
            }
            else if (column is NumberColumn)
            {
                field.columnType = "Number";
                isNumericType = true;
            }
            else if (column is DropDownColumn)
            {
                field.columnType = "DropDown";
                // Drop-down columns carry a value-to-text lookup so the report can show item text
                // for stored values.
                field.itemData = GetDropDownColumnItemData(((DropDownColumn)column).Items);
            }
            else if (column is DateColumn)
            {
                field.columnType = "Date";
            }
            else if (column is DateTimeColumn)
            {
                field.columnType = "DateTime";
            }
            else if (column is ImageColumn)
            {
                field.columnType = "image";
                ImageColumn imageColumn = (ImageColumn)column;
                // When no report image size is set, the rendered column width is used, and height
                // falls back to that width as well. The column width is then set to the image
                // width.
                int width = imageColumn.ReportImageWidth > 0 ? (int)imageColumn.ReportImageWidth : (int)imageColumn.ActualWidth;
                int height = imageColumn.ReportImageHeight > 0 ? (int)imageColumn.ReportImageHeight : (int)imageColumn.ActualWidth;
                field.imageInfo = new ReportImageInfo(width, height);
                field.columnWidth = width;
            }

            if (isNumericType)
            {
                NumberColumn numberColumn = (NumberColumn)column;
                field.decimalDigits = numberColumn.DecimalDigits;
                field.decimalScale = numberColumn.DecimalScale;
                field.displayThousandSeperator = numberColumn.DisplayThousandSeperator;
                field.displayEmptyForZero = numberColumn.DisplayEmptyForZero;
                if (column is IUpperCaseableNumberColumn)
                {
                    field.upperCaseKind = (int)((IUpperCaseableNumberColumn)column).UpperCaseKind;
                }
            }

            // A null replace text becomes an empty string.
            field.replaceText = column.ReplaceText ?? string.Empty;
        }

        private static object GetDropDownColumnItemData(ListItemCollection items)
        {
            IHashObject itemData = new HashObject();
            foreach (ListItem item in items)
            {
                // Each item's value is turned into a string key that maps to its display text.
                itemData[item.Value.ToString()] = item.Text;
            }
            return itemData;
        }

        private static string AlignToStr(HorizontalAlignment alignment)
        {
            // Only Center and Right produce a value; Left, Stretch and anything else give an empty
            // string.
            switch (alignment)
            {
                case HorizontalAlignment.Center: return "center";
                case HorizontalAlignment.Right: return "right";
                default: return string.Empty;
            }
        }
        #endregion

        #region 通用方法
        /// <summary>
        /// Replaces each listed character with '_', one character at a time. Example: "A/B+C"
        /// becomes "A_B_C". A null argument throws on the first Replace.
        /// </summary>
        internal static string NormalizeReportField(string reportField)
        {
            for (int i = 0; i < NormalizeReportField_RegexEscape.Length; i++)
            {
                reportField = reportField.Replace(NormalizeReportField_RegexEscape[i], '_');
            }
            return reportField;
        }

        /// <summary>
        /// An initialized grid commits its current edit, so edited values are included in the read.
        /// Otherwise the template is applied so that columns exist before they are read.
        /// </summary>
        internal static void CheckGridApplyTemplate(DataGrid grid)
        {
            if (grid.IsInitialized)
            {
                grid.EndEdit();
            }
            else
            {
                grid.ApplyTemplate();
            }
        }
        #endregion

        #region GetClientReportData 直接获取客户端数据
        /// <summary>
        /// 获取客户端的报表数据
        /// </summary>
        /// <param name="grids">表格数组</param>
        /// <param name="onInitDetailData">单条详细记录数据初始化事件</param>
        /// <param name="onInitDetailList">所有详细记录数据初始化</param>
        /// <param name="sender">传入值，报表执行对象</param>
        /// <param name="detailFields">详细记录字段集合</param>
        /// <returns></returns>
        internal static object GetGridsData(
            DataGrid[] grids, EventHandler<ReportInitDetailDataEventArgs> onInitDetailData,
            EventHandler<ReportInitDetailListEventArgs> onInitDetailList, object sender, IList<DetailFieldData> detailFields, ReportExecuteAction executeAction)
        {
            int gridCount = grids.Length;
            // Footer rows are added only when two or more grids are combined.
            bool needSummay = gridCount >= 2;

            int recordCount = 0;
            for (int i = 0; i < gridCount; i++)
            {
                DataGrid grid = grids[i];
                CheckGridApplyTemplate(grid);
                // The count is only the list's starting capacity. Example: two grids with 10 and 5
                // records, both showing footers, give 17.
                recordCount += grid.RecordCount;
                if (needSummay && grid.ShowFooter) recordCount++;
            }
            IHashObjectList list = new HashObjectList(recordCount);

            bool isSingleGrid = gridCount == 1;
            IDictionary<string, bool> isVisibleFields = null;
            // For several grids, a data field counts as visible only if it is visible in every
            // grid that has it. With a single grid the map stays null and is never read.
            if (!isSingleGrid)
            {
                isVisibleFields = new Dictionary<string, bool>();

                foreach (DataGrid grid in grids)
                {
                    foreach (Column column in grid.Columns)
                    {
                        string dataField = column.DataField;
                        if (!string.IsNullOrEmpty(dataField))
                        {
                            bool isVisible = column.IsVisible;
                            if (!isVisibleFields.ContainsKey(dataField))
                            {
                                isVisibleFields[dataField] = isVisible;
                            }
                            else
                            {
                                isVisibleFields[dataField] = isVisibleFields[dataField] ? isVisible : false;
                            }
                        }
                    }
                }
            }

            // Data fields of detail fields flagged hidden keep their raw values in every row,
            // whatever their column visibility.
            IList<string> hiddenFields = new List<string>();
            if (detailFields != null)
            {
                foreach (DetailFieldData field in detailFields)
                {
                    if (field.hidden) hiddenFields.Add(field.dataField);
                }
            }

            foreach (DataGrid grid in grids)
            {
                // A client-side pager with at least one page holds every record in its data
                // source, so rows are read from there instead of from the rows shown in the grid.
                if (grid.HasPager && grid.Pager.PageCount >= 1 && grid.Pager.IsClientPager)
                {
                    GetClientPagerGridData(list, grid, onInitDetailData, onInitDetailList, sender);
                }
                else
                {
                    GetGridData(list, grid, isSingleGrid, isVisibleFields, hiddenFields, onInitDetailData, onInitDetailList, sender);
                }

                #region 获取汇总项目
                // One footer row per grid, keyed by data field from the column footers.
                if (needSummay && grid.ShowFooter)
                {
                    IHashObject footer = new HashObject();
                    foreach (Column column in grid.Columns)
                    {
                        string dataField = column.DataField;
                        if (column.ReportVisible && !string.IsNullOrEmpty(dataField))
                        {
                            string footerText = column.Footer;
                            // A "****" footer is sent as empty text.
                            if (footerText == "****")
                            {
                                footerText = string.Empty;
                            }
                            footer[dataField] = footerText;
                        }
                    }
                    // The grid's summary caption goes into the first visible, non-row-number
                    // detail field whose footer is empty, and only that one.
                    if (!string.IsNullOrEmpty(grid.SummaryText))
                    {
                        foreach (DetailFieldData field in detailFields)
                        {
                            string dataField = field.dataField;
                            if (dataField != ReportUtils.RowNoFieldName && !field.hidden && string.IsNullOrEmpty(footer.GetValue<string>(dataField)))
                            {
                                footer[dataField] = grid.SummaryText;
                                break;
                            }
                        }
                    }

                    list.Add(footer);
                }
                #endregion
            }
            // The list handler may replace the whole list, and also sees which action is running.
            if (onInitDetailList != null)
            {
                ReportInitDetailListEventArgs args = new ReportInitDetailListEventArgs(list, detailFields);
                args.ExecuteAction = executeAction;
                onInitDetailList(sender, args);
                list = args.List;
            }

            // Stored grid data replaces the list first. Custom detail data is applied next and
            // therefore has the final say.
            InternalReplaceDetailData(sender, grids[0], detailFields, ref list);

            ReplaceDetailData(sender, grids, detailFields, ref list);

            // itemCount is taken after all replacements, so it matches the list that is actually
            // sent.
            recordCount = list.Count;
            IHashObject dataObj = new HashObject();
            dataObj["itemCount"] = recordCount;
            dataObj["itemList"] = list;
            return dataObj;
        }

        /// <summary>
        /// When the sender report has GridDataList, the list is rebuilt from that store's entry for
        /// the first grid's name, or from an empty list if that name has no entry. Only
        /// detail-field columns are kept, as strings, and every row and footer row gathered before
        /// is discarded.
        /// </summary>
        private static void InternalReplaceDetailData(object sender, DataGrid grid, IList<DetailFieldData> detailFields, ref IHashObjectList list)
        {
            if (sender != null)
            {
                ReportAction report = sender as ReportAction;

                if (report.GridDataList != null)
                {
                    list = new HashObjectList();
                    IHashObjectList gridList = report.GridDataList.GetValue<HashObjectList>(grid.Name, new HashObjectList());
                    for (int i = 0; i < gridList.Count; i++)
                    {
                        IHashObject data = new HashObject();
                        foreach (DetailFieldData field in detailFields)
                        {
                            string value = gridList[i].GetValue<string>(field.dataField);
                            data.Add(field.dataField, value);
                        }
                        list.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// 替换grid中的数据内容。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="grids">数量需与GetGridsData传入的数量一致,名称也需要一致</param>
        /// <param name="detailFields"></param>
        /// <param name="list"></param>
        private static void ReplaceDetailData(object sender, DataGrid[] grids, IList<DetailFieldData> detailFields, ref IHashObjectList list)
        {
            // Nothing changes without a sender or without non-empty custom detail data. For each
            // grid with non-empty custom rows, the list is rebuilt from those rows. Because the
            // list is reassigned for every such grid, the last one in the array decides the
            // result.
            if (sender != null)
            {
                ReportAction report = sender as ReportAction;

                if (report.CustomDetailDataList == null)
                {
                    return;
                }
                else
                {
                    if (report.CustomDetailDataList.Count == 0)
                    {
                        return;
                    }
                }
                IHashObjectList gridList;
                foreach (DataGrid grid in grids)
                {
                    DetailFieldDataCollection replaceDetailFields;

                    gridList = report.CustomDetailDataList.GetValue<IHashObjectList>(grid.Name);
                    if (gridList == null || 0 == gridList.Count)
                    {
                        continue;
                    }
                    // Custom fields registered under the grid's name, if any, replace the shared
                    // detail field list.
                    replaceDetailFields = report.CustomDetailFields.GetValue<DetailFieldDataCollection>(grid.Name);
                    bool exist = true;
                    if (replaceDetailFields == null || 0 == replaceDetailFields.Count)
                    {
                        exist = false;
                    }

                    if (exist)
                    {
                        //清空detailFields
                        detailFields.Clear();

                        list = new HashObjectList();
                        for (int i = 0; i < gridList.Count; i++)
                        {
                            IHashObject data = new HashObject();
                            foreach (DetailFieldData field in replaceDetailFields)
                            {
                                if (i == 0 && FindIsExist(detailFields, field) < 0) detailFields.Add(field);
                                string value = gridList[i].GetValue<string>(field.dataField);
                                data.Add(field.dataField, value);
                            }
                            list.Add(data);
                        }
                    }
                    else
                    {
                        // With no custom fields, the existing detail fields pick the columns read
                        // from each custom row.
                        list = new HashObjectList();
                        for (int i = 0; i < gridList.Count; i++)
                        {
                            IHashObject data = new HashObject();
                            foreach (DetailFieldData field in detailFields)
                            {
                                string value = gridList[i].GetValue<string>(field.dataField);
                                data.Add(field.dataField, value);
                            }
                            list.Add(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index of the first field matching by name or by data field, or -1 when there is none.
        /// </summary>
        private static int FindIsExist(IList<DetailFieldData> detailFields, DetailFieldData field)
        {
            for (int i = 0; i < detailFields.Count; i++)
            {
                if (detailFields[i].name == field.name || detailFields[i].dataField == field.dataField)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds rows by the same rules as GetGridData.
        /// </summary>
        private static void GetDefaultClientData(
            IHashObjectList list, DataGrid grid, bool isSingleGrid, IDictionary<string, bool> isVisibleFields, IList<string> hiddenFields, EventHandler<ReportInitDetailDataEventArgs> onInitDetailData, EventHandler<ReportInitDetailListEventArgs> onInitDetailList, object sender)
        {
            object value = null;
            int recordCount = grid.RecordCount;
            for (int i = 0; i < recordCount; i++)
            {
                if (grid.IsEmptyRow(i)) continue;
                IHashObject item = new HashObject();
                foreach (Column column in grid.Columns)
                {
                    string dataField = column.DataField;
                    if (column.ReportVisible && !string.IsNullOrEmpty(dataField))
                    {
                        string text = column.GetReportText(i, out value);
                        TryConvertBool(column, value, ref text);
                        item[dataField] = text;
                    }
                }

                IHashObject record = grid.GetRowData(i);
                foreach (KeyValuePair<string, object> pair in record)
                {
                    string dataField = pair.Key;
                    if (!item.ContainsKey(dataField) &&
                        (isSingleGrid || hiddenFields.Contains(dataField)
                        || !isVisibleFields.ContainsKey(dataField) || isVisibleFields[dataField]))
                    {
                        item[dataField] = record[dataField];
                    }
                }
                RaiseInitDetailData(grid, ref item, onInitDetailData, onInitDetailList, sender);
                list.Add(item);
            }
        }



        /// <summary>
        /// Adds one row per non-empty grid record. Report-visible columns contribute their display
        /// text; bool values and check boxes become √ or ×. Remaining raw record values are then
        /// copied in without overwriting that text.
        /// </summary>
        private static void GetGridData(
            IHashObjectList list, DataGrid grid, bool isSingleGrid, IDictionary<string, bool> isVisibleFields, IList<string> hiddenFields, EventHandler<ReportInitDetailDataEventArgs> onInitDetailData, EventHandler<ReportInitDetailListEventArgs> onInitDetailList, object sender)
        {
            int recordCount = grid.RecordCount;
            for (int i = 0; i < recordCount; i++)
            {
                if (grid.IsEmptyRow(i)) continue;
                IHashObject item = new HashObject();
                foreach (Column column in grid.Columns)
                {
                    string dataField = column.DataField;
                    if (column.ReportVisible && !string.IsNullOrEmpty(dataField))
                    {
                        object value;
                        string text = column.GetReportText(i, out value);
                        TryConvertBool(column, value, ref text);
                        item[dataField] = text;
                    }
                }

                IHashObject record = grid.GetRowData(i);
                foreach (KeyValuePair<string, object> pair in record)
                {
                    string dataField = pair.Key;
                    // A raw value is copied only if the grid is alone, the field is hidden, the
                    // field is not a column of any grid, or it is visible in every grid. Example:
                    // Remark visible in grid A but hidden in grid B is left out of both grids'
                    // rows unless it is a hidden detail field.
                    if (!item.ContainsKey(dataField) &&
                        (isSingleGrid || hiddenFields.Contains(dataField)
                        || !isVisibleFields.ContainsKey(dataField) || isVisibleFields[dataField]))
                    {
                        item[dataField] = record[dataField];
                    }
                }
                RaiseInitDetailData(grid, ref item, onInitDetailData, onInitDetailList, sender);
                list.Add(item);
            }
        }

        /// <summary>
        /// Any bool value, or any value in a check box column, becomes √ or ×, and null counts as
        /// false. Returns whether the text was replaced.
        /// </summary>
        private static bool TryConvertBool(Column column, object value, ref string text)
        {
            if (value is bool || column is CheckBoxColumn)
            {
                text = Convert.ToBoolean(value) ? "√" : "×";
                return true;
            }
            return false;
        }

        /// <summary>
        /// The row handler may swap the record for another object, which is kept. When a list
        /// handler exists, each row is tagged with its grid's name under __grid so the handler can
        /// tell the grids apart.
        /// </summary>
        private static void RaiseInitDetailData(DataGrid grid, ref IHashObject record, EventHandler<ReportInitDetailDataEventArgs> onInitDetailData, EventHandler<ReportInitDetailListEventArgs> onInitDetailList, object sender)
        {
            if (onInitDetailData != null)
            {
                ReportInitDetailDataEventArgs args = new ReportInitDetailDataEventArgs(grid, record);
                onInitDetailData(sender, args);
                record = args.Data;
            }
            if (onInitDetailList != null)
            {
                record["__grid"] = grid.Name;
            }
        }

        /// <summary>
        /// Pager data-source entries must be hash objects. Each entry is cloned, so fields without
        /// a report column keep their raw values, and report-visible columns present in the entry
        /// are overwritten with their display text. Grid visibility rules are not applied on this
        /// path.
        /// </summary>
        private static void GetClientPagerGridData(
            IHashObjectList list, DataGrid grid, EventHandler<ReportInitDetailDataEventArgs> onInitDetailData, EventHandler<ReportInitDetailListEventArgs> onInitDetailList, object sender)
        {
            IList dataSource = (IList)grid.Pager.DataSource;
            for (int i = 0; i < dataSource.Count; i++)
            {
                IHashObject source = (IHashObject)dataSource[i];
                IHashObject item = source.Clone();
                foreach (Column column in grid.Columns)
                {
                    string dataField = column.DataField;
                    if (column.ReportVisible && !string.IsNullOrEmpty(dataField) && source.ContainsKey(dataField))
                    {
                        string value = null;
                        if (TryConvertBool(column, source[dataField], ref value))
                        {
                            item[dataField] = value;
                        }
                        else
                        {
                            value = column.GetReportText(item, i);
                            item[dataField] = value;
                        }
                    }
                }
                RaiseInitDetailData(grid, ref item, onInitDetailData, onInitDetailList, sender);
                list.Add(item);
            }
        }
        #endregion

        /// <summary>
        /// For each column expand that names a band of the grid, builds detail fields from the
        /// band's visible child columns, keyed by the expand's name. Only type-specific settings
        /// and the caption are filled in.
        /// </summary>
        internal static void InitColumnExpands(DataGrid grid, IHashObject dataObj)
        {
            IList columnExpands = grid.ColumnExpands;
            if (columnExpands == null) return;
            IHashObject expandFields = null;
            foreach (IHashObject columnExpand in columnExpands)
            {
                string name = columnExpand != null ? columnExpand.GetValue<string>("name") : null;
                if (!string.IsNullOrEmpty(name))
                {
                    Column bandColumn = grid.FindBand(name);
                    if (bandColumn != null)
                    {
                        DetailFieldDataCollection expandDetailFields = new DetailFieldDataCollection();
                        foreach (Column column in bandColumn.Children)
                        {
                            DetailFieldData field = new DetailFieldData();
                            field.caption = column.DesignCaption;
                            // The caption is read before the visibility check, but hidden children
                            // are still left out.
                            if (!column.IsVisible) continue;
                            InitDetailField(column, field);
                            expandDetailFields.Add(field);
                        }

                        if (expandFields == null)
                        {
                            expandFields = new HashObject();
                        }
                        expandFields[name] = expandDetailFields;
                    }
                }
            }

            // columnExpands is written only when at least one expand matched a band.
            if (expandFields != null) dataObj["columnExpands"] = expandFields;
        }
    }


}
