namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 动作
    /// </summary>
    public interface IAction {
        void Execute();
    }
}
