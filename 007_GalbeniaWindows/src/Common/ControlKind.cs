/*
 * Two-value enum; Control is zero, so unset fields default to it.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 布局树节点所描述元素的种类
    /// </summary>
    public enum ControlKind {
        Control,
        Container
    }
}
