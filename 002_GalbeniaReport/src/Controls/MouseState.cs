namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 报表编辑器的鼠标状态
    /// </summary>
    internal enum MouseState
    {
        /// <summary>空闲</summary>
        None,
        /// <summary>鼠标在区域线上</summary>
        OverLine,
        /// <summary>拖动区域线</summary>
        DragLine,
        /// <summary>拖动选择矩形</summary>
        DragRectangle,
        /// <summary>拖动报表控件</summary>
        DragReportControl,
        /// <summary>拖动表格线</summary>
        DragTableLine,
        /// <summary>拖动绿线</summary>
        DragGreenLine,
        /// <summary>编辑表格单元格</summary>
        EditTableCell,
        /// <summary>选择整个表格</summary>
        SelectTable
    }

    /// <summary>
    /// 设置编辑器的鼠标状态
    /// </summary>
    internal delegate void SetReportMouseState(MouseState mouseState);

    /// <summary>
    /// 获取编辑器的鼠标状态
    /// </summary>
    internal delegate MouseState GetReportMouseState();
}
