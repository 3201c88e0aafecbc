/*
 * Declares a commit call, a settable forced-change flag and a read-only initialized flag.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 可提交编辑内容的控件
    /// </summary>
    public interface IEditControlCommit {
        void CommitEdit();

        bool IsForceChanged { get; set; }

        bool IsInitialized { get; }
    }
}
