namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 定制开发字段的数字列：用户通过右键菜单“增加定制开发字段”加入的列，
    /// 它的配置以 ColumnPrimaryKey 为主键保存在表格配置中
    /// </summary>
    public class XWCustomerEmpolderColumn : XWNumberColumn
    {
        /// <summary>
        /// 列的主键，删除列时据此找到它保存的配置
        /// </summary>
        public string ColumnPrimaryKey { get; set; }
    }
}
