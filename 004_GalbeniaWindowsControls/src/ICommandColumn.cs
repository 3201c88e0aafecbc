namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 命令列（如删除行列）：不显示数据，不参与编辑、排序、过滤和配置，不出现在报表中。
    /// </summary>
    public interface ICommandColumn
    {
    }
}
