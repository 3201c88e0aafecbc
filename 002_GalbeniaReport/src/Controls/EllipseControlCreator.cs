/*
 * Sets up the report control creator for ellipses by setting its element type to EllipseElement
 * and its display name to 椭圆.
 */
using Galbenia.Report.Controls;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 椭圆的创建器，椭圆的名字，类型
    /// </summary>
    public class EllipseControlCreator : ReportControlCreator
    {
        public EllipseControlCreator()
        {
            ReportElementType = ReportElementType.EllipseElement;
            Name = "椭圆";
        }
    }
}
