/*
 * Declares the same read-write object Value as the edit contract, as a separate type.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 列表控件
    /// </summary>
    public interface IListControl {
        object Value { get; set; }
    }
}
