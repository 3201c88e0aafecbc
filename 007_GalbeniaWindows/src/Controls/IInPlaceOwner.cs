/*
 * Declares a focus request, moving focus onward with a shift flag, and committing.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 就地编辑控件的所有者，例如表格的列
    /// </summary>
    public interface IInPlaceOwner {
        bool Focus();

        void FocusNext(bool shift);

        void CommitChange();
    }
}
