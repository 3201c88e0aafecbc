/*
 * Holds report style data in three levels: ReportStyles wraps a list of ReportStyle, and each
 * ReportStyle has a report name and a list of named ReportStyleItem contents. The lists are
 * created together with their owners and exposed through get-only properties. Callers can change
 * the contents but cannot replace the lists or set them to null.
 */
using System.Collections.Generic;
using Galbenia.Collections;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 报表样式子项
    /// </summary>
    public class ReportStyleItem
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ReportStyleItem()
        {
        }

        /// <summary>
        /// 使用名称和内容构造报表样式子项
        /// </summary>
        /// <param name="styleName"></param>
        /// <param name="styleContent"></param>
        public ReportStyleItem(string styleName, string styleContent)
        {
            StyleName = styleName;
            StyleContent = styleContent;
        }

        string styleName;
        /// <summary>
        /// 名称
        /// </summary>
        public string StyleName
        {
            get { return styleName; }
            set { styleName = value; }
        }

        string styleContent;

        /// <summary>
        /// 内容
        /// </summary>
        public string StyleContent
        {
            get { return styleContent; }
            set { styleContent = value; }
        }
    }

    /// <summary>
    /// 报表样式子项集合
    /// </summary>
    public class ReportStyleCollection : List<ReportStyleItem>
    {
    }

    /// <summary>
    /// 报表样式
    /// </summary>
    public class ReportStyle
    {
        string reportName;

        /// <summary>
        /// 报表名称
        /// </summary>
        public string ReportName
        {
            get { return reportName; }
            set { reportName = value; }
        }

        /// <summary>
        /// Initialized at declaration, so every constructor, including the parameterless one,
        /// starts with an empty, non-null collection.
        /// </summary>
        ReportStyleCollection styleCollection = new ReportStyleCollection();

        /// <summary>
        /// 样式子项集合
        /// </summary>
        public ReportStyleCollection StyleCollection
        {
            get { return styleCollection; }
        }

        public ReportStyle()
        {
        }

        /// <summary>
        /// Seeds the collection with one item; List accepts null, so a null item is stored as an
        /// entry.
        /// </summary>
        public ReportStyle(string reportName, ReportStyleItem reportStyleItem)
        {
            ReportName = reportName;
            styleCollection.Add(reportStyleItem);
        }
    }

    /// <summary>
    /// 报表样式集合
    /// </summary>
    public class ReportStylesCollection : List<ReportStyle>
    {
    }

    /// <summary>
    /// 报表样式
    /// </summary>
    public class ReportStyles
    {
        /// <summary>
        /// Same pattern as StyleCollection: created here and never replaced, since Styles has no
        /// setter.
        /// </summary>
        ReportStylesCollection styles = new ReportStylesCollection();

        /// <summary>
        /// 样式集合
        /// </summary>
        public ReportStylesCollection Styles
        {
            get { return styles; }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ReportStyles()
        {
        }

        /// <summary>
        /// 使用一个报表样式初始化构造函数
        /// </summary>
        /// <param name="reportStyle"></param>
        public ReportStyles(ReportStyle reportStyle)
        {
            // Adds the given style as the first entry, without checking for null.
            styles.Add(reportStyle);
        }
    }
}
