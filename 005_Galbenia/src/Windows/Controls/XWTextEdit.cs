/*
 * Borderless text box with black text and font size 20 that lets left-button events keep routing
 * to parents and reports mouse moves through a delegate.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace Galbenia.Windows.Controls
{
    internal class XWTextEdit : TextBox
    {
        public XWTextEdit()
        {
            base.DefaultStyleKey = typeof(XWTextEdit);
            base.BorderThickness = new Thickness(0);
            base.Foreground = new SolidColorBrush(Colors.Black);
            base.FontSize = 20;
        }

        /// <summary>
        /// This delegate field hides the inherited MouseMove event; OnMouseMove calls it after base
        /// handling.
        /// </summary>
        public MouseEventHandler MouseMove;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Clearing Handled lets parent elements receive the press.
            e.Handled = false;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            e.Handled = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (MouseMove != null)
            { MouseMove(this, e); }
        }
    }
}
