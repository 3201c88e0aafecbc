/*
 * Draws a millimetre ruler as a templated control. When the template is applied, the LayoutRoot
 * grid is cleared and refilled with tick lines and number labels along one axis, and then a red
 * marker line is added on top. LayoutDirection, MaxScaleX and OffSet are read only while the ticks
 * are built, so they must be set before the template is applied. Afterwards, SetCoordinateLine
 * moves the marker line to a position the caller supplies, drawing it across the ruler's
 * thickness.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Galbenia.Report.Devices;
using Galbenia.Windows.Common;

namespace Galbenia.Report.Controls
{
    public class Ruler : Control
    {
        /// <summary>
        /// The ruler's thickness in either direction, which is also the length of the marker line.
        /// </summary>
        private const double rulerHeight = 18;
        private const double mouseLineThickness = 0.5;
        LayoutDirection layoutDirection;
        private Grid grid;
        Screen screen = new Screen();
        private int maxScaleX = 1000;
        /// <summary>
        /// Sets the first label's value times ten. Each built tick adds one, and the value is kept
        /// afterwards, so a later rebuild continues counting from where the last one stopped.
        /// </summary>
        private int offSet = 0;
        Line mouseLine = new Line();

        public Ruler()
        {
            this.DefaultStyleKey = typeof(Ruler);
        }

        /// <summary>
        /// 标尺的方向
        /// </summary>
        public LayoutDirection LayoutDirection
        {
            get { return layoutDirection; }
            set { layoutDirection = value; }
        }

        /// <summary>
        /// 尺子的最大长度，毫米单位
        /// </summary>
        public int MaxScaleX
        {
            get { return maxScaleX; }
            set { maxScaleX = value; }
        }


        public int OffSet
        {
            get { return offSet; }
            set { offSet = value; }
        }

        public override void OnApplyTemplate()
        {
            // The template must contain a Grid named LayoutRoot, and everything drawn earlier is
            // replaced on each call.
            grid = (Grid)this.GetTemplateChild("LayoutRoot");
            grid.Children.Clear();
            // Only Horz gives a horizontal ruler, and any other value builds a vertical one.
            if (layoutDirection == LayoutDirection.Horz) CreateHorizontalRuler();
            else CreateVerticalRuler();
            mouseLine.StrokeThickness = mouseLineThickness;
            mouseLine.Stroke = ColorUtils.CreateSolidColorBrush("red");
            // An element can have only one parent, so the reused marker line is detached from an
            // earlier template's grid before it is added here. Because it is added last, it draws
            // above the ticks.
            Panel oldParent = mouseLine.Parent as Panel;
            if (oldParent != null) oldParent.Children.Remove(mouseLine);
            grid.Children.Add(mouseLine);
        }

        private void CreateHorizontalRuler()
        {
            grid.Height = rulerHeight;
            // The grid's length is maxScaleX converted by the screen, plus 10.
            grid.Width = screen.MMToXPixie(maxScaleX) + 10;
            grid.VerticalAlignment = VerticalAlignment.Top;
            grid.HorizontalAlignment = HorizontalAlignment.Left;
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            grid.Children.Add(panel);
            Canvas canvasScale = new Canvas();
            panel.Children.Add(canvasScale);
            int count = this.maxScaleX;
            double stepWidth = 3.7795275590551185;
            // Starting one step below zero puts the first tick at 0 and tick i at i times
            // stepWidth.
            double accumulateWidth = -3.7795275590551185;
            for (int i = 0; i < count; i++)
            {
                Line line = new Line();
                line.Stroke = ColorUtils.CreateSolidColorBrush("Black");
                line.X1 = accumulateWidth + stepWidth;
                accumulateWidth += stepWidth;
                line.X2 = line.X1;
                line.Y1 = 0;
                // Every tenth tick is long and labelled, other even ticks are short, and odd ticks
                // keep Y2 at its default of 0, which gives zero-length lines. The label is
                // offSet/10 by integer division: starting from offSet 0, tick 0 reads "0" and tick
                // 10 reads "1", while starting from 25, tick 0 reads "2".
                if (i % 10 == 0)
                {
                    line.StrokeThickness = 2;
                    line.Y2 = 16;
                    TextBlock textBlock = new TextBlock();
                    textBlock.FontSize = 8;
                    textBlock.Text = (offSet / 10).ToString();
                    Canvas.SetLeft(textBlock, line.X1+3);
                    Canvas.SetTop(textBlock, 7.0);
                    canvasScale.Children.Add(textBlock);
                }
                else if (i % 2 == 0)
                {
                    line.StrokeThickness = 1;
                    line.Y2 = 5;
                }
                canvasScale.Children.Add(line);
                offSet++;
            }
        }

        private void CreateVerticalRuler()
        {
            // This mirrors the horizontal build with the axes swapped: ticks run down from the
            // top, and labels sit 7 in from the left edge, just below their tick.
            grid.Height = screen.MMToYPixie(maxScaleX) + 10;
            grid.Width = rulerHeight;
            grid.HorizontalAlignment = HorizontalAlignment.Left;
            grid.VerticalAlignment = VerticalAlignment.Top;
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Vertical;
            grid.Children.Add(panel);
            Canvas canvasScale = new Canvas();
            panel.Children.Add(canvasScale);
            int count = this.maxScaleX;
            double stepWidth = 3.7795275590551185;
            double accumulateWidth = -3.7795275590551185;
            for (int i = 0; i < count; i++)
            {
                Line line = new Line();
                line.Stroke = ColorUtils.CreateSolidColorBrush("Black");
                line.X1 = 0;
                line.Y1 = accumulateWidth + stepWidth;
                accumulateWidth += stepWidth;
                line.Y2 = line.Y1;
                if (i % 10 == 0)
                {
                    line.StrokeThickness = 2;
                    line.X2 = 16;
                    TextBlock textBlock = new TextBlock();
                    textBlock.FontSize = 8;
                    textBlock.Text = (offSet / 10).ToString();
                    Canvas.SetLeft(textBlock, 7);
                    Canvas.SetTop(textBlock, line.Y1 + 2);
                    canvasScale.Children.Add(textBlock);
                }
                else if (i % 2 == 0)
                {
                    line.StrokeThickness = 1;
                    line.X2 = 5;
                }
                canvasScale.Children.Add(line);
                offSet++;
            }
        }

        /// <summary>
        /// For Vert, a horizontal line is drawn across the full ruler width at the given height.
        /// Any other direction gets a vertical line at the given x, spanning the full ruler height.
        /// </summary>
        public void SetCoordinateLine(double coordinate)
        {
            if (layoutDirection == LayoutDirection.Vert)
            {
                mouseLine.X1 = 0;
                mouseLine.X2 = Ruler.rulerHeight;
                mouseLine.Y1 = coordinate;
                mouseLine.Y2 = coordinate;
            }
            else
            {
                mouseLine.X1 = coordinate;
                mouseLine.X2 = coordinate;
                mouseLine.Y1 = 0;
                mouseLine.Y2 = rulerHeight;
            }
        }
    }
}
