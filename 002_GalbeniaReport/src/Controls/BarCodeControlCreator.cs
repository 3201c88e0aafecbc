/*
 * Sets up the report control creator for bar codes by setting its element type to BarCodeElement
 * and its display name to 条形码.
 */
using Galbenia.Report.Controls;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 条形码的创建器
    /// </summary>
    public class BarCodeControlCreator : ReportControlCreator
    {
        public BarCodeControlCreator()
        {
            ReportElementType = ReportElementType.BarCodeElement;
            Name = "条形码";
        }
    }
}
