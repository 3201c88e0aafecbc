/*
 * Event data for reloading the report after undo or redo: one flag, fixed by the constructor and
 * read-only afterwards, tells handlers whether a content change follows the reload.
 */
using System;

namespace Galbenia.Report.Controls.CustomEvent
{
    /// <summary>
    /// 撤消或重做后重新载入报表的事件参数
    /// </summary>
    public class ReDoReportEventArgs : EventArgs
    {
        private bool isRaiseContentChange;

        /// <param name="isRaiseContentChange">重新载入后是否引发内容改变</param>
        public ReDoReportEventArgs(bool isRaiseContentChange)
        {
            this.isRaiseContentChange = isRaiseContentChange;
        }

        /// <summary>
        /// 重新载入后是否引发内容改变
        /// </summary>
        public bool IsRaiseContentChange
        {
            get { return isRaiseContentChange; }
        }
    }
}
