/*
 * Named list type for report elements, adding nothing to List behavior.
 */
namespace Galbenia.Report.Elements
{
    public class ReportElementCollection : System.Collections.Generic.List<ReportElement>
    {
        public ReportElementCollection()
        {
        }
    }
}
