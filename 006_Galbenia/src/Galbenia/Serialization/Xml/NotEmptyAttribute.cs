using System;

namespace Galbenia.Serialization.Xml
{
    /// <summary>
    ///     反序列化后此属性必须有值。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class NotEmptyAttribute : Attribute
    {
    }
}
