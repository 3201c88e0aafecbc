using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// Hint shown in a popup at a fixed point of the application area (host coordinates), just
    /// below the mouse position it was made for.
    /// </summary>
    public class ToolTip : ContentControl
    {
        /// <summary>
        /// 提示显示在鼠标位置下方的距离，不被鼠标指针遮住
        /// </summary>
        private const double cCursorHeight = 20;

        private readonly Popup popup;

        public ToolTip(Point position)
        {
            DefaultStyleKey = typeof(ToolTip);
            popup = new Popup();
            popup.HorizontalOffset = position.X;
            popup.VerticalOffset = position.Y + cCursorHeight;
            popup.Child = this;
        }

        public bool IsOpen
        {
            get { return popup.IsOpen; }
            set { popup.IsOpen = value; }
        }
    }
}
