using System;

namespace Galbenia.Report.Controls.CustomEvent
{
    #region HandleStep
    /// <summary>
    /// 撤消或重做后重新载入报表的事件处理程序
    /// </summary>
    public delegate void ReDoReportEventHandler(object sender, ReDoReportEventArgs e);

    /// <summary>
    /// 撤消、重做状态改变的事件处理程序
    /// </summary>
    public delegate void DoStateChangeEventHandler(object sender, HandleStepDoEnableEventArgs e);
    #endregion

    #region DragXLine
    /// <summary>
    /// 拖动区域线改变区域的事件处理程序
    /// </summary>
    public delegate void DragAreaLineChangeBandsEventHandler(object sender, DragAreaLineChangeBandsEventArgs e);

    /// <summary>
    /// 记录操作的事件处理程序
    /// </summary>
    public delegate void RecordOperateEventHandler(object sender, RecordOperateEventArgs e);

    /// <summary>
    /// 保存区和控件引用关系的事件处理程序
    /// </summary>
    public delegate void SaveControlsIntoBandEventHandler(object sender, SaveControlsIntoBandEventArgs e);
    #endregion

    #region TableControl
    /// <summary>
    /// 表格点击的事件处理程序
    /// </summary>
    public delegate void TableClickEventHandler(object sender, ToolBarStyleChangeEventArgs e);
    #endregion

    #region TableToolStrip
    /// <summary>
    /// 拖动选择矩形后改变工具的事件处理程序
    /// </summary>
    public delegate void DragSelectRectangleInTableChangeToolEventHandler(object sender, DragSelectRectangleInTableChangeToolEventArgs e);
    #endregion
}
