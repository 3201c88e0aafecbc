/*
 * Event data raised when the edited report content changes. It carries the editor context fixed at
 * construction, so handlers can read it but not replace it.
 */
namespace Galbenia.Report.Controls
{
    using System;

    /// <summary>
    /// 报表编辑内容已经改变时触发的事件的事件数据
    /// </summary>
    public class ContentChangeEventArgs : EventArgs
    {
        // Fields
        private ReportEditorContex reportEditorContex;

        // Methods
        public ContentChangeEventArgs(ReportEditorContex reportEditorContex)
        {
            // Stored as given; null is accepted.
            this.reportEditorContex = reportEditorContex;
        }

        // Properties
        /// <summary>
        /// 报表编辑的上下文
        /// </summary>
        public ReportEditorContex ReportEditorContex
        {
            get
            {
                return this.reportEditorContex;
            }
        }
    }
}
