namespace Galbenia.Windows.Common {
    /// <summary>
    /// 布局组
    /// </summary>
    public interface ILayoutGroup {
    }
}
