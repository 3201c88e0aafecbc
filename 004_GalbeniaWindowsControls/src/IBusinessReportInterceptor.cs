/*
 * Business hooks called with separate event data for three cases: no report, checking a report,
 * and after a report.
 */
namespace Galbenia.Windows.Controls
{
    public interface IBusinessReportInterceptor
    {
        void DoNoReport(BusinessReportInterceptorNoReportEventArgs e);
        void DoCheckReport(BusinessReportInterceptorCheckReportEventArgs e);
        void DoAfterReport(BusinessReportInterceptorAfterReportEventArgs e);
    }
}
