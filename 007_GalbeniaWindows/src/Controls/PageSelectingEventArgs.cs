/*
 * Event data holding a single form, given at construction and exposed only through a read-only
 * property; it offers no way to cancel or redirect the selection.
 */
using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 多页面板中将要选中一个页面时的参数
    /// </summary>
    public class PageSelectingEventArgs : EventArgs
    {
        private Form selectingForm;

        public PageSelectingEventArgs(Form selectingForm)
        {
            this.selectingForm = selectingForm;
        }

        /// <summary>
        /// 将要选中的页面
        /// </summary>
        public Form SelectingForm
        {
            get { return selectingForm; }
        }
    }
}
