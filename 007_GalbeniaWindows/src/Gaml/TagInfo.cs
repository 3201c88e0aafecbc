/*
 * Holds the optional per-tag settings that a tag library stores next to a tag name.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// 标签的附加信息。
    /// </summary>
    internal class TagInfo
    {
        /// <summary>
        /// Created once and exposed without a setter, so callers add assemblies to this same list.
        /// </summary>
        private readonly IList<string> assemblies = new List<string>();

        /// <summary>
        /// 值为服务器上下文（"${名称}"）时原样写出、由控件向服务器取数据的属性。
        /// </summary>
        public string ServerContextPropName { get; set; }

        /// <summary>
        /// 是否为含界面对象（如列）的容器；其中自动生成的控件名以容器名为前缀。
        /// </summary>
        public bool IsUIObjectContainer { get; set; }

        /// <summary>
        /// 使用该标签时还需要的装配件。
        /// </summary>
        public IList<string> Assemblies
        {
            get { return assemblies; }
        }
    }
}
