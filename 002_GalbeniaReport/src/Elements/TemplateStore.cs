/*
 * Abstract contract for template storage: each template name holds styles addressed by an integer
 * index, and implementations load, save, rename, add, replace and delete them as Report objects.
 */
namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 模板仓库，用于处理如至在线模板库，模板文件等
    /// </summary>
    public abstract class TemplateStore
    {
        /// <summary>
        /// 获取模板的样式列表
        /// </summary>
        internal abstract string[] GetStyleNames(string templateName);

        internal abstract Report LoadTemplate(string templateName, int styleIndex);

        /// <summary>
        /// SaveTemplate takes both the index and the style name, whereas UpdateStyle replaces only
        /// the report and SetStyleName only the name.
        /// </summary>
        internal abstract void SaveTemplate(string templateName, int styleIndex, string styleName, Report template);
        internal abstract void SetStyleName(string templateName, int styleIndex, string styleName);
        internal abstract void AddStyle(string templateName, string styleName, Report template);

        internal abstract void UpdateStyle(string templateName, int styleIndex, Report template);

        internal abstract void DeleteStyle(string templateName, int styleIndex);

    }
}
