/*
 * Creator for line elements that sets the element type to LineElement and the display name to 线条.
 */
namespace Galbenia.Report.Controls
{
    public class LineControlCreator : ReportControlCreator
    {
        public LineControlCreator()
        {
            base.ReportElementType = ReportElementType.LineElement;
            Name = "线条";
        }
    }
}
