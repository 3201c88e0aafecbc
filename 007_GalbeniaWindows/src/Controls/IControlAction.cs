namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 控件动作
    /// </summary>
    public interface IControlAction {
        void Initialize();
    }
}
