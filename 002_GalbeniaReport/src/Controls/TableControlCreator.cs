/*
 * Preset creator fixed to TableElement, so the inherited CreateControl builds a table.
 */
namespace Galbenia.Report.Controls
{
    public class TableControlCreator : ReportControlCreator
    {
        public TableControlCreator()
        {
            this.ReportElementType = ReportElementType.TableElement;
            Name = "表格";
        }
    }
}
