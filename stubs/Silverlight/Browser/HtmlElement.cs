// Stand-in for Silverlight's System.Windows.Browser.HtmlElement (the browser host is not
// available here): an element of the page, with its attributes, style and children. An <object>
// element given a classid "clsid:<guid>" becomes that ActiveX control, as the browser creates it:
// the stand-in class with that Guid (see HtmlWindow), if there is one; otherwise the element stays
// a plain element whose properties read null (the control is not installed).
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public sealed class HtmlElement : HtmlObject
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> style = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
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
            if (string.Equals(this.TagName, "object", StringComparison.OrdinalIgnoreCase) && string.Equals(name, "classid", StringComparison.OrdinalIgnoreCase))
            {
                this.CreateControl(value);
            }
        }

        private void CreateControl(string classId)
        {
            const string prefix = "clsid:";
            Guid guid;
            Type type = null;
            if (classId != null && classId.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && Guid.TryParse(classId.Substring(prefix.Length), out guid))
            {
                type = HtmlWindow.FindClassId(guid);
            }
            this.ManagedObject = type == null ? null : Activator.CreateInstance(type);
        }

        /// <summary>Sets a property of the element's inline style.</summary>
        public void SetStyleAttribute(string name, string value)
        {
            this.style[name] = value;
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
