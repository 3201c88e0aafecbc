// Stand-in for Silverlight's System.Windows.Browser.BrowserInformation: what the page knows of
// the browser. The stand-in host is no real browser and says so in its user agent.
namespace System.Windows.Browser
{
    public sealed class BrowserInformation
    {
        internal BrowserInformation()
        {
        }

        public string UserAgent
        {
            get { return "Mozilla/5.0 (compatible; Galbenia stand-in host)"; }
        }

        public string Name
        {
            get { return "Galbenia stand-in host"; }
        }
    }
}
