using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 标记可以不设置的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionalPropertyAttribute : Attribute
    {
    }
}
