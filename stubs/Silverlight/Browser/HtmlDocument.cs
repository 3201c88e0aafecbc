// Stand-in for Silverlight's System.Windows.Browser.HtmlDocument (the browser page that holds
// the plug-in). The page's address, DocumentUri, is the setting GALBENIA_SITE_URL (environment),
// read at each use; the site root is the folder of that address.
namespace System.Windows.Browser
{
    public sealed class HtmlDocument : ScriptObject
    {
        internal HtmlDocument()
            : base(null)
        {
        }

        public Uri DocumentUri
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GALBENIA_SITE_URL");
                if (string.IsNullOrEmpty(url))
                {
                    throw new InvalidOperationException("The page address is not set: set GALBENIA_SITE_URL to the site's address, e.g. http://127.0.0.1:<port>/.");
                }
                return new Uri(url);
            }
        }
    }
}
