/*
 * Numbers the element kinds. Each member carries an explicit value from 0 to 8, so its number does
 * not depend on member order.
 */
namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 报表元素类型，名称即元素类名(Galbenia.Report.Elements 下)，按名称创建元素
    /// </summary>
    /// <remarks>编辑器配置默认允许数值 0 到 8 的全部类型</remarks>
    public enum ReportElementType
    {
        TextElement = 0,
        TableElement = 1,
        LineElement = 2,
        RectangleElement = 3,
        EllipseElement = 4,
        TriangleElement = 5,
        ImageElement = 6,
        BarCodeElement = 7,
        ChartElement = 8
    }
}
