namespace Galbenia.Report.Elements
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using Galbenia.Data;
    using Galbenia.Report.Controls;
    using Galbenia.Report.Devices;
    using Galbenia.Serialization.Xml;
    using Galbenia.Windows.Controls;
    using Galbenia.Report.Kernel;
    using System;

    /// <summary>
    /// Represenets chart element on the report.
    /// </summary>
    public class ChartElement : BandElement, IBeforePrintRender
    {
        /// <summary>
        /// <see cref="T:Galbenia.Report.Elements.ChartFieldCollection"/>
        /// </summary>
        private ChartFieldCollection chartFields = new ChartFieldCollection();
        /// <summary>
        /// Chart Conrtol.
        /// </summary>
        private ChartControl chartConrtol;
        /// <summary>
        /// Image bytes of the chart used when printing.
        /// </summary>
        private byte[] chartBytes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartElement"/> class.
        /// </summary>
        public ChartElement()
        {
            this.X = 20;
            this.Y = 0;
            this.Width = 100;
            this.Height = 100;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartElement" /> class.
        /// </summary>
        /// <param name="chartElement">The chart element.</param>
        internal ChartElement(ChartElement chartElement)
            : base(chartElement)
        {
            this.Height = chartElement.Height;
            this.Width = chartElement.Width;
            this.Mode = chartElement.Mode;
            this.Title = chartElement.Title;
            this.AxisXTitle = chartElement.AxisXTitle;
            this.AxisYTitle = chartElement.AxisYTitle;
            this.IsValueVisible = chartElement.IsValueVisible;
            this.ValueLabelKind = chartElement.ValueLabelKind;
            this.View3D = chartElement.View3D;
            this.ScrollingEnabled = chartElement.ScrollingEnabled;
            this.DecimalScale = chartElement.DecimalScale;
            this.DataSource = chartElement.DataSource;
            this.GroupFeildName = chartElement.GroupFeildName;
            this.AssignChartFields(chartElement.ChartFields);
            // The print image is shared with the source element rather than copied, so a clone
            // prints the same chart bytes until its own before-print passes run.
            this.chartBytes = chartElement.chartBytes;
        }

        private ChartMode mode = ChartMode.Bar;
        /// <summary>
        /// Gets the chart mode.
        /// </summary>
        /// <value>The chart mode.</value>
        [DefaultValue(ChartMode.Bar)]
        public ChartMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        private string title;
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string axisxtitle;
        /// <summary>
        /// Gets the axis X title.
        /// </summary>
        /// <value>The axis X title.</value>
        internal string AxisXTitle
        {
            get { return axisxtitle; }
            set { axisxtitle = value; }
        }

        private string axisytitle;
        /// <summary>
        /// Gets the axis Y title.
        /// </summary>
        /// <value>The axis Y title.</value>
        internal string AxisYTitle
        {
            get { return axisytitle; }
            set { axisytitle = value; }
        }

        private double? axisXLabelAngle;
        internal double? AxisXLabelAngle
        {
            get { return axisXLabelAngle; }
            set { axisXLabelAngle = value; }
        }

        private bool isvaluevisible;
        /// <summary>
        /// Gets a value indicating whether this instance is value visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is value visible; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        public bool IsValueVisible
        {
            get { return isvaluevisible; }
            set { isvaluevisible = value; }
        }

        private ValueLabelKind valueLabelKind = ValueLabelKind.Percentage;
        /// <summary>
        /// Gets the index of the value label.
        /// </summary>
        /// <value>The index of the value label.</value>
        [DefaultValue(ValueLabelKind.Percentage)]
        public ValueLabelKind ValueLabelKind
        {
            get { return valueLabelKind; }
            set { valueLabelKind = value; }
        }

        private bool view3D;
        /// <summary>
        /// Gets a value indicating whether [view3 D].
        /// </summary>
        /// <value><c>true</c> if [view3 D]; otherwise, <c>false</c>.</value>
        public bool View3D
        {
            get { return view3D; }
            set { view3D = value; }
        }

        private bool scrollingEnabled = true;
        /// <summary>
        /// Gets a value indicating that chart is scrolling or not.
        /// </summary>
        /// <value><c>true</c> if [scrolling enabled]; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        public bool ScrollingEnabled
        {
            get { return scrollingEnabled; }
            set { scrollingEnabled = value; }
        }

        private int decimalScale = 4;
        /// <summary>
        /// 小数位数,默认为四位小数
        /// </summary>
        [DefaultValue(4)]
        public int DecimalScale
        {
            get { return decimalScale; }
            set { decimalScale = value; }
        }

        private ChartDataSource dataSource;
        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The data source.</value>
        internal ChartDataSource DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        private string groupFeildName;
        /// <summary>
        /// Gets the name of the group feild.
        /// </summary>
        /// <value>The name of the group feild.</value>
        public string GroupFeildName
        {
            get { return groupFeildName; }
            set { groupFeildName = value; }
        }

        /// <summary>
        /// Gets the chart fields.
        /// </summary>
        /// <value>The chart fields.</value>
        public ChartFieldCollection ChartFields
        {
            get { return chartFields; }
        }

        /// <summary>
        /// Gets the chart conrtol.
        /// </summary>
        /// <value>The chart conrtol.</value>
        internal ChartControl ChartConrtol
        {
            get { return chartConrtol; }
        }

        private IList<DataRow> dataRows = new List<DataRow>();
        /// <summary>
        /// Gets the ds datatable.
        /// </summary>
        /// <value>The ds datatable.</value>
        internal IList<DataRow> DataRows
        {
            get { return dataRows; }
            set
            {
                if (value == null)
                {
                    dataRows = new List<DataRow>();
                }
                else
                    dataRows = value;
            }
        }

        /// <summary>
        /// Assigns the chart fields.
        /// </summary>
        /// <param name="newChartFields">The new chart fields.</param>
        internal void AssignChartFields(ChartFieldCollection newChartFields)
        {
            this.chartFields.Clear();
            this.chartFields.AddRange(newChartFields);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>cloned report element.</returns>
        internal override ReportElement Clone()
        {
            return new ChartElement(this);
        }

        /// <summary>
        /// Creates the control.
        /// </summary>
        /// <returns>the control object.</returns>
        internal override ReportControl CreateControl()
        {
            this.chartConrtol = new ChartControl(this);
            this.ReportControl = this.chartConrtol;
            return this.chartConrtol;
        }

        /// <summary>
        /// Renders the specified go.
        /// </summary>
        /// <param name="device">The device.</param>
        internal override void Render(Device device)
        {
            try
            {
                // BeginUpdate
                device.BeginRenderControl();

                // Left
                double x = device.MMToXPixie(this.X);

                // Top
                double y = device.MMToYPixie(this.Y);

                // Width
                double width = device.MMToXPixie(this.Width);

                // Height
                double height = device.MMToYPixie(this.Height);

                // Printing draws only the image bytes made by the before-print passes. If those
                // passes have not run, the bytes are null; if the chart had no items, they are an
                // empty array.
                if ((device.RenderState == RenderState.Print))
                {
                    device.Image(x, y, width, height, this.chartBytes, ImageRenderStyle.FullExpand);
                }
                else
                {
                    // Every state other than Print is cast to Screen here, so a device in a
                    // non-print state must be a Screen or the cast throws.
                    this.RenderChart((Screen)device, x, y, width, height);
                }
            }
            finally
            {
                // EndUpdate
                device.EndRenderControl();
            }
        }

        /// <summary>
        /// Renders the chart.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        private void RenderChart(Screen screen, double x, double y, double width, double height)
        {
            Chart chart = this.GetChart(screen, width, height);

            if (screen.Canvas != null)
            {
                // The chart is placed at the element's pixel position plus the screen's render
                // offset. For example, x 40 with an offset of 10 puts the chart at left 50.
                Canvas.SetLeft(chart, x + screen.RenderOffset.X);
                Canvas.SetTop(chart, y + screen.RenderOffset.Y);
                screen.Canvas.Children.Add(chart);
            }
        }

        /// <summary>
        /// Gets the chart.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        private Chart GetChart(Device device, double width, double height)
        {
            Chart chart = new Chart();

            chart.Mode = this.Mode;
            chart.Title = this.Title;
            chart.AxisXTitle = this.AxisXTitle;
            chart.AxisYTitle = this.AxisYTitle;
            chart.AxisXLabelAngle = this.AxisXLabelAngle;

            chart.IsValueVisible = this.IsValueVisible;
            chart.ValueLabelKind = this.ValueLabelKind;
            chart.View3D = this.View3D;
            chart.ScrollingEnabled = this.scrollingEnabled;

            chart.Height = height;
            chart.Width = width;

            // The chart is sized exactly to the element's box, so its scrolling area is turned off
            // and the chart never grows past the element bounds.
            chart.UseScrollingArea = false;
            chart.DecimalScale = this.DecimalScale;

            ChartDataSource chartDataSource = this.GetChartDataSource(device);

            chart.DataSource = chartDataSource;

            return chart;
        }

        #region IBeforePrintRender Members

        /// <summary>
        /// Does the before print - render1.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        FrameworkElement IBeforePrintRender.DoBeforePrintRenderPass1(Device device)
        {
            Chart chart = new Chart();
            chart.Mode = this.Mode;
            chart.Title = this.Title;
            chart.AxisXTitle = this.AxisXTitle;
            chart.AxisYTitle = this.AxisYTitle;
            chart.AxisXLabelAngle = this.AxisXLabelAngle;

            chart.IsValueVisible = this.IsValueVisible;
            chart.ValueLabelKind = this.ValueLabelKind;
            chart.View3D = this.View3D;

            // Print charts start from a 6-point base font that is scaled by the device's pixels
            // per font unit. They are also drawn without animation, because the image is captured
            // right away and would otherwise catch a half-drawn frame.
            chart.DefaultFontSize = 6;
            chart.FontZoomFactor = device.FontSizeToPixel(1);
            chart.Width = device.MMToXPixie(this.Width);
            chart.Height = device.MMToYPixie(this.Height);
            chart.UseScrollingArea = false;
            chart.AnimationEnabled = false;
            ChartDataSource ds = this.GetChartDataSource(device);
            // When there are no chart items, null is returned. Pass 2 then stores an empty byte
            // array, and printing draws nothing.
            if (ds.ChartItems.Count > 0)
            {
                chart.DataSource = ds;
                return chart;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Does the before print - render2.
        /// </summary>
        /// <param name="element">The element.</param>
        void IBeforePrintRender.DoBeforePrintRenderPass2(FrameworkElement element)
        {
            if (element == null)
            {
                // An empty array, not null, records that the chart had no data, and Render passes
                // that array to the device when printing.
                this.chartBytes = new byte[0];
            }
            else
                this.chartBytes = (element as Chart).SaveImageToBytes();
        }

        #endregion

        /// <summary>
        /// Gets the chart data source.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>the chart data source</returns>
        private ChartDataSource GetChartDataSource(Device device)
        {
            DataTable dataTable = this.GetDetailTable(device);
            ChartDataSource chartDataSource = this.GetChartDataSource(dataTable);
            return chartDataSource;
        }

        /// <summary>
        /// Gets the detail table.
        /// </summary>
        /// <returns></returns>
        private DataTable GetDetailTable(Device device)
        {
            // In design mode the chart uses the designer dataset, limited to the first master
            // record. In other states it uses the assigned rows, falling back to the whole detail
            // table.
            if (device.RenderState == RenderState.Design)
            {
                return this.GetDesginDetailTable(Engine.Instance.Dataset.DetailTable, this.ChartFields.ToArray());
            }
            else if (this.dataRows != null)
            {
                return this.GetDetailTable(this.DataRows, (object[])this.ChartFields.ToArray());
            }

            return this.GetDetailTable(Engine.Instance.Dataset.DetailTable, (object[])this.ChartFields.ToArray());
        }

        /// <summary>
        /// Gets the desgin detail table.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="standerFeilds">The stander feilds.</param>
        /// <returns></returns>
        private DataTable GetDesginDetailTable(DataTable dataTable, object[] standerFeilds)
        {
            bool isAssociate = Engine.Instance.Dataset.IsAssociateDataSet;
            object firstMasterKeyIdValue = null;
            if (isAssociate)
            {
                // The element's own row list is cleared and refilled, so a design render replaces
                // any rows assigned earlier.
                this.dataRows.Clear();
                firstMasterKeyIdValue = this.GetFirstMasterKeyIdValue(Engine.Instance.Dataset.MasterKeyField);
                foreach (DataRow row in dataTable.Rows)
                {
                    // When no master key value is found, no rows are added, and the chart in
                    // design mode comes out empty.
                    if (firstMasterKeyIdValue != null)
                    {
                        string detailKeyField = Engine.Instance.Dataset.DetailKeyField;
                        // Equals compares boxed values, so the detail key must have the same type
                        // as the master key. For example, int 5 does not match long 5.
                        if (dataTable.Columns.Contains(detailKeyField) && row[detailKeyField].Equals(firstMasterKeyIdValue))
                        {
                            this.dataRows.Add(row);
                        }
                    }
                }
                return this.GetDetailTable(dataTable, this.dataRows, standerFeilds);
            }
            else
                return this.GetDetailTable(dataTable, dataTable.Rows, standerFeilds);
        }

        /// <summary>
        /// Gets the detail table.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="standerFeilds">The stander feilds.</param>
        /// <returns></returns>
        private DataTable GetDetailTable(DataTable dataTable, object[] standerFeilds)
        {
            return this.GetDetailTable(dataTable, dataTable.Rows, standerFeilds);
        }

        /// <summary>
        /// Gets the detail table.
        /// </summary>
        /// <param name="dataRows">The data rows.</param>
        /// <param name="standerFeilds">The stander feilds.</param>
        /// <returns></returns>
        private DataTable GetDetailTable(IList<DataRow> dataRows, object[] standerFeilds)
        {
            // With no rows there is also no source table to copy columns from, so an empty table
            // with no columns is returned, which gives a chart with no items.
            if (dataRows != null && dataRows.Count > 0)
            {
                return this.GetDetailTable(dataRows[0].Table, dataRows, standerFeilds);
            }
            return new DataTable();
        }

        /// <summary>
        /// Gets the detail table.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="dataRows">The data rows.</param>
        /// <param name="standerFeilds">The stander feilds.</param>
        /// <returns></returns>
        private DataTable GetDetailTable(DataTable dataTable, IList<DataRow> dataRows, object[] standerFeilds)
        {
            // The group field column must be added first, because GetChartDataSource skips column
            // 0 as the label column. Its type is not set, so a group value stored there is read
            // back as a string when labels are made.
            DataTable newDataTable = new DataTable();

            //
            // add GroupFeildName
            //
            newDataTable.Columns.Add(new DataColumn(this.GroupFeildName));

            //
            // add chart field columns
            //
            foreach (ChartField item in standerFeilds)
            {
                foreach (DataColumn column in dataTable.Columns)
                {
                    // A chart field is matched to a source column by its trimmed name, and the
                    // first match wins. A field with no matching column is left out of the chart.
                    if (item.FieldName.Trim().Equals(column.ColumnName.Trim()))
                    {
                        // When two chart fields name the same column, this Add throws on the
                        // duplicate column name.
                        newDataTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
                        break;
                    }
                }
            }

            //
            // add data row.
            //
            IDictionary<string, IDictionary<string, object>> dicOriGroup = new Dictionary<string, IDictionary<string, object>>();

            foreach (DataRow newRow in dataRows)
            {
                // Rows are grouped by the text of the group value, so the number 1 and the string
                // "1" fall into one group. A group field missing from the source table throws
                // here.
                string groupFeildName = newRow[this.GroupFeildName].ToString();

                if (dicOriGroup.ContainsKey(groupFeildName))
                {
                    IDictionary<string, object> newGroupRowVaules = dicOriGroup[groupFeildName];
                    this.DoSumGroupRow(newGroupRowVaules, newRow, newDataTable.Columns);
                }
                else
                {
                    // The first row of a group is stored with its raw values. Later rows are
                    // summed into it by DoSumGroupRow, which turns the stored values into doubles.
                    IDictionary<string, object> newOriGroupDic = new Dictionary<string, object>();
                    foreach (DataColumn newDataColumn in newDataTable.Columns)
                    {
                        if (!newOriGroupDic.ContainsKey(newDataColumn.ColumnName))
                            newOriGroupDic.Add(newDataColumn.ColumnName, newRow[newDataColumn.ColumnName]);
                    }
                    dicOriGroup.Add(groupFeildName, newOriGroupDic);
                }
            }

            // Each group becomes one output row. The groups are summed totals, and their order is
            // the dictionary's enumeration order, which is not guaranteed to match the order in
            // which rows arrived.
            foreach (IDictionary<string, object> groupRow in dicOriGroup.Values)
            {
                DataRow row = newDataTable.NewRow();
                foreach (DataColumn column in newDataTable.Columns)
                {
                    row[column.ColumnName] = groupRow[column.ColumnName];
                }
                newDataTable.Rows.Add(row);
            }
            return newDataTable;
        }

        private void DoSumGroupRow(IDictionary<string, object> groupRowVaules, DataRow newRow, DataColumnCollection columns)
        {
            foreach (DataColumn dataColumn in columns)
            {
                string propertyName = dataColumn.ColumnName;

                // The group field column holds the group key, so it is never summed.
                if (propertyName.Equals(this.GroupFeildName))
                {
                    continue;
                }

                if (!groupRowVaules.ContainsKey(propertyName))
                {
                    continue;
                }

                if (!newRow.Table.Columns.Contains(propertyName))
                {
                    continue;
                }

                double value1 = 0;

                // Any value that does not parse as a double, including DBNull, counts as 0. For
                // example, the values "3", "x" and "2.5" sum to 5.5.
                if (!double.TryParse(groupRowVaules[propertyName].ToString(), out value1))
                    value1 = 0;

                double value2 = 0;

                if (!double.TryParse(newRow[propertyName].ToString(), out value2))
                    value2 = 0;

                groupRowVaules[propertyName] = value1 + value2;
            }
        }

        /// <summary>
        /// Gets the chart data source.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <returns>the chart data source.</returns>
        private ChartDataSource GetChartDataSource(DataTable dataTable)
        {
            ChartDataSource chartDataSource = new ChartDataSource();

            // Each column after the first becomes one chart series, titled by its column name.
            // Every grouped row adds one point to each series.
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                DataColumn dataColumn = dataTable.Columns[i];
                if (i == 0)
                {
                    //
                    // the first is group feild
                    //
                    continue;
                }

                ChartItem chartItem = chartDataSource.AddItem();

                chartItem.Title = dataTable.Columns[i].ColumnName;
                foreach (DataRow datarow in dataTable.Rows)
                {
                    try
                    {
                        decimal value = Convert.ToDecimal(datarow[dataColumn]);
                        // The value is rounded with banker's rounding, the default of Math.Round.
                        // With DecimalScale 2, a value of 1.005 becomes 1.00. A DecimalScale above
                        // 28 or below 0 makes Round throw, so every point falls to the catch
                        // below.
                        if (this.DecimalScale == 0)
                            value = Math.Round(value, 0);
                        else
                            value = Math.Round(value, this.DecimalScale);

                        string lableValue = datarow[this.GroupFeildName].ToString();
                        //
                        // the label can not be empty,
                        // so set to " ".
                        //
                        lableValue = string.IsNullOrEmpty(lableValue) ? " " : lableValue;
                        chartItem.AddCoordinate(lableValue, value);
                    }
                    catch
                    {
                        // A value that cannot be converted is plotted as 0. This fallback label is
                        // not padded to " ", so an empty group name stays empty here.
                        chartItem.AddCoordinate(datarow[this.GroupFeildName].ToString(), Convert.ToDecimal(0));
                    }
                }
            }
            return chartDataSource;
        }

        /// <summary>
        /// Get first value of master table primary key
        /// </summary>
        /// <param name="masterid">primary key</param>
        /// <returns></returns>
        private object GetFirstMasterKeyIdValue(string masterid)
        {
            if (Engine.Instance.Dataset.DataSet.Tables.Count == 0)
                return null;

            DataTable dt = Engine.Instance.Dataset.DataSet.Tables[0];
            if (dt.Rows.Count == 0)
                return null;

            if (!dt.Columns.Contains(masterid))
                return null;

            foreach (DataRow row in dt.Rows)
            {
                // A database null is DBNull rather than null, so this check passes and the first
                // row's value is returned even when that value is DBNull.
                if (row[masterid] != null)
                    return row[masterid];
            }
            return null;
        }
    }
}
