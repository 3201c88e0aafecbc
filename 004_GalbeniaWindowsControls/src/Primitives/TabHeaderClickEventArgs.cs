/*
 * Event arguments that hold the tab item whose header was clicked, set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 单击选项卡头的事件参数；TabItem 的 IsSelected 是单击前的状态
    /// </summary>
    public class TabHeaderClickEventArgs : EventArgs
    {
        private InnerTabItem tabItem;

        public TabHeaderClickEventArgs(InnerTabItem tabItem)
        {
            this.tabItem = tabItem;
        }

        public InnerTabItem TabItem
        {
            get { return this.tabItem; }
        }
    }
}
