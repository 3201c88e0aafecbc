namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 自定义数据的设计字段：按 EditKind 保存为文本、数字、选择或日期编辑框
    /// (数字和选择在保存时换成 NumberEdit 和 XWSelectorEdit)。
    /// </summary>
    public class XWDynamicEdit : TextEdit
    {
        /// <summary>
        /// 编辑风格
        /// </summary>
        public XWEditKind EditKind { get; set; }

        /// <summary>
        /// 数字的小数位数(EditKind 为 Number 时)
        /// </summary>
        public int DecimalScale { get; set; }

        /// <summary>
        /// 基础信息类型名称(EditKind 为 Selector 时)
        /// </summary>
        public string BaseInfoTypeName { get; set; }
    }
}
