// Stand-in for Silverlight's System.Windows.Browser.HtmlPage (the browser host is not
// available here): the page's window, through which script objects are created, and the page's
// document, which gives the page's address.
namespace System.Windows.Browser
{
    public static partial class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();
        private static readonly HtmlDocument document = new HtmlDocument();

        public static HtmlWindow Window
        {
            get { return window; }
        }

        public static HtmlDocument Document
        {
            get { return document; }
        }
    }
}
