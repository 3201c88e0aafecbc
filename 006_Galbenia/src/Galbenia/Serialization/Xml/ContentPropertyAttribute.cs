/*
 * Stores the content property's name, given once at construction and read back through Name;
 * because Inherited is true, derived classes report their base's setting unless they declare their
 * own.
 */
using System;

namespace Galbenia.Serialization.Xml
{
    /// <summary>
    ///     指定类的内容列表属性：其子元素直接写在类的元素之下，不另包一层属性元素。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        private readonly string name;

        public ContentPropertyAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return this.name; }
        }
    }
}
