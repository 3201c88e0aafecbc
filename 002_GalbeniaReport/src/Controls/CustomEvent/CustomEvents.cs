using System;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Controls.CustomEvent
{
    #region HandleStep
    /// <summary>
    /// HandleStepDoEnable事件参数
    /// </summary>
    public class HandleStepDoEnableEventArgs:EventArgs
    {
    }
    #endregion
    #region TableToolStrip
    /// <summary> 
    /// 拖动选择矩形后改变工具事件参数 
    /// </summary>
    public class DragSelectRectangleInTableChangeToolEventArgs:EventArgs
    {
    }
    #endregion 
    
}
