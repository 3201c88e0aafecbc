using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选取器编辑器事件参数的基类。
    /// </summary>
    public abstract class SelectorEventArgs : EventArgs
    {
        /// <summary>
        /// 选取器编辑器引用。
        /// </summary>
        protected SelectorEdit edit;

        /// <summary>
        /// 窗体引用。
        /// </summary>
        protected Form form;

        /// <summary>
        /// 选取器编辑器。
        /// </summary>
        public SelectorEdit Edit
        {
            // These fields are set only by derived constructors, since this base has no
            // constructor taking them. Handlers can only read them.
            get
            {
                return this.edit;
            }
        }

        /// <summary>
        /// 窗体。
        /// </summary>
        public Form Form
        {
            get
            {
                return this.form;
            }
        }
    }
}
