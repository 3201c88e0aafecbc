/*
 * Exposes a single read-only Owner, the IControl this object belongs to.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 属于另一个控件的子控件
    /// </summary>
    public interface IChildControl {
        IControl Owner { get; }
    }
}
