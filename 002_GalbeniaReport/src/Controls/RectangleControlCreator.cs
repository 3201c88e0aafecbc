/*
 * Describes one report control kind: the constructor sets the element type to RectangleElement and
 * a display name.
 */
using System.Windows;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Controls
{
    public class RectangleControlCreator : ReportControlCreator
    {
        public RectangleControlCreator()
        {
            ReportElementType = ReportElementType.RectangleElement;
            Name = "矩形框";
        }

    }
}
