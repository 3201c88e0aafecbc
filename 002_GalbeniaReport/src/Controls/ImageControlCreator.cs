/*
 * Registers image elements with the designer by setting the element type to ImageElement and the
 * creator's display name; everything else comes from ReportControlCreator.
 */
using System.Windows.Controls;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Report.Themes;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.Controls
{
    public class ImageControlCreator : ReportControlCreator
    {

        public ImageControlCreator()
        {
            this.ReportElementType = ReportElementType.ImageElement;
            this.Name = "图片";
        }

    }
}
