/*
 * Sends browser mouse-wheel events to the Silverlight element under the pointer. One lazily
 * created instance hooks the page's wheel events, and observers report their MouseEnter and
 * MouseLeave to it. Those events keep a stack of the elements being hovered. Each wheel event is
 * reduced to a direction of -1, 0 or +1 and passed only to the top element. The browser's own
 * handling is then stopped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Input;
using System.Windows.Interop;

namespace Galbenia.Windows.Common
{
    internal class WheelMouseListener
    {

        /// <summary>
        /// Created on the first read of Instance, so the browser events are hooked only then.
        /// </summary>
        private static WheelMouseListener _Instance;
        public static WheelMouseListener Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new WheelMouseListener();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Holds the hovered elements with the most recently entered on top; entering twice without
        /// leaving pushes the same element twice.
        /// </summary>
        private Stack<IMouseWheelObserver> elementStack = new Stack<IMouseWheelObserver>();

        private WheelMouseListener()
        {
            // Both browser event names go to one handler; whichever the browser raises supplies
            // the wheel data.
            HtmlPage.Window.AttachEvent("DOMMouseScroll", OnMouseWheel);

            HtmlPage.Document.AttachEvent("onmousewheel", OnMouseWheel);

            // On exit both browser handlers are detached; observers are not unhooked.
            Application.Current.Exit += OnApplicationExit;
        }

        /// <summary>
        /// Only subscribes to enter and leave; the element joins the stack at its next MouseEnter.
        /// </summary>
        public void AddObserver(IMouseWheelObserver element)
        {
            element.MouseEnter += OnElementMouseEnter;
            element.MouseLeave += OnElementMouseLeave;
        }

        public void RemoveObserver(IMouseWheelObserver element)
        {
            element.MouseEnter -= OnElementMouseEnter;
            element.MouseLeave -= OnElementMouseLeave;
        }

        private void Dispose()
        {
            HtmlPage.Window.DetachEvent("DOMMouseScroll", OnMouseWheel);

            HtmlPage.Document.DetachEvent("onmousewheel", OnMouseWheel);
        }

        private void OnApplicationExit(object sender, EventArgs e)
        {
            Dispose();
        }

        private void OnElementMouseEnter(object sender, MouseEventArgs e)
        {
            elementStack.Push((IMouseWheelObserver)sender);
        }

        /// <summary>
        /// Removes the sender from the stack, whatever order the leave events arrive in.
        /// </summary>
        private void OnElementMouseLeave(object sender, MouseEventArgs e)
        {
            // The copy lists the top first, so Remove drops the sender's topmost entry; an unknown
            // sender leaves the stack unchanged.
            var remaining = new List<IMouseWheelObserver>(elementStack);
            if (!remaining.Remove((IMouseWheelObserver)sender))
            {
                return;
            }
            // The Stack constructor pushes in list order, so reversing keeps the top. For example,
            // [A,B,C] without B becomes [C,A], and A is pushed last.
            remaining.Reverse();
            elementStack = new Stack<IMouseWheelObserver>(remaining);
        }

        private void OnMouseWheel(object sender, HtmlEventArgs args)
        {
            HintHelper.HideActiveHint();

            double delta = 0;

            var eventObject = args.EventObject;

            // A nonzero detail wins; otherwise wheelDelta is negated, so a positive wheelDelta
            // gives -1.
            if (eventObject.GetProperty("detail") != null && (double)eventObject.GetProperty("detail") != 0)
            {
                delta = (double)eventObject.GetProperty("detail");
            }
            else if (eventObject.GetProperty("wheelDelta") != null)
            {
                delta = (double)eventObject.GetProperty("wheelDelta");
                delta *= -1;
            }

            // Size is dropped, so observers see only -1, 0 or +1.
            delta = Math.Sign(delta);

            // Only the topmost hovered element is notified, and only then is the page's default
            // scrolling blocked.
            if (elementStack.Count > 0)
            {
                elementStack.Peek().OnMouseWheel(new MouseWheelArgs(delta));
                args.StopPropagation();
                args.PreventDefault();
            }
        }
    }

    internal interface IMouseWheelObserver
    {
        event MouseEventHandler MouseEnter;
        event MouseEventHandler MouseLeave;

        void OnMouseWheel(MouseWheelArgs args);
    }
}
