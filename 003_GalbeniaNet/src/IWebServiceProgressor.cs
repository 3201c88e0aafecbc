using System;
using System.Windows;

namespace Galbenia.Net
{
    /// <summary>
    /// The user-interface side of the web-service client: the waiting indicator shown while a call
    /// runs, and how an error without a failure handler is shown. Set through WebServiceProxy.Progressor.
    /// </summary>
    public interface IWebServiceProgressor
    {
        void ShowWaiting(UIElement parentElement, string text, bool overlayParentElement, string title, bool showBorder);

        void HideWaiting();

        void HandleException(Exception ex);
    }
}
