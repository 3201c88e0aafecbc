/*
 * Attribute that names the designer tab a property belongs to and its order on that tab. Both
 * values are fixed in the constructor and read back through read-only properties.
 */
using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 属性在设计器中所在的属性页
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyTabAttribute : Attribute
    {
        private string title;
        private int order;

        public PropertyTabAttribute(string title, int order)
        {
            this.title = title;
            this.order = order;
        }

        public string Title
        {
            get { return title; }
        }

        public int Order
        {
            get { return order; }
        }
    }
}
