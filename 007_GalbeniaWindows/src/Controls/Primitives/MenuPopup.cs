/*
 * A content control used as a menu popup: it scrolls the ScrollViewer found in its template when
 * the mouse wheel turns, and hands right-button presses to a shared utility handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    public class MenuPopup : ContentControl
    {
        private ScrollViewer scrollViewer;
        public MenuPopup()
        {
            DefaultStyleKey = typeof(MenuPopup);
            this.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(MenuPopup_MouseWheel);
            this.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(UIUtils.DisableSilverlightPopupMenu);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Until the template is applied this field stays null, and the wheel handler passes it
            // on as it is.
            scrollViewer = (ScrollViewer)GetTemplateChild("ScrollViewer");
        }

        void MenuPopup_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            UIUtils.HandleMouseWheel(scrollViewer, e, 22d);
        }
    }
}
