/*
 * Keeps template info in a list and adds lookup by template name. The indexer and Contains both go
 * through TryGetTemplateInfo, which scans the list from the start and stops at the first entry
 * whose name equals the key.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Report.Elements
{
    public class TemplateInfoCollection : List<Galbenia.Report.Elements.TemplateInfo>
    {
        /// <summary>
        /// 模板信息索引
        /// </summary>
        /// <param name="templateName"></param>
        public TemplateInfo this[string templateName]
        {
            get
            {
                TemplateInfo ti = new TemplateInfo();
                // A missing name throws instead of returning the blank TemplateInfo that the
                // lookup leaves in its out value.
                if (!TryGetTemplateInfo(templateName, out ti)) throw new Exception(string.Format("在索引中没有找到名称为{0}的模板", templateName));
                return ti;
            }
            set
            {
                TemplateInfo ti = new TemplateInfo();
                // Setting removes the first entry with that name, if any, and appends the new
                // value, so the replaced entry moves to the end of the list.
                if (TryGetTemplateInfo(templateName, out ti)) this.Remove(ti);
                this.Add(value);
            }
       
        }
        /// <summary>
        /// 检查是否包括指定的模板名称
        /// </summary>
        public new bool Contains(string templateName)
        {
            TemplateInfo ti = new TemplateInfo();
            return TryGetTemplateInfo(templateName, out ti);
        }

        public bool TryGetTemplateInfo(string templateName, out TemplateInfo templateInfo)
        {
            templateInfo = new TemplateInfo();
            foreach (TemplateInfo ti in this)
            {
                // The match is case-sensitive and culture-independent, so names that differ only
                // in case count as different templates.
                if (ti.TemplateName.Equals(templateName))
                {
                    templateInfo = ti;
                    return true;
                }
            }
            return false;
        }
    }
}
