/*
 * Routes the browser's context-menu event to handlers registered per Silverlight element. A single
 * instance, created with the class, attaches to the HTML document. On each right click it
 * hit-tests the click point against every registered element. It then calls the handler of each
 * element that has content under that point, passing client and offset coordinates in
 * RightClickEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Media;

namespace Galbenia.Windows.Common
{
    class RightClickEventArgs : EventArgs
    {
        private int _offsetX;
        private int _offsetY;
        private int _x;
        private int _y;

        public Point Location
        {
            get { return new Point(X, Y); }
        }

        public Point OffsetLocation
        {
            get { return new Point(OffsetX, OffsetY); }
        }

        public int OffsetX
        {
            get { return _offsetX; }
            set { _offsetX = value; }
        }

        public int OffsetY
        {
            get { return _offsetY; }
            set { _offsetY = value; }
        }

        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }
    }

    class RightClickHelper
    {
        #region Singleton
        /// <summary>
        /// Creating the instance at type initialization attaches the document handler once, before
        /// the first registration can happen.
        /// </summary>
        private static RightClickHelper _instance = new RightClickHelper();
        private RightClickHelper()
        {
            HtmlPage.Document.AttachEvent("oncontextmenu", onContextMenu);
        }
        #endregion

        private Dictionary<UIElement, EventHandler<RightClickEventArgs>> _list = new Dictionary<UIElement, EventHandler<RightClickEventArgs>>();

        private void onContextMenu(object sender, HtmlEventArgs e)
        {
            foreach (UIElement element in _list.Keys)
            {
                // Client coordinates are used as host coordinates, and overlapping registered
                // elements each receive the click. Handlers must not register or unregister here,
                // because _list is being enumerated.
                if (VisualTreeHelper.FindElementsInHostCoordinates(new Point(e.ClientX, e.ClientY), element).Count() > 0)
                {
                    _list[element](sender, new RightClickEventArgs()
                                                {
                                                    X = e.ClientX,
                                                    Y = e.ClientY,
                                                    OffsetX = e.OffsetX,
                                                    OffsetY = e.OffsetY
                                                });
                }
            }
            // The browser menu is suppressed for every right click on the page, even when no
            // registered element was hit.
            e.PreventDefault();
        }

        /// <summary>
        /// 注册某对象需要处理右键菜单
        /// </summary>
        /// <param name="control"></param>
        /// <param name="onClick"></param>
        public static void RegisterRightClick(UIElement control, EventHandler<RightClickEventArgs> onClick)
        {
            // Dictionary.Add throws if the element is already registered, so unregister first to
            // replace a handler.
            _instance._list.Add(control, onClick);
        }

        /// <summary>
        /// 取消注册
        /// </summary>
        /// <param name="control"></param>
        public static void UnregisterRightClick(UIElement control)
        {
            if (_instance._list.ContainsKey(control))
            {
                _instance._list.Remove(control);
            }
        }
    }
}
