/*
 * Lets the user drag a horizontal band divider up or down. The constructor draws a grey copy of
 * the line at the mouse Y and hooks its mouse events; the original line stays where it is until
 * release. Each move shifts the copy by the distance moved since the last accepted move and
 * refuses positions outside [top, bottom]. On release the final Y is sent through
 * DragAreaLineChangeBands and copied onto the original line, and the copy is removed.
 * RecordOperate and then SaveControlsIntoBand are raised after that. All three events are invoked
 * without a null check, so each needs a subscriber before release.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Galbenia.Report.Controls.CustomEvent;
using Galbenia.Windows.Common;

namespace Galbenia.Report.Controls
{
    internal class DragXLine
    {
        private DragAreaLineChangeBandsEventHandler DragAreaLineChangeBandsEvent;
        public event DragAreaLineChangeBandsEventHandler DragAreaLineChangeBands
        {
            add { DragAreaLineChangeBandsEvent += value; }
            remove { DragAreaLineChangeBandsEvent -= value; }
        }

        private RecordOperateEventHandler RecordOperateEvent;
        public event RecordOperateEventHandler RecordOperate
        {
            add { RecordOperateEvent += value; }
            remove { RecordOperateEvent -= value; }
        }

        private SaveControlsIntoBandEventHandler SaveControlsIntoBandEvent;
        public event SaveControlsIntoBandEventHandler SaveControlsIntoBand
        {
            add { SaveControlsIntoBandEvent += value; }
            remove { SaveControlsIntoBandEvent -= value; }
        }

        private double top = 0;
        private double bottom = 0;
        private Line dragLine = new Line();
        private Line line = null;
        private Canvas parentCanvas = null;
        private Grid parentGrid = null;
        /// <summary>
        /// Pointer position of the last accepted move in grid coordinates; offsets are measured
        /// from here, so each one is a step and not a total.
        /// </summary>
        private Point mousePoint = new Point();
        /// <summary>
        /// Mouse-down position, kept only so release can tell whether the copy ever moved.
        /// </summary>
        private Point startMousePoint = new Point();


        private bool visibled = new bool();
        public bool Visibled
        {
            get { return visibled; }
            set { visibled = value; }
        }


        public DragXLine(Line line, Point mousePoint, double topRowHeight, double bottomRowHeight, Grid grid, Canvas canvas)
        {
            this.mousePoint = mousePoint;
            startMousePoint = mousePoint;
            // The bounds keep the copy 20 pixels inside the rows on each side. Example: line Y2
            // 300 with rows of 100 and 80 gives top 220 and bottom 360.
            top = line.Y2 - topRowHeight + 20;
            bottom = line.Y2 + bottomRowHeight - 20;
            dragLine.StrokeThickness = 1;
            dragLine.Stroke = ColorUtils.CreateSolidColorBrush("#cdcdcd");
            dragLine.X1 = 0d;
            dragLine.X2 = canvas.Width;
            dragLine.X1 = line.X1;
            dragLine.X2 = line.X2;
            // The copy sits half a pixel above the pointer; the release check adds the 0.5 back
            // before comparing with the press point.
            dragLine.Y1 = mousePoint.Y - 0.5;
            dragLine.Y2 = mousePoint.Y - 0.5;
            dragLine.Margin = line.Margin;
            dragLine.MouseEnter += new MouseEventHandler(dragLine_MouseEnter);
            dragLine.MouseMove += new MouseEventHandler(dragLine_MouseMove);
            dragLine.MouseLeftButtonUp += new MouseButtonEventHandler(line_MouseLeftButtonUp);
            // The copy stays on the canvas from construction until line_MouseLeftButtonUp removes
            // it.
            canvas.Children.Add(dragLine);

            this.line = line;
            this.parentCanvas = canvas;
            this.parentGrid = grid;
            Visibled = true;
        }

        internal void dragLine_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Line)sender).Cursor = Cursors.SizeNS;
        }

        internal void line_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The values are equal only if no move was accepted. In that case the copy takes the
            // original line's Y1, so listeners receive an unchanged position.
            if (startMousePoint.Y == dragLine.Y1 + 0.5)//Y轴方向没有拖动过
                dragLine.Y2 = dragLine.Y1 = line.Y1;
            // Listeners run before line.Y1 and Y2 change, so they can still read the old position
            // from the line.
            DragAreaLineChangeBandsEvent(null, new DragAreaLineChangeBandsEventArgs(line, dragLine.Y1));
            line.Y1 = dragLine.Y1;
            line.Y2 = dragLine.Y1;
            line.StrokeDashArray = new DoubleCollection();
            parentCanvas.Children.Remove(dragLine);
            Visibled = false;
            // RecordOperate runs before SaveControlsIntoBand; both get null arguments.
            RecordOperateEvent(null, null);
            SaveControlsIntoBandEvent(null, null);
            line.Cursor = Cursors.Arrow;
            parentGrid.Cursor = Cursors.Arrow;
        }

        internal void dragLine_MouseMove(object sender, MouseEventArgs e)
        {
            double offsetY = e.GetPosition(parentGrid).Y - mousePoint.Y;
            double y = dragLine.Y1 + offsetY;
            // A refused move leaves mousePoint unchanged, so the next offset still includes the
            // refused distance.
            if (!EnableMove(y))
            {
                return;
            }
            dragLine.Y1 = y;
            dragLine.Y2 = dragLine.Y1;
            mousePoint = e.GetPosition(parentGrid);
        }


        private bool EnableMove(double Y)
        {
            // Both bounds are inclusive: a Y equal to top or bottom is accepted.
            if (Y > bottom || Y < top)
            {
                return false;
            }
            return true;
        }
    }
}
