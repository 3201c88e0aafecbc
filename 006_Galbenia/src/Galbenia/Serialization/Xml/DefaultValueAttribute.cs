/*
 * Holds one value of any type, fixed at construction and returned unchanged by Value; null is
 * accepted and stored like any other value.
 */
using System;

namespace Galbenia.Serialization.Xml
{
    /// <summary>
    ///     属性的默认值：序列化时等于默认值的属性不写出，反序列化时未指定的属性取此值。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DefaultValueAttribute : Attribute
    {
        private readonly object value;

        public DefaultValueAttribute(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return this.value; }
        }
    }
}
