/*
 * Defines two read-only grid event argument types. One carries a popup menu and the grid it
 * belongs to; the other carries the column that was just hidden.
 */
using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表格弹出菜单事件参数
    /// </summary>
    public sealed class XWGridPopopMenuEventArgs : EventArgs
    {
        private PopupMenu popupMenu;
        private XWGrid xwgrid;

        /// <summary>
        /// The constructors are internal, so only this assembly can create these arguments, and
        /// their values cannot change afterward.
        /// </summary>
        internal XWGridPopopMenuEventArgs(PopupMenu popupMenu, XWGrid xwgrid)
        {
            this.popupMenu = popupMenu;
            this.xwgrid = xwgrid;
        }

        public PopupMenu PopupMenu
        {
            get { return popupMenu; }
        }

        public XWGrid TargetGrid
        {
            get { return xwgrid; }
        }
    }

    /// <summary>
    /// 隐藏列之后的事件参数
    /// </summary>
    public sealed class AfterHideColumnEventArgs : EventArgs
    {
        private Column hidedColumn;

        internal AfterHideColumnEventArgs(Column hidedColumn)
        {
            this.hidedColumn = hidedColumn;
        }

        public Column HidedColumn
        {
            get { return hidedColumn; }
        }
    }
}
