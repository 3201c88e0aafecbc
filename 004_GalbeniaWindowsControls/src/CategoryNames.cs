/*
 * Holds the toolbox category name used for container controls.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 设计器工具箱的分类名
    /// </summary>
    public static class CategoryNames
    {
        public const string Container = "容器";
    }
}
