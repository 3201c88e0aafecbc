using System;

namespace Galbenia.Serialization.Xml
{
    /// <summary>
    ///     序列化时忽略此属性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class XmlIgnoreAttribute : Attribute
    {
    }
}
