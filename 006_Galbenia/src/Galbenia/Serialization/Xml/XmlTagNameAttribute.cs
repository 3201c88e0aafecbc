/*
 * Keeps the constructor's tag name for TagName; with Inherited false, a subclass lacking its own
 * attribute does not take its base class's tag.
 */
using System;

namespace Galbenia.Serialization.Xml
{
    /// <summary>
    ///     类在 XML 中的标签名；未指定时为类名。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class XmlTagNameAttribute : Attribute
    {
        private readonly string tagName;

        public XmlTagNameAttribute(string tagName)
        {
            this.tagName = tagName;
        }

        public string TagName
        {
            get { return this.tagName; }
        }
    }
}
