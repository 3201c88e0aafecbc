/*
 * Carries the grid-relative point of a right-click and a Cancel flag for the default menu.
 */
using System.Windows;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 在表格上单击右键时的参数；Location 是相对于表格的位置，设置 Cancel 后不显示默认菜单。
    /// </summary>
    public sealed class DataGridContextMenuEventArgs : System.EventArgs
    {
        /// <summary>
        /// The location is fixed at construction, and Cancel starts as false.
        /// </summary>
        private Point location;

        internal DataGridContextMenuEventArgs(Point location)
        {
            this.location = location;
        }

        public Point Location
        {
            get { return this.location; }
        }

        public bool Cancel { get; set; }
    }
}
