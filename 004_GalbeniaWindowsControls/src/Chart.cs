/*
 * Shows server-supplied or data-source-supplied series data as a chart control by wrapping a
 * Visifire chart, and can export that chart as a JPEG. OnApplyTemplate builds the inner chart
 * through RenderChart, places it in the template, and then fills it from a ChartDataSource, from
 * data already delivered through the server-context interface, or from a deferred Refresh call to
 * the service proxy. UpdateSeries is the single place that turns chartData (an "items" list of
 * hashes) into DataSeries, and most property setters call it again once the inner chart exists.
 * Title and axis text go through UpdateTitles and UpdateTitle, which also shows load or
 * pie-validation errors in red. The chart id received from the server is reused both for Refresh
 * and for the session data list collected when the form closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Web.Script.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls
{
    public class Chart : Control, IControl, IServerContextConsumer, INotifyFormClosedEx
    {
        /// <summary>
        /// Assigned only in OnApplyTemplate, so the SizeChanged handler and scroll sizing depend on
        /// the template having been applied first.
        /// </summary>
        ScrollViewer scrollViewer;
        ChartMode mode;
        /// <summary>
        /// Starts from ClientSettings.DecimalScale; UpdateSeries uses it only to decide whether a
        /// default decimal format applies when no format string is set.
        /// </summary>
        int decimalScale; 
        string title;
        /// <summary>
        /// Text currently shown in the title as an error, or null; UpdateSeries reads it to restore
        /// the normal title after a successful redraw.
        /// </summary>
        string lastError; 

        string axisXTitle, axisYTitle, axisRightYTitle;
        double? axisXLabelAngle;
        bool? isValueVisible;

        ValueLabelKind valueLabelKind;
        bool view3D;
        bool scrollingEnabled;
        bool animationEnabled;

        /// <summary>
        /// The wrapped chart; it stays null until RenderChart runs, and every setter checks it so
        /// that values set earlier are applied later.
        /// </summary>
        Visifire.Charts.Chart chart; 
        /// <summary>
        /// Server context name taken from a DataSource assignment; when it is set,
        /// GetRequiredServerContextInfo asks the host for that context.
        /// </summary>
        string dataSourceServerContext;
        /// <summary>
        /// Id received through SetServerContextValue; Refresh needs it to request data, and
        /// DoFormClosed reports it for session data.
        /// </summary>
        string chartId;
        ChartDataSource dataSource;
        /// <summary>
        /// Raw data that UpdateSeries reads: an "items" list where each item holds "title",
        /// "xLabels", "yValues" and optional styling keys.
        /// </summary>
        IHashObject chartData;
        bool useScrollingArea;
        bool  viewPlane;
        /// <summary>
        /// Sum of all y values for each series, keyed by series position; it is rebuilt on each
        /// UpdateSeries and exposed through TotalYValue.
        /// </summary>
        Dictionary<int, double> totalYValue;
        bool isShowAllXLabel;
        
        /// <summary>
        /// Raised from the series mouse-up handler with the original sender and event arguments,
        /// before any pie explode toggling.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> DataPointsSelected;

        /// <summary>
        /// Sets defaults of bar mode, 3D, scrolling and animation on, and the scroll area in use;
        /// the resize handler keeps the inner chart and the scroll viewer matched to this control's
        /// size.
        /// </summary>
        public Chart()
        {
            mode = ChartMode.Bar;
            decimalScale = ClientSettings.DecimalScale;
            valueLabelKind = ValueLabelKind.YValue;
            view3D = true;
            scrollingEnabled = true;
            animationEnabled = true;
            useScrollingArea = true;
            totalYValue = new Dictionary<int, double>();
            isShowAllXLabel = true;

            this.DefaultStyleKey = typeof(Chart);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            IsRefreshOnLoading = true;

            SizeChanged += delegate(object sender, SizeChangedEventArgs e)
            {
                double w = this.ActualWidth;
                double h = this.ActualHeight;

                if (chart != null)
                {
                    chart.Width = w;
                    chart.Height = h;
                }
                if (UseScrollingArea)
                {
                    // A positive ScrollWidth caps the viewer width; for example, an actual width
                    // of 800 with ScrollWidth 600 gives a 600-wide viewer, and zero or less means
                    // no cap.
                    scrollViewer.Width = ScrollWidth > 0 ? Math.Min(w, ScrollWidth) : w;
                    scrollViewer.Height = ScrollHeight > 0 ? Math.Min(h, ScrollHeight) : h;
                }
            };
        }

        /// <summary>
        /// RenderChart runs first so the new inner chart exists before it is placed into the
        /// template.
        /// </summary>
        public override void OnApplyTemplate()
        {   
            base.OnApplyTemplate();

            RenderChart(); 

            scrollViewer = (ScrollViewer)GetTemplateChild("ScrollViewer");
            scrollViewer.HorizontalAlignment = HorizontalAlignment.Left;
            scrollViewer.VerticalAlignment = VerticalAlignment.Top;
            // With the scroll area the chart becomes the viewer's content; otherwise the viewer is
            // taken out of the Root grid and the chart takes its place.
            if (UseScrollingArea)
            {
                scrollViewer.Content = chart;
            }
            else
            {
                Grid root = (Grid)GetTemplateChild("Root");
                root.Children.Remove(scrollViewer);
                root.Children.Add(chart);
            }
              
            // Data is chosen in order: an assigned data source, then data already received from
            // the server context, then a server fetch if IsRefreshOnLoading is set.
            if (dataSource != null)
            {
                this.UpdateFromDataSource();
            }
            else if (chartData != null)
            {
                UpdateSeries();
            }
            else if (IsRefreshOnLoading)
            {
                // The fetch is queued on the dispatcher so that it runs after template application
                // finishes.
                this.Dispatcher.BeginInvoke(delegate()
                {
                    this.Refresh(null);
                });
            }
        }

        /// <summary>
        /// Adds the chart id to the list of control ids whose session data is collected on form
        /// close, and only when an id was received.
        /// </summary>
        void INotifyFormClosedEx.DoFormClosed(IList<string> controlIdsForSessionData)
        {
            if (!string.IsNullOrEmpty(chartId))
            {
                controlIdsForSessionData.Add(chartId);
            }
        }

        public bool IsRefreshOnLoading { get; set; }
        public bool UseScrollingArea { get { return useScrollingArea; } set { useScrollingArea = value; } }
        public double ScrollWidth { get; set; }
        public double ScrollHeight { get; set; }

        public string ColorSetType { get; set; }
        /// <summary>
        /// Builds a hex string from the product of each GUID byte plus one, minus the current tick
        /// count; SetColorSet uses it as a fresh color set id.
        /// </summary>
        public static string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Turns the comma-separated ColorSetType into a color set, one solid brush per entry,
        /// registers it under a fresh id and selects it on the chart; "Red,Blue" gives two brushes.
        /// </summary>
        void SetColorSet()
        {
            if (string.IsNullOrEmpty(ColorSetType))
                return;

            var colorsetStr = ColorSetType.Split(',');
            string guidStr = GuidTo16String();
            Visifire.Charts.ColorSet colorSet = new Visifire.Charts.ColorSet();

            colorSet.Id = guidStr;
            for (int i = 0; i < colorsetStr.Length; i++)
            {
                // An empty entry, such as the trailing one in "Red,", returns before the set is
                // added, so the chart keeps its default colors.
                if (string.IsNullOrEmpty(colorsetStr[i]))
                {
                    return;
                }
                colorSet.Brushes.Add(ColorUtils.CreateSolidColorBrush(colorsetStr[i]));
            }
            chart.ColorSets.Add(colorSet);
            chart.ColorSet = guidStr;
        }

        /// <summary>
        /// Creates a new inner chart, copies the control's border, background and flag values onto
        /// it, and hooks chart_Rendered so legend settings are applied after each render.
        /// </summary>
        void RenderChart()
        {
            chart = new Visifire.Charts.Chart();
            chart.Rendered += new EventHandler(chart_Rendered);
            if (this.BorderBrush != null)
                chart.BorderBrush = this.BorderBrush;
            chart.Background = this.Background;
            chart.Watermark = false;
            chart.View3D = view3D;
            chart.ScrollingEnabled = scrollingEnabled;
            chart.AnimationEnabled = animationEnabled;

            SetColorSet();
            // Only positive explicit sizes are copied; an unset Width is NaN, which fails the
            // test, so the chart is sized later by the SizeChanged handler instead.
            if (this.Width > 0)
            {
                chart.Width = this.Width;
            }
            if (this.Height > 0)
            {
                chart.Height = this.Height;
            }

            // Runs last because it builds the title and axes that UpdateSeries and the axis
            // setters later expect to find.
            this.UpdateTitles();
        }

        /// <summary>
        /// Changing the mode rebuilds every series, since UpdateSeries reads the mode to pick each
        /// series' render type, markers and pie handling.
        /// </summary>
        public ChartMode Mode
        {
            get { return mode; }
            set
            {
                if (mode != value)
                {
                    mode = value;
                    if (chart != null)
                    {
                        this.UpdateSeries();
                    }
                }
            }
        }

        public bool View3D
        {
            get { return view3D; }
            set
            {
                if (view3D != value)
                {
                    view3D = value;
                    if (chart != null)
                    {
                        chart.View3D = view3D;
                    }
                }
            }
        }

        public bool ScrollingEnabled
        {
            get { return scrollingEnabled; }
            set
            {
                if (scrollingEnabled != value)
                {
                    scrollingEnabled = value;
                    if (chart != null)
                    {
                        chart.ScrollingEnabled = scrollingEnabled;
                    }
                }
            }
        }

        public bool AnimationEnabled
        {
            get { return animationEnabled; }
            set
            {
                if (animationEnabled != value)
                {
                    animationEnabled = value;
                    if (chart != null)
                    {
                        chart.AnimationEnabled = animationEnabled;
                    }
                }
            }
        }

        /// <summary>
        /// Before the template is applied, the value is only stored; OnApplyTemplate loads it
        /// later.
        /// </summary>
        public object DataSource
        {
            get { return this.dataSource; }
            set
            {
                // When the helper returns false, the value is treated as a ChartDataSource and its
                // data is loaded; a value of any other type fails the cast.
                if (!UIUtils.GetServerContext(value, ref this.dataSourceServerContext))
                {
                    this.dataSource = (ChartDataSource)value;
                    if (chart != null)
                    {
                        this.UpdateFromDataSource();
                    }
                }
            }
        }

        internal IHashObject ChartData
        {
            get { return chartData; }
        }

        /// <summary>
        /// A null data source clears chartData, and UpdateSeries then leaves the chart with no
        /// series.
        /// </summary>
        void UpdateFromDataSource()
        {
            this.chartData = dataSource != null ? dataSource.Data : null;
            this.UpdateSeries();
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (chart != null)
                {
                    this.UpdateTitles();
                }
            }
        }

        public double? DefaultFontSize { get; set; }
        public double? FontZoomFactor { get; set; }
        /// <summary>
        /// Font sizes are overridden only when both the default size and the zoom factor are set
        /// and positive.
        /// </summary>
        bool NeedSetFontSize
        {
            get 
            {
                return DefaultFontSize.HasValue && DefaultFontSize.Value > 0 && FontZoomFactor.HasValue && FontZoomFactor.Value > 0;
            }
        }
        /// <summary>
        /// Size used for axis titles, axis labels and series labels; for example, DefaultFontSize
        /// 12 with FontZoomFactor 1.25 gives 15.
        /// </summary>
        double RealDefaultFontSize
        {
            get
            {
                return DefaultFontSize.Value * FontZoomFactor.Value;
            }
        }

        /// <summary>
        /// Rebuilds the title and all axes from the current property values; the title is passed
        /// null, so any error text shown there is replaced.
        /// </summary>
        void UpdateTitles()
        {
            this.UpdateTitle(null);

            Visifire.Charts.Axis axis;
            if (chart.AxesX.Count == 0)
            {
                axis = new Visifire.Charts.Axis();
                chart.AxesX.Add(axis);
            }
            else
            {
                axis = chart.AxesX[0];
            }
            axis.Title = this.AxisXTitle;
            // A new AxisLabels object is assigned on every call, so its angle comes from
            // AxisXLabelAngle and its font size from 11.5 or the zoomed size.
            axis.AxisLabels = new Visifire.Charts.AxisLabels();
            axis.AxisLabels.Angle = this.AxisXLabelAngle;
            axis.AxisLabels.FontSize = 11.5;
            this.InitAxis(axis);

            // The left axis must be handled before the right one, because UpdateAxesY adds a new
            // axis only when the index equals the current count.
            this.UpdateAxesY(0, this.AxisYTitle);
            this.UpdateAxesY(1, this.AxisRightYTitle);
        }

        /// <summary>
        /// Reuses or appends the Y axis at the given position; index 1 becomes the secondary
        /// (right) axis with its own format string.
        /// </summary>
        void UpdateAxesY(int index, string title)
        {
            Visifire.Charts.Axis axis;
            // A new axis is appended only when index equals Count, so calling with index 1 while
            // no axes exist reaches the indexer and fails.
            if (chart.AxesY.Count == index)
            {
                axis = new Visifire.Charts.Axis();
                chart.AxesY.Add(axis);
            }
            else
            {
                axis = chart.AxesY[index];
            }
            if (index == 1)
            {
                //右侧Y轴
                axis.AxisType = Visifire.Charts.AxisTypes.Secondary;
                axis.ValueFormatString = this.AxesYFormatStringRight;
            }
            else
            {
                axis.ValueFormatString = this.AxesYFormatStringLeft;
            }
            axis.Title = title;
            this.InitAxis(axis);
        }

        /// <summary>
        /// Applies the zoomed font size to an axis title and its labels, leaving library defaults
        /// when NeedSetFontSize is false.
        /// </summary>
        void InitAxis(Visifire.Charts.Axis axis)
        {
            if (this.NeedSetFontSize)
            {
                axis.TitleFontSize = this.RealDefaultFontSize;
                axis.AxisLabels.FontSize = this.RealDefaultFontSize;
            }
        }

        /// <summary>
        /// Uses the first chart title, creating it when none exists; null shows the Title property
        /// in the normal color, and any other string shows that string in red.
        /// </summary>
        void UpdateTitle(string error)
        {
            Visifire.Charts.Title title;
            if (chart.Titles.Count == 0)
            {
                title = new Visifire.Charts.Title();
                chart.Titles.Add(title);
            }
            else
            {
                title = chart.Titles[0];
            }
            if (error == null)
            {
                // Base size 15 is scaled by the zoom factor when one is set; for example, zoom 1.2
                // gives 18, and no zoom keeps 15.
                title.FontSize = 15 * (FontZoomFactor.HasValue ? (double)FontZoomFactor.GetValueOrDefault() : 1);
                title.FontColor = new SolidColorBrush(TitleColor);
                title.Text = this.Title;
            }
            else
            {
                title.FontSize = 12 * (FontZoomFactor.HasValue ? (double)FontZoomFactor.GetValueOrDefault() : 1);
                title.FontColor = new SolidColorBrush(Colors.Red);
                title.Text = error;
            }
            // Recording the error here lets UpdateSeries restore the normal title only when an
            // error is actually shown.
            this.lastError = error;
        }

        public string AxisXTitle
        {
            get { return axisXTitle; }
            set
            {
                axisXTitle = value;
                if (chart != null)
                {
                    this.UpdateTitles();
                }
            }
        }

        /// <summary>
        /// Unlike the title setters, this updates the existing X axis labels directly without
        /// rebuilding the axes or series.
        /// </summary>
        [TypeConverter(typeof(Visifire.Commons.Converters.NullableDoubleConverter))]
        public double? AxisXLabelAngle
        {
            get { return axisXLabelAngle; }
            set
            {
                axisXLabelAngle = value;
                if (chart != null && chart.AxesX.Count > 0)
                {
                    chart.AxesX[0].AxisLabels.Angle = value;
                }
            }
        }

        public string AxisYTitle
        {
            get { return axisYTitle; }
            set
            {
                axisYTitle = value;
                if (chart != null)
                {
                    this.UpdateTitles();
                }
            }
        }

        public string AxisRightYTitle
        {
            get { return axisRightYTitle; }
            set
            {
                axisRightYTitle = value;
                if (chart != null)
                {
                    this.UpdateTitles();
                }
            }
        }

        public int DecimalScale
        {
            get { return this.decimalScale; }
            set { this.decimalScale = value; }
        }

        /// <summary>
        /// A change triggers a full series rebuild, because the value is copied into each data
        /// point's LabelEnabled.
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? IsValueVisible
        {
            get { return this.isValueVisible; }
            set
            {
                bool? oldValue = this.isValueVisible;
                bool? newValue = value;
                if (oldValue != newValue)
                {
                    this.isValueVisible = value;
                    if (chart != null)
                    {
                        this.UpdateSeries();
                    }
                }
            }
        }

        public ValueLabelKind ValueLabelKind
        {
            get { return valueLabelKind; }
            set
            {
                if (valueLabelKind != value)
                {
                    valueLabelKind = value;
                    if (chart != null)
                    {
                        this.UpdateSeries();
                    }
                }
            }
        }

        #region IServerContextConsumer 成员

        /// <summary>
        /// Requests a server context only when a name was captured from a DataSource assignment;
        /// returning null means no server data is needed.
        /// </summary>
        _RequiredServerContextInfo IServerContextConsumer.GetRequiredServerContextInfo()
        {
            if (!string.IsNullOrEmpty(dataSourceServerContext))
            {
                return new _RequiredServerContextInfo
                {
                    Name = dataSourceServerContext,
                    Param = null
                };
            }
            return null;
        }

        /// <summary>
        /// Expects a hash with "ChartId" and "ChartData"; it only stores them, and the data is
        /// drawn later by OnApplyTemplate or the next UpdateSeries.
        /// </summary>
        void IServerContextConsumer.SetServerContextValue(object value)
        {
            IHashObject hash = (IHashObject)value;
            this.chartId = (string)hash["ChartId"];
            this.chartData = hash.GetValue<IHashObject>("ChartData");
        }

        #endregion

        /// <summary>
        /// Asks the service for this chart's data with optional query parameters; success replaces
        /// chartData and redraws, and failure shows the exception message as a red title.
        /// </summary>
        public void Refresh(IHashObject queryParams)
        {
            if (string.IsNullOrEmpty(this.chartId))
            {
                throw new InvalidOperationException("不能从服务器端取数据");
            }

            // A waiting indicator is shown over the inner chart while the asynchronous call runs.
            SilverlightServiceProxy service = new SilverlightServiceProxy();
            service.InitShowWaiting(this.chart, "正在加载", false);
            service.GetChartData(this.chartId, queryParams,
                delegate(object result)
                {
                    chartData = (IHashObject)result;
                    this.UpdateSeries();
                },
                delegate(Exception ex)
                {
                    this.UpdateTitle(ex.Message);
                }
            );
        }

        /// <summary>
        /// Renders the inner chart to a bitmap, encodes it as JPEG, and writes it to a file chosen
        /// in a save dialog; cancelling the dialog writes nothing.
        /// </summary>
        public void SaveImage()
        {
            WriteableBitmap bitmap = WriteableBitmap.Render(this.chart, null);
            if(bitmap != null)
            {
                SaveFileDialog dialog=new SaveFileDialog();
                dialog.Filter = "JPEG 文件 (*.jpg)|*.jpg";
                dialog.DefaultExt = ".jpg";
                if (dialog.ShowDialog().Value)
                {
                    using (Stream stream = dialog.OpenFile()) 
                    {
                        Stream imgStream = GetImageStream(bitmap);
                        // The whole encoded image is read into one array sized from the stream
                        // length, which GetImageStream has already rewound to the start.
                        byte[] imagebyte = new byte[imgStream.Length];
                        imgStream.Read(imagebyte, 0, (int)imgStream.Length);
                        stream.Write(imagebyte, 0, imagebyte.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the JPEG bytes of the current chart without showing a dialog.
        /// </summary>
        public byte[] SaveImageToBytes()
        {
            // Applying the template runs RenderChart, so a chart exists to render even when the
            // control was never displayed.
            if (this.chart == null)
            {
                this.ApplyTemplate();
            }
            WriteableBitmap bitmap = WriteableBitmap.Render(this.chart, null);
            Stream imgStream = GetImageStream(bitmap);
            byte[] imagebyte = new byte[imgStream.Length];
            imgStream.Read(imagebyte, 0, (int)imgStream.Length);
            return imagebyte;
        }

        /// <summary>
        /// Splits the bitmap into color planes and encodes them as an RGB JPEG.
        /// </summary>
        private static Stream GetImageStream(WriteableBitmap bitmap)
        {
            byte[][,] raster = ReadRasterInformation(bitmap);
            return EncodeRasterInformationToStream(raster, FluxJpeg.Core.ColorSpace.RGB);
        }

        /// <summary>
        /// Builds three planes indexed [column, row] for red, green and blue; any alpha byte is
        /// dropped.
        /// </summary>
        static byte[][,] ReadRasterInformation(WriteableBitmap bitmap)
        {
            // get an array of colombs of a row of pixels
            int width = bitmap.PixelWidth, height = bitmap.PixelHeight;
            int digits = 3;
            byte[][,] raster = new byte[digits][,];
            for (int digit = 0; digit < digits; digit++)
            {
                raster[digit] = new byte[width, height];
            }
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; ++col)
                {
                    // Pixels are stored row by row, so pixel (col, row) sits at width * row + col;
                    // for example, in a 100-wide image, (5, 2) is at 205.
                    int pixel = bitmap.Pixels[width * row + col];
                    // Each byte cast keeps the low eight bits; for a pixel 0xFF102030 the planes
                    // get 0x10, 0x20 and 0x30.
                    raster[0][col, row] = (byte)(pixel >> 16);
                    raster[1][col, row] = (byte)(pixel >> 8);
                    raster[2][col, row] = (byte)(pixel);
                }
            }
            return raster;
        }

        /// <summary>
        /// Encodes the planes at quality 100 into a memory stream.
        /// </summary>
        static Stream EncodeRasterInformationToStream(byte[][,] raster, FluxJpeg.Core.ColorSpace colorSpace)
        {
            FluxJpeg.Core.ColorModel colorModel = new FluxJpeg.Core.ColorModel { colorspace = colorSpace };
            FluxJpeg.Core.Image image = new FluxJpeg.Core.Image(colorModel, raster);
            Stream stream = new MemoryStream();
            FluxJpeg.Core.Encoder.JpegEncoder encoder = new FluxJpeg.Core.Encoder.JpegEncoder(image, 100, stream);
            encoder.Encode();
            // The stream is rewound so callers can read the image from the first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Rebuilds every series from chartData on each call; the old series and totals are
        /// discarded first, so calls can be repeated safely.
        /// </summary>
        void UpdateSeries()
        {
            chart.Series.Clear();
            totalYValue.Clear();
            if (chartData == null)
                return;

            // Each item in "items" becomes one series, and its position in the list becomes the
            // series index used for markers and totals.
            var dataItems = (IList)chartData["items"];
            int index = 0;
            string lblText = GetLabelText();
            foreach (IHashObject item in dataItems)
            {
                Visifire.Charts.DataSeries series = new Visifire.Charts.DataSeries();
                series.LightingEnabled = !ViewPlane;
                series.Bevel = !ViewPlane;
                if (NeedSetFontSize)
                {
                    series.LabelFontSize = RealDefaultFontSize;
                }
                // A format string supplied by an item is written into the YValueFormatString
                // property, so it also applies to later items and later rebuilds that carry none.
                string yValueFormatString = item.GetValue<string>("YValueFormatString");
                if (!string.IsNullOrEmpty(yValueFormatString))
                {
                    this.YValueFormatString = yValueFormatString;
                }
                if (!string.IsNullOrEmpty(YValueFormatString))
                {
                    series.YValueFormatString = YValueFormatString;
                }
                else if (this.DecimalScale > 0)
                {
                    // Without a format string, a positive DecimalScale gives "0.##########", which
                    // shows up to ten decimal places and drops trailing zeros.
                    series.YValueFormatString = "0." + new string('#', 10);
                }

                string mode = item.GetValue<string>("mode");
                if (string.IsNullOrEmpty(mode))
                {
                    series.RenderAs = RenderType;
                }
                else
                {
                    // A per-item "mode" name is parsed case-sensitively and swapped in only long
                    // enough to read RenderType, so the control's own Mode is kept; an unknown
                    // name makes Enum.Parse throw.
                    ChartMode oldMode = this.mode;
                    this.mode = (ChartMode)Enum.Parse(typeof(ChartMode), mode, false);
                    series.RenderAs = RenderType;
                    this.mode = oldMode;
                }

                string yAxisAlign = item.GetValue<string>("yAxisAlign");
                if (!string.IsNullOrEmpty(yAxisAlign))
                {
                    // The name is parsed as YAxisAlign and then cast to AxisTypes by its
                    // underlying number, so the two enums must keep matching values.
                    series.AxisYType = (Visifire.Charts.AxisTypes)Enum.Parse(typeof(YAxisAlign), yAxisAlign, false);
                }

                // Markers and pie cursor follow the control's Mode, not a per-item mode; curve
                // series cycle through the marker list by series index.
                if (Mode == ChartMode.Curve)
                {
                    series.MarkerType = GetMarkerType(index);
                    series.LineThickness = 1;
                    series.MarkerScale = 4;
                }
                else if (Mode == ChartMode.Pie)
                {
                    series.Cursor = Cursors.Hand;
                }

                var title = (string)item["title"];
                series.LegendText = title;

                // Points are taken pairwise by position; the loop runs over the label count, so
                // yValues needs at least as many entries.
                var xAxisLabels = (object[])item["xLabels"];
                var yValues = (object[])item["yValues"];

                // for pie handling...
                // eliminate zero values, to prevent overlaping labels
                // dont display pie if it contains negative and zero values
                // pie with negative value would be displayed wrongly!
                bool isPie = Mode == ChartMode.Pie;
                bool isNegative = false;
                bool isPositive = false;

                // The total includes every value, including zeros and negatives that a pie skips,
                // and is stored in totalYValue per series.
                double totalYvalue = 0;
                for (int j = 0; j < xAxisLabels.Length; j++)
                {
                    double yValue = Convert.ToDouble(yValues[j]);
                    totalYvalue += yValue;

                    // For a pie, zero values get no data point at all, and the signs seen so far
                    // are recorded for the mixed-sign check after the loop.
                    if (isPie)
                    {
                        if (yValue > 0)
                        {
                            isPositive = true;
                        }
                        else if (yValue < 0)
                        {
                            isNegative = true;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    Visifire.Charts.DataPoint dataPoint = new Visifire.Charts.DataPoint();
                    string xLabel = (string)xAxisLabels[j];
                    // With IsShowAllXLabel off, labels longer than eight characters are cut;
                    // "Northwest Region" becomes "Northwes...", and the tooltip then carries the
                    // full label.
                    if (IsShowAllXLabel)
                    {
                        dataPoint.AxisXLabel = xLabel;
                    }
                    else
                    {
                        dataPoint.AxisXLabel = xLabel.Length <= 8 ? xLabel : xLabel.Substring(0, 8) + "...";
                    }
                    dataPoint.YValue = yValue;
                    dataPoint.LabelText = lblText;
                    dataPoint.LabelEnabled = this.IsValueVisible;
                    // The tooltip is built only for shortened labels; for non-pie charts with
                    // values visible it is then replaced by the bare label.
                    if (!IsShowAllXLabel)
                    {
                        string toolTipText =  GetToolTipText(yValue, xLabel); 
                        dataPoint.ToolTipText = toolTipText;
                    }
                    if (IsValueVisible == true && isPie == false)
                        dataPoint.ToolTipText = xLabel;
                    series.DataPoints.Add(dataPoint);
                }

                // A pie with both positive and negative values shows nothing, and the title shows
                // a red message saying that positive and negative data exist together.
                if (isPie && isNegative && isPositive)
                {
                    series.DataPoints.Clear();
                    UpdateTitle("有正负数据同时存在，饼图不显示");
                }
                else if (!string.IsNullOrEmpty(lastError))
                {
                    // A successful series clears an earlier error title; UpdateTitle(null) also
                    // resets lastError, so this runs only once per recovery.
                    this.UpdateTitle(null);
                }
                // Each series reports clicks through DataSeries_MouseLeftButtonUp, which raises
                // DataPointsSelected and handles exploding.
                series.MouseLeftButtonUp += new MouseButtonEventHandler(DataSeries_MouseLeftButtonUp);

                // With this style on, per-item "WebColor", "BorderColor" and a non-zero
                // "BorderThickness" override the series colors and border.
                if (IsAccSeriveStyle)
                {
                    if (!string.IsNullOrEmpty(item.GetValue<string>("WebColor")))
                    {
                        series.Color = ColorUtils.CreateSolidColorBrush(item.GetValue<string>("WebColor"));
                    }
                    if (!string.IsNullOrEmpty(item.GetValue<string>("BorderColor")))
                    {
                        series.BorderColor = ColorUtils.CreateSolidColorBrush(item.GetValue<string>("BorderColor"));
                    }
                    if (item.GetValue<double>("BorderThickness") != 0)
                    {
                        series.BorderThickness = new Thickness(item.GetValue<double>("BorderThickness"));
                    }
                }

                // Legend settings are copied only when ShowInLegend is true; otherwise the series
                // keep the library defaults.
                if (this.ShowInLegend)
                {
                    series.ShowInLegend = ShowInLegend;
                    series.IncludePercentageInLegend = IncludePercentageInLegend;
                }

                this.totalYValue.Add(index, totalYvalue);
                chart.Series.Add(series);

                index++;
            }
        }

        /// <summary>
        /// Builds "label,value" text and appends any literal quoted in the format string; with
        /// "0.00'%'", a value of 12.5 for "Jan" gives "Jan,12.5%".
        /// </summary>
        private string GetToolTipText(double yValue, string xLabel)
        {
            string toolTipText = "";
            if (string.IsNullOrEmpty(this.YValueFormatString)) //未设置格式化字符串
                toolTipText = string.Format("{0},{1}", xLabel, yValue);
            else
            {
                // The literal is the text between the first and last apostrophe; the value itself
                // is printed with default number formatting, not with the format string.
                int beginIndex = YValueFormatString.IndexOf('\'');
                int endIndex = YValueFormatString.LastIndexOf('\'');
                if (beginIndex < 0 || endIndex < 0) //未使用‘’转义
                {
                    toolTipText = string.Format("{0},{1}", xLabel, yValue);
                }
                else
                {
                    string stfValue = YValueFormatString.Substring(beginIndex + 1, endIndex - beginIndex - 1);
                    toolTipText = string.Format("{0},{1}{2}", xLabel, yValue, stfValue);
                }
            }
            return toolTipText;
        }

        /// <summary>
        /// Maps ValueLabelKind to a chart label template; YValue and any unlisted kind give
        /// "#YValue".
        /// </summary>
        string GetLabelText()
        {
            switch (this.ValueLabelKind)
            {
                case ValueLabelKind.Percentage: return "#Percentage%";
                case ValueLabelKind.YValueAndPercentage: return "#YValue (#Percentage%)";
                case ValueLabelKind.XLabelAndPercentage: return "#AxisXLabel (#Percentage%)";
                case ValueLabelKind.YValue:
                default:
                    return "#YValue";
            }
        }

        /// <summary>
        /// Cycles through the six marker types; for example, series index 7 gives 7 % 6 = 1, which
        /// is Square.
        /// </summary>
        static Visifire.Commons.MarkerTypes GetMarkerType(int index)
        {
            index %= cMarkerTypes.Length;
            return cMarkerTypes[index];
        }

        /// <summary>
        /// Translates the chart mode into the chart's render type; UpdateSeries may call it while a
        /// per-item mode is swapped in.
        /// </summary>
        Visifire.Charts.RenderAs RenderType
        {
            get
            {
                switch (Mode)
                {
                    case ChartMode.Bar: return Visifire.Charts.RenderAs.Column;
                    case ChartMode.Pie: return Visifire.Charts.RenderAs.Pie;
                    case ChartMode.Curve: return Visifire.Charts.RenderAs.Line;
                    case ChartMode.TransyBar: return Visifire.Charts.RenderAs.Bar;
                    case ChartMode.Pyramid: return Visifire.Charts.RenderAs.Pyramid;
                    case ChartMode.SectionFunnel: return Visifire.Charts.RenderAs.SectionFunnel;
                    case ChartMode.Doughnut: return Visifire.Charts.RenderAs.Doughnut;
                    case ChartMode.Radar: return Visifire.Charts.RenderAs.Radar;
                    // A mode with no mapping here makes UpdateSeries throw while building the
                    // series.
                    default: throw new InvalidOperationException();
                }
            }
        }

        #region IControl 成员

        /// <summary>
        /// The control reports that it cannot take focus, while the remaining IControl members pass
        /// through to the base control.
        /// </summary>
        bool IControl.CanFocus
        {
            get { return false; }
        }

        public Form Form
        {
            get { return UIUtils.GetForm(this); }
        }

        public bool IsVisible { get { return UIUtils.GetVisible(this); } set { UIUtils.SetElementVisible(this, value); } }
        bool IControl.Focus()
        {
            return base.Focus();
        }
        string IControl.Name { get { return base.Name; } set { base.Name = value; } }
        bool IControl.IsEnabled { get { return base.IsEnabled; } set { base.IsEnabled = value; } }
        bool IControl.IsTabStop { get { return base.IsTabStop; } set { base.IsTabStop = value; } }
        double IControl.Width { get { return base.Width; } set { base.Width = value; } }
        double IControl.Height { get { return base.Height; } set { base.Height = value; } }
        #endregion

        //下钻属性
        /// <summary>
        /// 视图平面变换开关
        /// </summary>
        public bool ViewPlane { get { return viewPlane; } set { viewPlane = value; } }
        /// <summary>
        /// 只展开点击项开关
        /// </summary>
        public bool IsOnlySelectedExploded { get; set; }
        /// <summary>
        /// Acc服务器样式图例开关
        /// </summary>
        public bool IsAccSeriveStyle { get; set; }
        /// <summary>
        /// 设置图例的水平位置
        /// </summary>
        public HorizontalAlignment LegendsHorizontalAlignment { get; set; }
        /// <summary>
        /// 设置图例的垂直位置
        /// </summary>
        public VerticalAlignment LegendsVerticalAlignment { get; set; }
        /// <summary>
        /// 显示在图例
        /// </summary>
        public bool ShowInLegend { get; set; }
        /// <summary>
        /// 饼图图例包含百分比
        /// </summary>
        public bool IncludePercentageInLegend { get; set; }
        /// <summary>
        /// 图例集合
        /// </summary>
        public Visifire.Charts.LegendCollection Legends
        {
            // Returns the inner chart's legends, so it can only be used after the template has
            // been applied.
            get { return this.chart.Legends; }
        }
        /// <summary>
        /// 各组数字的之和
        /// </summary>
        public Dictionary<int, double> TotalYValue
        {
            // Filled by UpdateSeries with each series' sum, keyed from 0 in item order, and
            // cleared at the start of each rebuild.
            get { return this.totalYValue; }
        }

        public string AxesYFormatStringLeft { get; set; }

        public string AxesYFormatStringRight { get; set; }
        public string YValueFormatString { get; set; }

        public bool IsShowAllXLabel
        {
            get { return isShowAllXLabel; }
            set { isShowAllXLabel = value; }
        }

        /// <summary>
        /// Raises DataPointsSelected first, then, when IsOnlySelectedExploded is set, keeps only
        /// the clicked pie segment exploded.
        /// </summary>
        void DataSeries_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataPointsSelected != null)
            {
                this.DataPointsSelected(sender, e);
            }
            // When the sender is not a DataPoint, null is passed, and every segment of the first
            // series is collapsed.
            if (IsOnlySelectedExploded)
                SelectOnlyOnePieSegment(sender as Visifire.Charts.DataPoint);
        }

        /// <summary>
        /// Works only on the first series: the clicked point toggles between exploded and not, and
        /// every other point is collapsed.
        /// </summary>
        void SelectOnlyOnePieSegment(Visifire.Charts.DataPoint selectedDataPoint)
        {
            foreach (Visifire.Charts.DataPoint dataPoint in chart.Series[0].DataPoints)
            {
                // Exploded is nullable, so a null value counts as not exploded and the first click
                // explodes the point.
                if (selectedDataPoint != dataPoint)
                    dataPoint.Exploded = false;
                else
                    selectedDataPoint.Exploded = !(selectedDataPoint.Exploded == true);
            }
        }

        /// <summary>
        /// Runs after each render to apply the alignment properties to the first legend; charts
        /// with no legend are left unchanged.
        /// </summary>
        void chart_Rendered(object sender, EventArgs e)
        {
            Visifire.Charts.Chart chart = sender as Visifire.Charts.Chart;
            if (chart.Legends == null || chart.Legends.Count == 0)
                return;
            chart.Legends[0].HorizontalAlignment = LegendsHorizontalAlignment;
            chart.Legends[0].VerticalAlignment = LegendsVerticalAlignment;

            // The flat view removes legend lighting and shadow and keeps the legend outside the
            // plot area.
            if (this.ViewPlane)
            {
                chart.Legends[0].LightingEnabled = false;
                // Bar, Curve and TransyBar legends lose their border; every other mode keeps the
                // library's border.
                if (!GetLegendBorder())
                    chart.Legends[0].BorderThickness = new Thickness(0d);
                chart.Legends[0].DockInsidePlotArea = false;
                chart.Legends[0].ShadowEnabled = false;
            }
        }

        /// <summary>
        /// Returns false for Bar, Curve and TransyBar and true for every other mode.
        /// </summary>
        bool GetLegendBorder()
        {
            bool isAddBorder = true;
            switch (Mode)
            {
                case ChartMode.Bar:
                case ChartMode.Curve:
                case ChartMode.TransyBar:
                    isAddBorder = false;
                    break;
                default:
                    isAddBorder = true;
                    break;
            }
            return isAddBorder;
        }

        /// <summary>
        /// Color used for the normal title text; error titles use red instead.
        /// </summary>
        static Color TitleColor = Color.FromArgb(255, 119, 136, 119);
        /// <summary>
        /// Marker order for curve series; GetMarkerType wraps around it by series index, so a
        /// seventh series starts again with Circle.
        /// </summary>
        static Visifire.Commons.MarkerTypes[] cMarkerTypes = new Visifire.Commons.MarkerTypes[] { Visifire.Commons.MarkerTypes.Circle, Visifire.Commons.MarkerTypes.Square, Visifire.Commons.MarkerTypes.Triangle, Visifire.Commons.MarkerTypes.Cross, Visifire.Commons.MarkerTypes.Diamond, Visifire.Commons.MarkerTypes.Line };
    }
}
