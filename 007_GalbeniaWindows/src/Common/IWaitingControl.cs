namespace Galbenia.Windows.Common {
    /// <summary>
    /// 用户自定义的等待控件
    /// </summary>
    public interface IWaitingControl {
    }
}
