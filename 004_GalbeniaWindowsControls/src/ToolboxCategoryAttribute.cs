/*
 * A class-only attribute that holds a toolbox category name, fixed at construction and exposed
 * read-only.
 */
using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 控件在设计器工具箱中的分类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolboxCategoryAttribute : Attribute
    {
        private string category;

        public ToolboxCategoryAttribute(string category)
        {
            this.category = category;
        }

        public string Category
        {
            get { return category; }
        }
    }
}
