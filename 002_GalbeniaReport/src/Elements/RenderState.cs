namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 设备的绘制状态
    /// </summary>
    public enum RenderState
    {
        /// <summary>
        /// 设计(编辑器中的控件)
        /// </summary>
        Design,
        /// <summary>
        /// 设计页面
        /// </summary>
        DesignPage,
        /// <summary>
        /// 预览
        /// </summary>
        Preview,
        /// <summary>
        /// 打印
        /// </summary>
        Print
    }
}
