/*
 * Keeps an ordered list of template styles and renumbers each style's StyleIndex to match its list
 * position after every add or remove made through this type. It also answers name lookups over the
 * list. Renaming goes through CheckCanRename, which checks for a name clash and, when there is
 * none, applies the new name itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 风格列表
    /// </summary>
    public class TemplateStyleInfoCollection : List<TemplateStyleInfo>
    {
        /// <summary>
        /// 是否包含一个已经存在的风格名
        /// </summary>
        /// <param name="styleName"></param>
        /// <returns></returns>
        public bool Contains(string styleName)
        {
            // Compares case-sensitively against each StyleName and returns on the first match; an
            // empty list gives false.
            foreach (TemplateStyleInfo info in this)
            {
                if (info.StyleName.Equals(styleName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查风格能否重命名
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newStyleName"></param>
        /// <returns></returns>
        public bool CheckCanRename(int index, string newStyleName)
        {
            // An index at or past Count gives false instead of throwing.
            if (this.Count <= index)
            {
                return false;
            }
            TemplateStyleInfo style = this[index];
            return CheckCanRename(style, newStyleName);
        }

        /// <summary>
        /// 检查风格能否重命名
        /// </summary>
        /// <param name="style"></param>
        /// <param name="newStyleName"></param>
        /// <returns></returns>
        public bool CheckCanRename(TemplateStyleInfo style, string newStyleName)
        {
            // A style that is not in this list cannot be renamed here, even when the new name is
            // free.
            if (!this.Contains(style))
            {
                return false;
            }

            foreach (TemplateStyleInfo info in this)
            {
                // The style being renamed is skipped, so renaming a style to its current name
                // succeeds.
                if (info == style)
                {
                    continue;
                }

                if (info.StyleName == newStyleName)
                {
                    return false;
                }
            }

            // The check has passed, so the rename happens here; a true result means StyleName has
            // already changed.
            style.StyleName = newStyleName;
            return true;
        }

        /// <summary>
        /// 获取样式名列表
        /// </summary>
        /// <returns></returns>
        public IList<string> GetStyleNames()
        {
            IList<string> result = new List<string>();
            foreach (TemplateStyleInfo info in this)
            {
                result.Add(info.StyleName);
            }
            return result;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="style"></param>
        new public void Add(TemplateStyleInfo style)
        {
            // These members hide the List methods with new, so renumbering only happens when they
            // are called through this type. Calls through a List<TemplateStyleInfo> or IList
            // reference, as well as Insert, Clear and the indexer setter, leave StyleIndex
            // unchanged until UpdataStyleIndex is called.
            base.Add(style);
            UpdataStyleIndex();
        }
        /// <summary>
        /// 添加一组项
        /// </summary>
        /// <param name="collection"></param>
        new public void AddRange(IEnumerable<TemplateStyleInfo> collection)
        {
            base.AddRange(collection);
            UpdataStyleIndex();
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        new public bool Remove(TemplateStyleInfo item)
        {
            bool result = base.Remove(item);
            UpdataStyleIndex();
            return result;
        }
        /// <summary>
        /// 从索引移除
        /// </summary>
        /// <param name="index"></param>
        new public void RemoveAt(int index)
        {
            base.RemoveAt(index);
            UpdataStyleIndex();
        }
        /// <summary>
        /// 更新风格索引
        /// </summary>
        public void UpdataStyleIndex()
        {
            // Numbers the styles 0 to Count-1 in list order; for example, after the first of three
            // styles is removed, the remaining two get 0 and 1.
            int i = 0;
            foreach (TemplateStyleInfo info in this)
            {
                info.StyleIndex = i++;
            }
        }

    }
}
