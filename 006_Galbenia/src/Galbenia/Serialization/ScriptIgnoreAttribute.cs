using System;

namespace Galbenia.Serialization
{
    /// <summary>
    ///     JSON 序列化时忽略此属性或字段。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ScriptIgnoreAttribute : Attribute
    {
    }
}
