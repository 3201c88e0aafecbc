/*
 * Hook called with event data before the print button drop-down.
 */
namespace Galbenia.Windows.Controls
{
    public interface IPrintButtonReportInterceptor
    {
        void DoBeforeDropDown(PrintButtonReportInterceptorBeforeDropDownEventArgs e);
    }
}
