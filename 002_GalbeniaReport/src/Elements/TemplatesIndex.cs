/*
 * Holds the template list in a single collection that is created with the object and never
 * replaced.
 */
namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 模板索引(styles.idx)：所有模板及其样式的信息
    /// </summary>
    public class TemplatesIndex
    {
        private TemplateInfoCollection templates = new TemplateInfoCollection();

        public TemplateInfoCollection Templates
        {
            get { return templates; }
        }
    }
}
