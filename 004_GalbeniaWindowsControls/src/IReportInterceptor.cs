/*
 * Hook that receives event data before a report is printed.
 */
namespace Galbenia.Windows.Controls
{
    public interface IReportInterceptor
    {
        void DoBeforePrint(ReportInterceptorBeforePrintEventArgs e);
    }
}
