// Stand-in for Visifire (SLVisifire.Charts)'s Chart control: a plain renderer. It draws the first
// title, the series (columns, horizontal bars, lines or pie slices, one colour per series or per
// pie slice), value labels where LabelEnabled is true and the X labels, then raises Rendered; a
// click on a drawn point raises that series' MouseLeftButtonUp with the point as sender.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Visifire.Charts
{
    public class Chart : System.Windows.Controls.Control
    {
        static readonly Brush[] DefaultBrushes = new Brush[]
        {
            Brushes.SteelBlue, Brushes.Orange, Brushes.ForestGreen, Brushes.IndianRed,
            Brushes.MediumPurple, Brushes.Goldenrod, Brushes.Teal, Brushes.SlateGray
        };

        private readonly ObservableCollection<Title> titles = new ObservableCollection<Title>();
        private readonly ObservableCollection<Axis> axesX = new ObservableCollection<Axis>();
        private readonly ObservableCollection<Axis> axesY = new ObservableCollection<Axis>();
        private readonly ObservableCollection<DataSeries> series = new ObservableCollection<DataSeries>();
        private readonly ObservableCollection<ColorSet> colorSets = new ObservableCollection<ColorSet>();
        private readonly LegendCollection legends = new LegendCollection();
        private readonly List<KeyValuePair<Geometry, KeyValuePair<DataSeries, DataPoint>>> hitAreas = new List<KeyValuePair<Geometry, KeyValuePair<DataSeries, DataPoint>>>();

        public event EventHandler Rendered;

        public Chart()
        {
            // View3D, ScrollingEnabled, AnimationEnabled and Watermark are only stored here:
            // OnRender always draws a flat chart with no animation, scrolling or watermark,
            // whatever they hold, unlike Visifire, which renders according to them.
            View3D = true;
            ScrollingEnabled = true;
            AnimationEnabled = true;
            Watermark = true;
            series.CollectionChanged += delegate { InvalidateVisual(); };
            titles.CollectionChanged += delegate { InvalidateVisual(); };
        }

        public ObservableCollection<Title> Titles { get { return titles; } }
        public ObservableCollection<Axis> AxesX { get { return axesX; } }
        public ObservableCollection<Axis> AxesY { get { return axesY; } }
        public ObservableCollection<DataSeries> Series { get { return series; } }
        public ObservableCollection<ColorSet> ColorSets { get { return colorSets; } }
        public LegendCollection Legends { get { return legends; } }

        /// <summary>The Id of the colour set in ColorSets that colours the series.</summary>
        public string ColorSet { get; set; }

        public bool Watermark { get; set; }
        public bool View3D { get; set; }
        public bool ScrollingEnabled { get; set; }
        public bool AnimationEnabled { get; set; }

        protected override Size MeasureOverride(Size constraint)
        {
            double w = double.IsInfinity(constraint.Width) ? 400 : constraint.Width;
            double h = double.IsInfinity(constraint.Height) ? 300 : constraint.Height;
            return new Size(w, h);
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            hitAreas.Clear();
            Rect bounds = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRectangle(Background, BorderBrush != null ? new Pen(BorderBrush, 1) : null, bounds);

            double top = 4;
            // Only the first title is drawn, and titles after it are ignored, unlike Visifire,
            // which lays out every title in Titles.
            if (titles.Count > 0 && !string.IsNullOrEmpty(titles[0].Text))
            {
                Title title = titles[0];
                FormattedText text = CreateText(title.Text, title.FontSize, title.FontColor ?? Brushes.Black);
                dc.DrawText(text, new Point(Math.Max(0, (bounds.Width - text.Width) / 2), top));
                top += text.Height + 4;
            }
            Rect plot = new Rect(40, top, Math.Max(0, bounds.Width - 50), Math.Max(0, bounds.Height - top - 30));

            // Only series[0] decides pie mode, and a doughnut goes through DrawPie as full slices
            // with no hole, unlike Visifire, which draws a doughnut with an empty centre.
            if (series.Count > 0 && (series[0].RenderAs == RenderAs.Pie || series[0].RenderAs == RenderAs.Doughnut))
            {
                DrawPie(dc, series[0], plot);
            }
            else
            {
                DrawSeries(dc, plot);
            }

            if (legends.Count == 0 && (series.Count > 1 || HasLegendSeries()))
            {
                // The Legend added here is never drawn, so no legend appears on the chart, unlike
                // Visifire, which draws legend entries; adding it changes Legends during
                // rendering, and only on a render where Legends is empty.
                legends.Add(new Legend());
            }

            EventHandler handler = Rendered;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private bool HasLegendSeries()
        {
            foreach (DataSeries s in series)
            {
                if (s.ShowInLegend)
                    return true;
            }
            return false;
        }

        private void DrawSeries(DrawingContext dc, Rect plot)
        {
            double max = 0, min = 0;
            int count = 0;
            foreach (DataSeries s in series)
            {
                count = Math.Max(count, s.DataPoints.Count);
                foreach (DataPoint p in s.DataPoints)
                {
                    max = Math.Max(max, p.YValue);
                    min = Math.Min(min, p.YValue);
                }
            }
            if (count == 0 || plot.Width <= 0 || plot.Height <= 0)
                return;
            double range = max - min == 0 ? 1 : max - min;
            Pen axisPen = new Pen(Brushes.Gray, 1);
            dc.DrawLine(axisPen, plot.BottomLeft, plot.TopLeft);
            dc.DrawLine(axisPen, plot.BottomLeft, plot.BottomRight);

            double slot = plot.Width / count;
            for (int si = 0; si < series.Count; si++)
            {
                DataSeries s = series[si];
                Brush brush = GetSeriesBrush(s, si);
                Point? last = null;
                for (int i = 0; i < s.DataPoints.Count; i++)
                {
                    DataPoint p = s.DataPoints[i];
                    double y0 = plot.Bottom - (0 - min) / range * plot.Height;
                    double y = plot.Bottom - (p.YValue - min) / range * plot.Height;
                    Rect hit;
                    // A radar series is drawn here as a line across the column slots, not on the
                    // circular axes Visifire uses for radar charts.
                    if (s.RenderAs == RenderAs.Line || s.RenderAs == RenderAs.Radar)
                    {
                        Point pt = new Point(plot.Left + slot * (i + 0.5), y);
                        if (last != null)
                        {
                            dc.DrawLine(new Pen(brush, s.LineThickness), last.Value, pt);
                        }
                        double r = 2 * s.MarkerScale / 2 + 1;
                        dc.DrawEllipse(brush, null, pt, r, r);
                        last = pt;
                        hit = new Rect(pt.X - r, pt.Y - r, 2 * r, 2 * r);
                    }
                    else if (s.RenderAs == RenderAs.Bar)
                    {
                        double rowHeight = plot.Height / count / series.Count;
                        double x0 = plot.Left + (0 - min) / range * plot.Width;
                        double x = plot.Left + (p.YValue - min) / range * plot.Width;
                        hit = new Rect(Math.Min(x0, x), plot.Top + plot.Height / count * i + rowHeight * si, Math.Abs(x - x0), rowHeight * 0.8);
                        dc.DrawRectangle(brush, GetBorderPen(s), hit);
                    }
                    else
                    {
                        // Pyramid and SectionFunnel series, and any other RenderAs not handled
                        // above, fall into this branch and are drawn as grouped columns, unlike
                        // Visifire, which draws pyramid and funnel shapes.
                        double width = slot / series.Count;
                        hit = new Rect(plot.Left + slot * i + width * si + width * 0.1, Math.Min(y, y0), width * 0.8, Math.Abs(y0 - y));
                        dc.DrawRectangle(brush, GetBorderPen(s), hit);
                    }
                    hitAreas.Add(new KeyValuePair<Geometry, KeyValuePair<DataSeries, DataPoint>>(new RectangleGeometry(hit), new KeyValuePair<DataSeries, DataPoint>(s, p)));
                    if (p.LabelEnabled == true)
                    {
                        FormattedText label = CreateText(GetLabel(s, p), s.LabelFontSize, Brushes.Black);
                        dc.DrawText(label, new Point(hit.Left, hit.Top - label.Height));
                    }
                    if (si == 0 && s.RenderAs != RenderAs.Bar && !string.IsNullOrEmpty(p.AxisXLabel))
                    {
                        FormattedText xLabel = CreateText(p.AxisXLabel, GetAxisXFontSize(), Brushes.Black);
                        dc.DrawText(xLabel, new Point(plot.Left + slot * i + Math.Max(0, (slot - xLabel.Width) / 2), plot.Bottom + 2));
                    }
                }
            }
        }

        private void DrawPie(DrawingContext dc, DataSeries s, Rect plot)
        {
            double total = 0;
            foreach (DataPoint p in s.DataPoints)
            {
                total += Math.Abs(p.YValue);
            }
            if (total == 0 || plot.Width <= 0 || plot.Height <= 0)
                return;
            double radius = Math.Min(plot.Width, plot.Height) / 2;
            Point center = new Point(plot.Left + plot.Width / 2, plot.Top + plot.Height / 2);
            double angle = -90;
            for (int i = 0; i < s.DataPoints.Count; i++)
            {
                DataPoint p = s.DataPoints[i];
                double sweep = Math.Abs(p.YValue) / total * 360;
                double mid = (angle + sweep / 2) * Math.PI / 180;
                Point c = p.Exploded == true ? new Point(center.X + Math.Cos(mid) * radius * 0.1, center.Y + Math.Sin(mid) * radius * 0.1) : center;
                StreamGeometry slice = new StreamGeometry();
                using (StreamGeometryContext g = slice.Open())
                {
                    g.BeginFigure(c, true, true);
                    g.LineTo(PointAt(c, radius, angle), true, false);
                    g.ArcTo(PointAt(c, radius, angle + sweep), new Size(radius, radius), 0, sweep > 180, SweepDirection.Clockwise, true, false);
                }
                dc.DrawGeometry(GetPointBrush(s, i), new Pen(Brushes.White, 1), slice);
                hitAreas.Add(new KeyValuePair<Geometry, KeyValuePair<DataSeries, DataPoint>>(slice, new KeyValuePair<DataSeries, DataPoint>(s, p)));
                if (p.LabelEnabled == true)
                {
                    FormattedText label = CreateText(GetLabel(s, p, total), s.LabelFontSize, Brushes.Black);
                    dc.DrawText(label, PointAt(c, radius * 0.6, angle + sweep / 2));
                }
                angle += sweep;
            }
        }

        private static Point PointAt(Point center, double radius, double degrees)
        {
            double a = degrees * Math.PI / 180;
            return new Point(center.X + Math.Cos(a) * radius, center.Y + Math.Sin(a) * radius);
        }

        /// <summary>Fills the label keywords #YValue, #AxisXLabel and #Percentage (of the series total).</summary>
        private string GetLabel(DataSeries s, DataPoint p)
        {
            double total = 0;
            foreach (DataPoint q in s.DataPoints)
            {
                total += Math.Abs(q.YValue);
            }
            return GetLabel(s, p, total);
        }

        private static string GetLabel(DataSeries s, DataPoint p, double total)
        {
            string text = string.IsNullOrEmpty(p.LabelText) ? "#YValue" : p.LabelText;
            string yValue = string.IsNullOrEmpty(s.YValueFormatString) ? p.YValue.ToString(CultureInfo.CurrentCulture) : p.YValue.ToString(s.YValueFormatString, CultureInfo.CurrentCulture);
            double percentage = total == 0 ? 0 : Math.Round(Math.Abs(p.YValue) / total * 100, 2);
            return text.Replace("#YValue", yValue).Replace("#AxisXLabel", p.AxisXLabel ?? string.Empty).Replace("#Percentage", percentage.ToString(CultureInfo.CurrentCulture));
        }

        private double GetAxisXFontSize()
        {
            return axesX.Count > 0 && axesX[0].AxisLabels != null ? axesX[0].AxisLabels.FontSize : 10;
        }

        private Brush GetSeriesBrush(DataSeries s, int index)
        {
            return s.Color ?? GetSetBrush(index);
        }

        private Brush GetPointBrush(DataSeries s, int index)
        {
            return GetSetBrush(index);
        }

        private Brush GetSetBrush(int index)
        {
            foreach (ColorSet set in colorSets)
            {
                if (set.Id == ColorSet && set.Brushes.Count > 0)
                {
                    return set.Brushes[index % set.Brushes.Count];
                }
            }
            return DefaultBrushes[index % DefaultBrushes.Length];
        }

        private static Pen GetBorderPen(DataSeries s)
        {
            return s.BorderColor != null && s.BorderThickness.Left > 0 ? new Pen(s.BorderColor, s.BorderThickness.Left) : null;
        }

        private FormattedText CreateText(string text, double size, Brush brush)
        {
            return new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                size > 0 ? size : 10, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Point position = e.GetPosition(this);
            foreach (KeyValuePair<Geometry, KeyValuePair<DataSeries, DataPoint>> area in hitAreas)
            {
                if (area.Key.FillContains(position))
                {
                    area.Value.Key.RaiseMouseLeftButtonUp(area.Value.Value, e);
                    InvalidateVisual();
                    break;
                }
            }
        }
    }
}
