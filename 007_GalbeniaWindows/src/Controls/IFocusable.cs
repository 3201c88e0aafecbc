namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 可以获得焦点的对象
    /// </summary>
    public interface IFocusable {
        void Focus();
    }
}
