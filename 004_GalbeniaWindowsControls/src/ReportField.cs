/*
 * Settings object that maps a report field name to a data field. It also carries a visibility
 * flag, the name of a neighbouring field for placement, and a value string.
 */
using System.Windows;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 报表字段：报表中的字段名与数据字段的对应关系
    /// </summary>
    public class ReportField : DependencyObject
    {
        /// <summary>
        /// Fields start out visible unless IsVisible is set to false.
        /// </summary>
        private bool isVisible = true;

        /// <summary>报表中的字段名</summary>
        public string FieldName { get; set; }

        /// <summary>数据字段</summary>
        public string DataField { get; set; }

        /// <summary>是否显示</summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>排在其后的字段名</summary>
        public string After { get; set; }

        /// <summary>字段值</summary>
        public string Value { get; set; }
    }
}
