/*
 * Holds a template's name, its style collection, a font setting and the index of the selected
 * style. CurrentStyle looks the index up in the style collection only when it is read, so the
 * index and the collection can be set in any order.
 */
using System.Linq;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 指定模板使用样式下标
    /// </summary>
    public class TemplateInfo
    {
        /// <summary>
        /// 保存模板名称
        /// </summary>
        private string templateName;

        /// <summary>
        /// 当前样式下标
        /// </summary>
        private int currentStyleIndex;
        /// <summary>
        /// 模板名称
        /// </summary>
        public string TemplateName
        {
            get { return templateName; }
            set { templateName = value; }
        }
        /// <summary>
        /// 指定模板使用样式下标
        /// </summary>
        public int CurrentStyleIndex
        {
            get { return currentStyleIndex; }
            // The value is not checked here; an out-of-range index only fails when CurrentStyle is
            // read.
            set { currentStyleIndex = value; }
        }


        /// <summary>
        /// 样式集合
        /// </summary>
        private TemplateStyleInfoCollection styles = new TemplateStyleInfoCollection();
        /// <summary>
        /// 样式集合
        /// </summary>
        public TemplateStyleInfoCollection Styles
        {
            get { return styles; }
            // Replacing the collection changes which styles CurrentStyle reads, but
            // CurrentStyleIndex is not reset.
            set { styles = value; }
        }


        private FontStyle fontStyle = new FontStyle();

        /// <summary>
        /// 字体配置
        /// </summary>
        public FontStyle FontStyle
        {
            get { return fontStyle; }
            set { fontStyle = value; }
        }

        /// <summary>
        /// 获取当前样式
        /// </summary>
        internal TemplateStyleInfo CurrentStyle
        {
            get
            {
                // Valid indexes run from 0 to Count-1. With three styles, index 3 or -1 throws,
                // and an empty collection makes every index throw.
                if (currentStyleIndex < 0 || currentStyleIndex >= styles.Count)
                {
                    throw new System.Exception("指定索引的样式不存在");
                }
                return styles[currentStyleIndex];
            }
        }
    }
}
