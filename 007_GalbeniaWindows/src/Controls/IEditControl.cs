/*
 * A one-member contract exposing the edited value as an untyped, read-write object.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 编辑控件
    /// </summary>
    public interface IEditControl {
        object Value { get; set; }
    }
}
