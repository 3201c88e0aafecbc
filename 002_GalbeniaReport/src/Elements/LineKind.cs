/*
 * Names five line patterns with consecutive values 0 through 4, from solid to double-dot.
 */
namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 线形：实线,虚线,点线,点划线,双点划线
    /// </summary>
    /// <remarks>打印服务按数值接收线形(SetLineStyle)，数值不可更改</remarks>
    public enum LineKind
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4
    }
}
