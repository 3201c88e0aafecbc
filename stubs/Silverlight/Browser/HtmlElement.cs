// Stand-in for Silverlight's System.Windows.Browser.HtmlElement (the browser host is not
// available here): an element of the page, with its attributes and children.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public sealed class HtmlElement : HtmlObject
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<HtmlElement> children = new List<HtmlElement>();

        internal HtmlElement(string tagName)
        {
            this.TagName = tagName;
        }

        public string TagName { get; private set; }

        public string Id
        {
            get { return this.GetAttribute("id"); }
            set { this.SetAttribute("id", value); }
        }

        public HtmlElement Parent { get; private set; }

        internal IList<HtmlElement> Children
        {
            get { return this.children; }
        }

        public string GetAttribute(string name)
        {
            string value;
            return this.attributes.TryGetValue(name, out value) ? value : null;
        }

        public void SetAttribute(string name, string value)
        {
            this.attributes[name] = value;
        }

        public void AppendChild(HtmlElement element)
        {
            element.Parent = this;
            this.children.Add(element);
        }

        public void RemoveChild(HtmlElement element)
        {
            if (this.children.Remove(element))
            {
                element.Parent = null;
            }
        }
    }
}
