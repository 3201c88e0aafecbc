/*
 * Three vertical positions with explicit values 0, 1 and 2.
 */
namespace Galbenia.Report.Devices
{
    /// <summary>
    /// 文字的垂直对齐方式，按数值交给打印服务(SetTextAlign)
    /// </summary>
    public enum TextVertAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2
    }
}
