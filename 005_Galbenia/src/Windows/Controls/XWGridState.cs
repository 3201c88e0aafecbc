using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Collections;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Controls.IxveRix;
using Galbenia.IxveRix.Script.Proxy;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 分组状态
    /// </summary>
    public enum XWGridState
    {
        /// <summary>
        /// 普通模式
        /// </summary>
        Common,
        /// <summary>
        /// 合同模式
        /// </summary>
        Grouping,
        /// <summary>
        /// 折算模式
        /// </summary>
        Collapsing,
        /// <summary>
        /// 分摊模式
        /// </summary>
        Distributing
    }




}
