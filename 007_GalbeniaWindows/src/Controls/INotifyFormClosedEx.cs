/*
 * Single callback that takes a list of control id strings as its argument.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 窗体关闭时得到通知的控件，并报告需要清除服务器端会话数据的控件标识
    /// </summary>
    public interface INotifyFormClosedEx {
        void DoFormClosed(IList<string> controlIdsForSessionData);
    }
}
