/*
 * Abstract base holding report field mappings; the collection is created once and cannot be
 * replaced, only filled.
 */
using System.Windows;
using System.Windows.Markup;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 报表中的字段对应关系；Fields 是 XAML 内容属性
    /// </summary>
    [ContentProperty("Fields")]
    public abstract class ReportFields : DependencyObject
    {
        private ReportFieldCollection fields = new ReportFieldCollection();

        public ReportFieldCollection Fields
        {
            get { return fields; }
        }
    }
}
