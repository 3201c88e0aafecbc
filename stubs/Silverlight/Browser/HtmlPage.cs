// Stand-in for Silverlight's System.Windows.Browser.HtmlPage (the browser host is not
// available here): the page's window, through which script objects are created.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();

        public static HtmlWindow Window
        {
            get { return window; }
        }
    }
}
