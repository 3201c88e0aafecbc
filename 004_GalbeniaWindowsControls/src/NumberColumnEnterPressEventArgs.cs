/*
 * Event data for a key press in a number column's NumberEdit. Being a CancelEventArgs, it lets the
 * handler set Cancel, and it exposes the editor read-only through Edit.
 */
using System.ComponentModel;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 提供用于表示数值列在按下键时的事件数据。
    /// </summary>
    public sealed class NumberColumnEnterPressEventArgs : CancelEventArgs
    {
        private NumberEdit edit;

        /// <summary>
        /// 初始化<see cref="NumberColumnEnterPressEventArgs"/>的新实例。
        /// </summary>
        /// <param name="edit">编辑框实例。</param>
        internal NumberColumnEnterPressEventArgs(NumberEdit edit)
        {
            this.edit = edit;
        }

        #region 属性

        /// <summary>
        /// 获取编辑控件。
        /// </summary>
        public NumberEdit Edit
        {
            get { return edit; }
        }

        #endregion
    }
}
