/*
 * Single method returning the children as a non-generic IList of objects.
 */
using System.Collections;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 包含子控件的控件
    /// </summary>
    public interface IControlContainer {
        IList GetChildren();
    }
}
