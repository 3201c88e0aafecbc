using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls.IxveRix;

namespace Galbenia.Windows.Controls.IxveRix
{
    #region interface IXWPageAction ——与PageAction的“靠口令交流”

    /// <summary>
    /// 页面和行为关系接口
    /// </summary>
    public interface IXWPageAction
    {
        /// <summary>
        /// 为目标页设置执行行为
        /// </summary>
        /// <param name="pageAction">页面行为</param>
        void SetTargetAction(PageAction pageAction);
    }

    #endregion

}
