using System.Collections.Generic;

namespace Galbenia.Report.Common
{
    /// <summary>
    /// 报表样式项
    /// </summary>
    public class ReportStyleItem
    {
        /// <summary>
        /// 空构造函数
        /// </summary>
        public ReportStyleItem(){}
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="styleName">样式名称</param>
        /// <param name="styleContent">样式内容</param>
        public ReportStyleItem(string styleName,string styleContent)
        {
            // No value is checked. Null or empty names and contents are stored as given.
            StyleName = styleName;
            StyleContent = styleContent;
        }
        /// <summary>
        /// 样式名
        /// </summary>
        private string styleName;
        /// <summary>
        /// 样式名
        /// </summary>
        public string StyleName
        {
            get { return styleName; }
            set { styleName = value; }
        }
        /// <summary>
        /// 样式内容
        /// </summary>
        private string styleContent;
        /// <summary>
        /// 样式内容
        /// </summary>
        public string StyleContent
        {
            get { return styleContent; }
            set { styleContent = value; }
        }
    }
    /// <summary>
    /// 报表样式项集合
    /// </summary>
    public class ReportStyleCollection : List<ReportStyleItem>
    { }
    /// <summary>
    /// 报表样式集合项
    /// </summary>
    public class ReportStyle
    {
        /// <summary>
        /// 空构造函数
        /// </summary>
        public ReportStyle() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="reportName">报表名称</param>
        /// <param name="reportStyleItem">报表样式项</param>
        public ReportStyle(string reportName, ReportStyleItem reportStyleItem)
        {
            ReportName = reportName;
            // The item is added even when it is null. The collection then holds one entry either
            // way.
            styleCollection.Add(reportStyleItem);
        }
        /// <summary>
        /// 报表名称
        /// </summary>
        private string reportName;
        /// <summary>
        /// 报表名称
        /// </summary>
        public string ReportName
        {
            get { return reportName; }
            set { reportName = value; }
        }
        /// <summary>
        /// 报表样式内容集合
        /// </summary>
        private ReportStyleCollection styleCollection = new ReportStyleCollection();
        /// <summary>
        /// 报表样式内容集合
        /// </summary>
        public ReportStyleCollection StyleCollection {
            // Get-only and created with the object, so it is never null. Items are added to or
            // removed from this same list.
            get { return styleCollection; }
        }        
    }
    /// <summary>
    /// 报表样式集合集合
    /// </summary>
    public class ReportStylesCollection : List<ReportStyle>
    {
        
    }
    /// <summary>
    /// 报表样式集合
    /// </summary>
    public class ReportStyles
    {
        /// <summary>
        /// 空构造函数
        /// </summary>
        public ReportStyles() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="reportStyle">报表样式项</param>
        public ReportStyles(ReportStyle reportStyle)
        {
            // Adds the given style as it is, including null. The list is created when the field is
            // initialized, so it always exists.
            styles.Add(reportStyle);
        }
        /// <summary>
        /// 样式集合
        /// </summary>
        private ReportStylesCollection styles = new ReportStylesCollection();
        /// <summary>
        /// 样式集合
        /// </summary>
        public ReportStylesCollection Styles
        {
            // Always non-null. Change the styles through this list.
            get { return styles;  }
        }
    }
}
