using System.Windows;
using System.Windows.Controls;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.Primitives
{
    #region 委托

    /// <summary>
    /// 过滤条件改变事件
    /// </summary>
    /// <param name="filterNode">过滤条件节点</param>
    public delegate void XWGridFilterChangeEvent(GridFilterTreeNode filterNode);

    #endregion
}
