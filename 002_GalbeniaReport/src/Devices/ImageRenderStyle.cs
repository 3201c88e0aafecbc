namespace Galbenia.Report.Devices
{
    /// <summary>
    /// 图像适应大小方式
    /// </summary>
    /// <remarks>打印服务按数值接收(Image)</remarks>
    public enum ImageRenderStyle
    {
        /// <summary>
        /// 拉伸填满
        /// </summary>
        FullExpand = 0,
        /// <summary>
        /// 居中，原始大小
        /// </summary>
        Center = 1,
        /// <summary>
        /// 按比例缩放
        /// </summary>
        FixedScaleExpand = 2
    }
}
