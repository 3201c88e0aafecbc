/*
 * Keeps a process-wide registry of tag libraries, each mapping a set of tag names to one xmlns
 * prefix, CLR namespace and assembly, with an optional TagInfo per tag. Subclasses fill their tag
 * table in their constructors, Register collects the libraries, and Init then builds the name
 * index that GetTagLibrary and FindTagInfo read. Before Init, GetTagLibrary throws for every name
 * and FindTagInfo returns null.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// 标签库：一组 gaml 标签，它们在 xaml 中以同一前缀映射到同一命名空间和装配件。
    /// </summary>
    internal abstract class TagLibrary
    {
        /// <summary>
        /// Kept in registration order; Init walks it in this order, so a clash is reported as
        /// earlier prefix then later prefix.
        /// </summary>
        private static readonly IList<TagLibrary> libraries = new List<TagLibrary>();
        /// <summary>
        /// Null until Init and replaced whole on each Init, so libraries registered afterwards stay
        /// invisible until Init runs again.
        /// </summary>
        private static IDictionary<string, TagLibrary> tagLibraries;

        private readonly string xmlnsPrefix;
        private readonly string _namespace;
        private readonly string assembly;
        private readonly IDictionary<string, TagInfo> tags = new Dictionary<string, TagInfo>();

        protected TagLibrary(string xmlnsPrefix, string _namespace, string assembly)
        {
            this.xmlnsPrefix = xmlnsPrefix;
            this._namespace = _namespace;
            this.assembly = assembly;
        }

        public string XmlnsPrefix
        {
            get { return xmlnsPrefix; }
        }

        public string Namespace
        {
            get { return _namespace; }
        }

        public string Assembly
        {
            get { return assembly; }
        }

        protected void RegisterTag(Type type)
        {
            // Uses the simple type name, without its namespace.
            RegisterTag(type.Name);
        }

        protected void RegisterTag(string tagName)
        {
            RegisterTag(tagName, null);
        }

        protected internal void RegisterTag(string tagName, TagInfo tagInfo)
        {
            // Dictionary.Add throws ArgumentException when one library registers the same name
            // twice; tagInfo may be null.
            tags.Add(tagName, tagInfo);
        }

        /// <summary>
        /// 注册标签库，在 Init 之前调用。
        /// </summary>
        public static void Register(TagLibrary library)
        {
            if (library == null) throw new ArgumentNullException("library");
            // TagLibrary does not override Equals, so this keeps each instance once by reference,
            // while two separate instances with the same tags are both kept.
            if (!libraries.Contains(library))
            {
                libraries.Add(library);
            }
        }

        /// <summary>
        /// 建立标签名到标签库的索引；同名标签在两个库中注册时出错。
        /// </summary>
        public static void Init()
        {
            IDictionary<string, TagLibrary> index = new Dictionary<string, TagLibrary>();
            foreach (TagLibrary library in libraries)
            {
                foreach (string tagName in library.tags.Keys)
                {
                    TagLibrary other;
                    // A name already indexed from an earlier library aborts the whole Init with a
                    // GamlException.
                    if (index.TryGetValue(tagName, out other))
                    {
                        throw new GamlException(string.Format("标签“{0}”在“{1}”和“{2}”中重复注册", tagName, other.XmlnsPrefix, library.XmlnsPrefix));
                    }
                    index.Add(tagName, library);
                }
            }
            // Assigned only after every library passed, so a failed Init leaves the previous index
            // in place.
            tagLibraries = index;
        }

        /// <summary>
        /// 注册了该标签的标签库；没有时出错。
        /// </summary>
        public static TagLibrary GetTagLibrary(string tagName)
        {
            TagLibrary library;
            if (tagLibraries == null || !tagLibraries.TryGetValue(tagName, out library))
            {
                throw new GamlException(string.Format("不支持的标签“{0}”", tagName));
            }
            return library;
        }

        /// <summary>
        /// 标签的附加信息；没有时返回 null。
        /// </summary>
        public static TagInfo FindTagInfo(string tagName)
        {
            TagLibrary library;
            if (tagName == null || tagLibraries == null || !tagLibraries.TryGetValue(tagName, out library))
            {
                return null;
            }
            // Null for tags registered without a TagInfo, which is indistinguishable from an
            // unknown tag.
            return library.tags[tagName];
        }
    }
}
