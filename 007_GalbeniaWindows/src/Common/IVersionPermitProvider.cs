/*
 * Decides a control's visibility from its version and module tags, returning true for visible.
 */
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 按版本和模块决定控件是否可见
    /// </summary>
    public interface IVersionPermitProvider {
        bool GetVisible(IVersionPermitControl control, string versionTag, string moduleTag);
    }
}
