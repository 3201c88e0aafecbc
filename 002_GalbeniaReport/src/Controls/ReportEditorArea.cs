/*
 * Composite of editor areas drawn on one canvas. It forwards Render and Clear to every area it
 * holds. Drag-in checks ask the areas in insertion order and stop at the first that accepts. One
 * rectangle area can be remembered as the detail area when it is added. After Clear the list is
 * empty, so Render draws nothing until areas are added again.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace Galbenia.Report.Controls
{
    class ReportEditorArea : IReportEditorArea
    {
        /// <summary>
        /// 存储所有ReportEditorArea区域。使用时采用迭代器
        /// </summary>
        private IList<IReportEditorArea> areas = new List<IReportEditorArea>();
        /// <summary>
        /// 所在的画布
        /// </summary>
        private Canvas canvas;
        /// <summary>
        /// 明细区域
        /// </summary>
        private ReportEditorRectangleArea detailArea;

        public ReportEditorRectangleArea DetailArea
        {
            get { return detailArea; }
        }
        /// <param name="canvas">绘制的容器</param>
        public ReportEditorArea(Canvas canvas)
        {
            this.canvas = canvas;
        }
        /// <summary>
        /// 绘制所有区域
        /// </summary>
        public void Render()
        {
            foreach (IReportEditorArea area in areas)
            {
                area.Render();
            }
        }

        #region IReportEditorArea 成员
        /// <summary>
        /// 检查能否拖入
        /// </summary>
        public bool CheckAllowDragIn(Point point, Size size)
        {
            // Returns true as soon as any area accepts the point. With no areas, the result is
            // false.
            foreach (IReportEditorArea area in areas)
            {
                if (area.CheckAllowDragIn(point, size))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查能否拖入
        /// </summary>
        public bool CheckAllowDragIn(ReportControlCollection selectedControls)
        {
            // Each area judges the whole selection on its own; areas are never combined. A
            // rectangle area accepts only if every control's position lies inside that one
            // rectangle.
            foreach (IReportEditorArea area in areas)
            {
                if (area.CheckAllowDragIn(selectedControls))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// The detail area is recorded only when the flag is set and the area is a
        /// ReportEditorRectangleArea. Either way the area is added to the list. A later detail area
        /// replaces the earlier reference.
        /// </summary>
        public void AddArea(IReportEditorArea area,bool isDetailArea)
        {
            if (isDetailArea)
            {
                if (area is ReportEditorRectangleArea)
                {
                    this.detailArea = area as ReportEditorRectangleArea;
                }

            }
            this.AddArea(area);
        }
        public void AddArea(IReportEditorArea area)
        {
            areas.Add(area);
        }
        private void AddArea(Point Point, Size size)
        {
            ReportEditorRectangleArea rectangleArea = new ReportEditorRectangleArea(this.canvas);
            areas.Add(rectangleArea);
        }

        /// <summary>
        /// 清除所有区域
        /// </summary>
        public void Clear()
        {
            // Each area removes its own drawing from the canvas before the list and the detail
            // reference are dropped.
            foreach (IReportEditorArea area in areas)
            {
                area.Clear();
            }
            this.detailArea = null;
            areas.Clear();
        }
    }
}
