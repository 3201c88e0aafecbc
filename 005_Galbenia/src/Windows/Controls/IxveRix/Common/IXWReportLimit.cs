using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.Common
{
    /// <summary>
    /// 用于报表查询条件获取
    /// </summary>
    public interface IXWReportLimit
    {
        /// <summary>
        /// 由控件根据当前获取辅助核算条件限制
        /// </summary>
        /// <param name="context">已有的上下文</param>
        XWReportLimitContext GetLimit(XWReportLimitContext context);
    }
}
