namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// XWGrid的基本信息列：列的值是基本信息(TypeName)的主键，列本身不显示，
    /// 由表格展开成它的各个显示字段的列（列名为 $类型$主键字段$显示字段）
    /// </summary>
    public class XWBaseInfoColumn : TextColumn
    {
        public XWBaseInfoColumn()
        {
            this.AllowBaseInfoFilter = true;
        }

        /// <summary>
        /// 获取或设置基本信息的类型名字
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 展开显示的字段，以逗号分隔
        /// </summary>
        public string DisplayFields { get; set; }

        /// <summary>
        /// 显示字段的标题，与 DisplayFields 按位置对应，以逗号分隔
        /// </summary>
        public string DisplayCaptions { get; set; }

        /// <summary>
        /// 禁用的字段，以逗号分隔，不展开成列
        /// </summary>
        public string DisableFields { get; set; }

        /// <summary>
        /// 另外返回的字段，以逗号分隔
        /// </summary>
        public string ReturnFields { get; set; }

        /// <summary>
        /// 树状展开时从行中读取父级ID的字段
        /// </summary>
        public string ExpandDataField { get; set; }

        /// <summary>
        /// 显示行展开标记的显示字段
        /// </summary>
        public string RowExpandField { get; set; }

        /// <summary>
        /// 根层ID的长度
        /// </summary>
        public int RootLayerIdLength { get; set; }

        /// <summary>
        /// 是否允许在菜单中添加该基本信息的其它字段，未设定时视为允许
        /// </summary>
        public bool? AllowExpand { get; set; }

        /// <summary>
        /// 设定时只按此值决定是否展开和展开列的显示
        /// </summary>
        public bool? OnlyExpandVisible { get; set; }

        /// <summary>
        /// 是否允许合并，未设定时视为允许
        /// </summary>
        public bool? AllowCollapse { get; set; }

        /// <summary>
        /// 是否允许转分布表，未设定时视为允许
        /// </summary>
        public bool? AllowDistributing { get; set; }

        /// <summary>
        /// 是否允许转分组表，未设定时视为允许
        /// </summary>
        public bool? AllowGrouping { get; set; }

        /// <summary>
        /// 是否允许基本信息过滤
        /// </summary>
        public bool AllowBaseInfoFilter { get; set; }
    }
}
