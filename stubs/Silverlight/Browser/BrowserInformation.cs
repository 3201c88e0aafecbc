// Stand-in for Silverlight's System.Windows.Browser.BrowserInformation: what the page knows of
// the browser. The stand-in page offers ActiveXObject and <object classid> controls, so it
// answers as the browser that hosts ActiveX controls: Internet Explorer on 32-bit Windows (the
// agent names neither Win64 nor WOW64).
namespace System.Windows.Browser
{
    public sealed class BrowserInformation
    {
        internal BrowserInformation()
        {
        }

        public string UserAgent
        {
            get { return "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0)"; }
        }
    }
}
