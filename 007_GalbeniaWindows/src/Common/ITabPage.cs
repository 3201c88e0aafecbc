namespace Galbenia.Windows.Common {
    /// <summary>
    /// 页签页：放在页签页中的控件由页签给出高度，可以直接设置自动高度
    /// </summary>
    public interface ITabPage {
    }
}
