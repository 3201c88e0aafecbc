using System.Windows;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 报表编辑器中允许放置控件的区域
    /// </summary>
    interface IReportEditorArea
    {
        /// <summary>
        /// 绘制区域
        /// </summary>
        void Render();

        /// <summary>
        /// 检查位置为 point、大小为 size（像素）的控件能否拖入
        /// </summary>
        bool CheckAllowDragIn(Point point, Size size);

        /// <summary>
        /// 检查已选择的控件能否拖入
        /// </summary>
        bool CheckAllowDragIn(ReportControlCollection selectedControls);

        /// <summary>
        /// 清除区域
        /// </summary>
        void Clear();
    }
}
