/*
 * Restores the grid's design-time column configuration. DoResetConfig calls the grid's
 * before-reset step, the reset itself and the after-reset step, in that order, and then invokes
 * the grid's db handler with the grid as sender.
 */
using System;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 恢复默认的列配置
        /// </summary>
        internal class Reset
        {
            private XWGrid xwGrid = null;

            public Reset(XWGrid xwGrid)
            {
                this.xwGrid = xwGrid;
            }

            /// <summary>
            /// 还原设计时的列配置，用户自定义的列标题保留，之后引发 ConfigResetted 事件
            /// </summary>
            public void DoResetConfig()
            {
                this.xwGrid.DoBeforeResetConfig();
                this.xwGrid.ResetConfig();
                this.xwGrid.DoAfterResetConfig();
                // The delegate is copied to a local before the null check, so the call uses the
                // same value that was tested.
                EventHandler<EventArgs> handler = this.xwGrid.db;
                if (handler != null)
                {
                    handler(this.xwGrid, EventArgs.Empty);
                }
            }
        }
    }
}
