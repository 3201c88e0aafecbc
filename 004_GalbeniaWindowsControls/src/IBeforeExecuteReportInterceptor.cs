/*
 * Hook that receives event data before a report is executed.
 */
namespace Galbenia.Windows.Controls
{
    public interface IBeforeExecuteReportInterceptor
    {
        void DoBeforeExecute(ReportInterceptorBeforeExecuteEventArgs e);
    }
}
