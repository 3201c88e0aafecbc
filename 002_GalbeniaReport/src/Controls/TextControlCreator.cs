/*
 * Supplies the creator for text report controls by setting the element type to TextElement and the
 * display name to the Chinese word for text.
 */
using Galbenia.Report.Elements;
using System.Windows.Controls;
using Galbenia.Report.Kernel;
using Galbenia.Report.Common;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 文本控件的创建者
    /// </summary>
    public class TextControlCreator : ReportControlCreator
    {
        public TextControlCreator()
        {
            this.ReportElementType = ReportElementType.TextElement;
            this.Name = "文本";
        }
    }
}
