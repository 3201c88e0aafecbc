/*
 * Tracks one column of an XWTable during drag resizing by holding the column's start point and
 * width. It draws two vertical divider lines on the table's Canvas at the column's left and right
 * edges. The lines are created through the table's CreateLine on the first draw and only moved on
 * later draws. Clear removes them from the Canvas and nulls them, so the next draw adds fresh
 * ones. Set StartPoint and Width before drawing, since both line positions are computed from them.
 */
namespace Galbenia.Windows.Controls
{
    using Galbenia.Windows.Common;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Shapes;

    /// <summary>
    /// 拖动系统支持类
    /// </summary>
    public class XWTableColumn
    {
        #region Drag Support
        /// <summary>
        /// The owning table is set once in the constructor, and its Canvas receives the divider
        /// lines.
        /// </summary>
        private XWTable table;
        private Line leftLine;
        private Line rightLine;
        #region 为了调整所添加
        private Point startPoint; // 列的起始位置
        /// <summary>
        /// Backing store for Width, which can only be set from inside this assembly.
        /// </summary>
        private double pd;

        #endregion
        public XWTableColumn(XWTable table)
        {
            // A null owner is rejected up front, so every later Canvas access through OwnnerTable
            // has a table.
            if (table == null)
                throw new InvalidOperationException("XWTableColumn's OwnnerTable can't set NULL!");
            this.table = table;
        }

        /// <summary>
        /// 清除所有相关对象
        /// <remarks>注：必须要清除Canvas中相关对象，否则就会出现数据重复问题</remarks>
        /// </summary>
        public void Clear()
        {
            if (leftLine != null) { this.OwnnerTable.Canvas.Children.Remove(leftLine); leftLine = null; }
            if (rightLine != null) { this.OwnnerTable.Canvas.Children.Remove(rightLine); rightLine = null; }
        }

        /// <summary>
        /// 当前列的所有者表格对象
        /// </summary>
        public XWTable OwnnerTable
        {
            get
            {
                if (this.table == null)
                    throw new InvalidOperationException("XWTableColumn's OwnnerTable is't Init!"); // 检查
                return this.table;
            }
        }
        #endregion

        public Point StartPoint
        {
            get { return startPoint; }
            set { startPoint = value; }
        }

       

        /// <summary>
        /// 初始化左侧分割线对象，确保左右线已经绘制在表格对象容器组件相应的位置上
        /// </summary>
        public void DrawLeftLine()
        {
            Canvas c = this.OwnnerTable.Canvas;
            // The line is created and added to the canvas only when none is present. Later calls just move it, so
            // repeated drags do not stack extra lines.
            if (leftLine == null)
            {
                leftLine = this.OwnnerTable.CreateLine();
                this.OwnnerTable.Canvas.Children.Add(leftLine);
            }
            leftLine.X1 = StartPoint.X;
            leftLine.Y1 = StartPoint.Y;
            leftLine.X2 = StartPoint.X;
            leftLine.Y2 = StartPoint.Y + this.OwnnerTable.Canvas.Height;//取该表格的最高值 
        }

        /// <summary>
        /// 初始化右侧分割线对象，确保左右线已经绘制在表格对象容器组件相应的位置上
        /// </summary>
        public void DrawRightLine() 
        {
            Canvas c = this.OwnnerTable.Canvas;
            if (rightLine == null)
            {
                rightLine = this.OwnnerTable.CreateLine();

                this.OwnnerTable.Canvas.Children.Add(rightLine);
            }
            // The right edge is the start plus the width, for example X 100 with Width 80 puts the
            // line at x 180.
            rightLine.X1 = StartPoint.X + this.Width;
            rightLine.Y1 = StartPoint.Y;
            rightLine.X2 = rightLine.X1;
            // The line runs downward from the start by the full canvas height, for example Y 20
            // with Height 300 spans 20 to 320.
            rightLine.Y2 = StartPoint.Y + this.OwnnerTable.Canvas.Height;
        }

        /// <summary>
        /// 当前列的宽度
        /// </summary>
        public double Width { get => pd; internal set => pd=value; }
    }
}
