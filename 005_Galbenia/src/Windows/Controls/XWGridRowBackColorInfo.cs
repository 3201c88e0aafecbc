namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 按基本信息字段的值设定行背景色：当行中该字段（基本信息列展开后的字段）的值等于 Value 时，
    /// 行的背景色为 BackColor
    /// </summary>
    public class XWGridRowBackColorInfo
    {
        /// <summary>
        /// 基本信息的显示字段
        /// </summary>
        public string DataField { get; set; }

        /// <summary>
        /// 字段的值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 背景色
        /// </summary>
        public string BackColor { get; set; }
    }
}
