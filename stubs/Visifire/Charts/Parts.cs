// Stand-in for Visifire (SLVisifire.Charts): the chart's model objects (titles, axes, colour sets,
// legends, series and points), plain objects that the Chart renderer reads when it draws.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// Title, like the other model classes here, is a plain object whose auto-properties raise no
    /// change notice, unlike Visifire, where chart elements are Silverlight/WPF elements with
    /// dependency properties that redraw the chart when they are set.
    /// </summary>
    public class Title
    {
        public Title()
        {
            FontSize = 15;
        }

        public string Text { get; set; }
        public double FontSize { get; set; }
        public Brush FontColor { get; set; }
    }

    public class AxisLabels
    {
        public AxisLabels()
        {
            FontSize = 10;
        }

        public double? Angle { get; set; }
        public double FontSize { get; set; }
    }

    public class Axis
    {
        public Axis()
        {
            AxisLabels = new AxisLabels();
            TitleFontSize = 11;
        }

        public string Title { get; set; }
        public double TitleFontSize { get; set; }
        public AxisLabels AxisLabels { get; set; }
        public AxisTypes AxisType { get; set; }
        public string ValueFormatString { get; set; }
    }

    public class ColorSet
    {
        private readonly Collection<Brush> brushes = new Collection<Brush>();

        public string Id { get; set; }

        public Collection<Brush> Brushes
        {
            get { return brushes; }
        }
    }

    public class Legend
    {
        public Legend()
        {
            LightingEnabled = true;
            ShadowEnabled = true;
            BorderThickness = new Thickness(1);
        }

        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool LightingEnabled { get; set; }
        public Thickness BorderThickness { get; set; }
        public bool DockInsidePlotArea { get; set; }
        public bool ShadowEnabled { get; set; }
    }

    public class LegendCollection : ObservableCollection<Legend>
    {
    }

    public class DataPoint
    {
        public string AxisXLabel { get; set; }
        public double YValue { get; set; }
        public string LabelText { get; set; }
        public bool? LabelEnabled { get; set; }
        public string ToolTipText { get; set; }
        public bool? Exploded { get; set; }
    }

    public class DataSeries
    {
        private readonly ObservableCollection<DataPoint> dataPoints = new ObservableCollection<DataPoint>();

        public DataSeries()
        {
            LightingEnabled = true;
            LineThickness = 2;
            MarkerScale = 1;
            LabelFontSize = 10;
        }

        /// <summary>Raised with the clicked DataPoint as sender.</summary>
        public event MouseButtonEventHandler MouseLeftButtonUp;

        public ObservableCollection<DataPoint> DataPoints
        {
            get { return dataPoints; }
        }

        public RenderAs RenderAs { get; set; }
        public AxisTypes AxisYType { get; set; }
        public bool LightingEnabled { get; set; }
        public bool Bevel { get; set; }
        public double LabelFontSize { get; set; }
        public string YValueFormatString { get; set; }
        public Visifire.Commons.MarkerTypes MarkerType { get; set; }
        public double LineThickness { get; set; }
        public double MarkerScale { get; set; }
        public Cursor Cursor { get; set; }
        public string LegendText { get; set; }
        public Brush Color { get; set; }
        public Brush BorderColor { get; set; }
        public Thickness BorderThickness { get; set; }
        public bool ShowInLegend { get; set; }
        public bool IncludePercentageInLegend { get; set; }

        internal void RaiseMouseLeftButtonUp(DataPoint point, MouseButtonEventArgs e)
        {
            MouseButtonEventHandler handler = MouseLeftButtonUp;
            if (handler != null)
            {
                handler(point, e);
            }
        }
    }
}
