/*
 * Hook called with event data after the print button drop-down.
 */
namespace Galbenia.Windows.Controls
{
    public interface IPrintButtonAfterReportInterceptor
    {
        void DoAfterDropDown(PrintButtonReportInterceptorAfterDropDownEventArgs e);
    }
}
