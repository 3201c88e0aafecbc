/*
 * Shows the limits of a band divider drag in a DragArealinePopup while the line is moved up or
 * down. The constructor stores the mouse-down Y and how far the line may travel up (YNumUp) and
 * down (YNumDown). Both mouse handlers do nothing until the owner sets Visibled to true. Each move
 * measures the offset from the press point in grid coordinates and refuses offsets past either
 * limit. An accepted move places a full-width Border on the canvas at the new height and updates
 * the popup's range and value; release removes the Border again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;
using System.Windows.Controls;
using Galbenia.Report.Controls.CustomEvent;
using System.Windows.Input;
using System.Windows;
namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 繁殖的控件
    /// </summary>
    class DragXLine
    {
        #region FieldDefinition
        /// <summary>
        /// Gate for both mouse handlers; it starts false, so a new instance ignores input until
        /// Visibled is set.
        /// </summary>
        private bool visibled;
        private Grid grid;
        private Canvas canvas;
        private Line line;
        /// <summary>
        /// Pixel distance the line may move upward from its start; it is also the popup's initial
        /// minimum.
        /// </summary>
        private double YNumUp;
        private double YNumDown;
        /// <summary>
        /// Mouse-down Y in the grid's coordinates; every offset is measured from this fixed point,
        /// so an offset is the total distance since the press, not the step since the last move.
        /// </summary>
        private double mouseLeftDownY;

        /// <summary>
        /// Full-width marker that follows the drag; it is on the canvas only between an accepted
        /// move and the next release.
        /// </summary>
        private Border border;
        #endregion

        private DragArealinePopup dragArealinePopup;
        public DragXLine(Line line, Point p, double _YNumUp, double _YNumDown, Grid _grid, Canvas _canvas)
        {
            visibled = false;
            grid = _grid;
            canvas = _canvas;
            this.line = line;
            mouseLeftDownY = p.Y;
            this.YNumUp = _YNumUp;
            this.YNumDown = _YNumDown;

            border = new Border();
            border.Width = _canvas.Width;
            dragArealinePopup = new DragArealinePopup(grid, canvas, line);
            dragArealinePopup.SetMinAndMaxValue(YNumUp, YNumDown);
        }
        #region Property
        public bool Visibled
        {
            get { return visibled; }
            set { visibled = value; }
        }
        #endregion
        /// <summary>
        /// 放开鼠标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        internal void line_MouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            // A release with no accepted move finds no marker and does nothing. A null args value,
            // as from a call in code, removes the marker without showing the popup.
            if (!visibled) return;
            if (canvas.Children.Contains(border))
            {
                canvas.Children.Remove(border);
                if(args!=null)
                    dragArealinePopup.Show();
            }
        }

        internal void dragLine_MouseMove(object sender, MouseEventArgs args)
        {
        
            if (!visibled) return;
            // Example: a press at Y 200 and the pointer now at 230 give an offset of 30, which is
            // a downward move.
            double movePointY = args.GetPosition(grid).Y - mouseLeftDownY;
            if (!CheckMoveAreaIsFit(movePointY)) return;
            if(!canvas.Children.Contains(border)) canvas.Children.Add(border);
            Canvas.SetLeft(border, 0);
            Canvas.SetTop(border, line.Y1 + movePointY);
            // A downward move sets the popup range to offset..YNumDown and shows the new absolute
            // Y. An upward move sets IsOverRange and shows YNumDown minus the negative offset, so
            // YNumDown 100 and offset -20 show 120.
            if (movePointY > 0)
            {
                dragArealinePopup.IsOverRange = false;
                dragArealinePopup.SetMinAndMaxValue(movePointY, YNumDown);
                dragArealinePopup.SetValue(line.Y1 + movePointY);
            }
            else
            {
                dragArealinePopup.IsOverRange = true;
                dragArealinePopup.SetMinAndMaxValue(YNumUp, movePointY);
                dragArealinePopup.SetValue(YNumDown - movePointY);
            }
            if (!dragArealinePopup.IsOpen) dragArealinePopup.Open();
            dragArealinePopup.MarkLocation = new Point(0, line.Y1 + movePointY);
        }

        /// <summary>
        /// 检查拖动区域线是否合法
        /// </summary>
        /// <param name="movePointY">鼠标移动偏离值</param>
        /// <returns></returns>
        private bool CheckMoveAreaIsFit(double movePointY)
        {
            // An offset must stay at least 1 pixel short of its limit: with YNumDown 50, 49 passes
            // and 49.5 fails. An offset of 0 counts as downward.
            if (movePointY >= 0)
            {
                if (movePointY > YNumDown - 1) return false;//何时不能大于
            }
            else
            {
                if (-movePointY > YNumUp - 1) return false;//负值能超过
            }
            return true;
        }

        /// <summary>
        /// 改变区域移动完成事件
        /// </summary>
        public event DragAreaLineChangeBandsEventHandler DragAreaLineChangeBands;

        public event RecordOperateEventHandler RecordOperate = null;
        public event SaveControlsIntoBandEventHandler SaveControlsIntoBand = null;


        /// <summary>
        /// 改变区域大小
        /// </summary>
        /// <param name="_upHeight"></param>
        /// <param name="_downHeight"></param>
        private void ChangeBands(double _upHeight,double _downHeight,double _y)
        {
            // The new Line only carries the position to DragAreaLineChangeBands listeners; it is
            // not added to the canvas.
            System.Windows.Shapes.Line tempLine = new System.Windows.Shapes.Line();
            tempLine.X1 = 0;
            tempLine.Y1 = _y;
            tempLine.X2 = canvas.Width;
            tempLine.Y2 = _y;
            tempLine.StrokeThickness = 1;
          
            if (DragAreaLineChangeBands != null) DragAreaLineChangeBands(this, new DragAreaLineChangeBandsEventArgs(tempLine, _y));//通知完成此线段的区的变更改变
        }
    }
}
