/*
 * Contract for a collapsible page control: reset other controls' automatic widths and apply a
 * dynamic-area child node list.
 */
using System.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 可折叠展开的页面控件
    /// </summary>
    public interface IExpandablePageControl
    {
        void ResetOtherControlAutoWidth();

        void ApplyDynamicAreaTree(IList childNodes, bool applyProperties);
    }
}
