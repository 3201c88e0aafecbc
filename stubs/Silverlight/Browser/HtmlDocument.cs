// Stand-in for Silverlight's System.Windows.Browser.HtmlDocument (the browser page that holds
// the plug-in). The page's address, DocumentUri, is the setting GALBENIA_SITE_URL (environment),
// read at each use; the site root is the folder of that address. The page is an html element
// holding a head and a body.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public sealed class HtmlDocument : HtmlObject
    {
        private readonly HtmlElement documentElement = new HtmlElement("html");
        private readonly HtmlElement body = new HtmlElement("body");

        internal HtmlDocument()
        {
            this.documentElement.AppendChild(new HtmlElement("head"));
            this.documentElement.AppendChild(this.body);
        }

        public HtmlElement Body
        {
            get { return this.body; }
        }

        public HtmlElement CreateElement(string tagName)
        {
            return new HtmlElement(tagName);
        }

        /// <summary>The element with that id under the body, or null.</summary>
        public HtmlElement GetElementById(string id)
        {
            return Find(this.body, id);
        }

        /// <summary>The page's elements with that tag name, in document order.</summary>
        public ScriptObjectCollection GetElementsByTagName(string tagName)
        {
            List<ScriptObject> found = new List<ScriptObject>();
            FindByTagName(this.documentElement, tagName, found);
            return new ScriptObjectCollection(found);
        }

        private static void FindByTagName(HtmlElement element, string tagName, List<ScriptObject> found)
        {
            if (string.Equals(element.TagName, tagName, StringComparison.OrdinalIgnoreCase))
            {
                found.Add(element);
            }
            foreach (HtmlElement child in element.Children)
            {
                FindByTagName(child, tagName, found);
            }
        }

        private static HtmlElement Find(HtmlElement parent, string id)
        {
            foreach (HtmlElement child in parent.Children)
            {
                if (child.Id == id)
                {
                    return child;
                }
                HtmlElement found = Find(child, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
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
