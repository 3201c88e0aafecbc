/*
 * Declares a settable report field name and visibility flag, plus read-only report text.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 可输出到报表的控件
    /// </summary>
    public interface IReportControl {
        string ReportField { get; set; }

        bool ReportVisible { get; set; }

        string ReportText { get; }
    }
}
