/*
 * Routes the three IWebServiceProgressor calls (show a waiting indicator, hide it, handle an
 * exception) to UIUtils. WebServiceProgressor forwards each call directly. The abstract
 * WebServiceProgressorEx forwards through protected virtual Do methods whose default bodies call
 * UIUtils, so a subclass can override any single step. Both classes implement the interface
 * members explicitly, so they are reachable only through an IWebServiceProgressor reference.
 */
using System;
using Galbenia.Net;
using System.Windows;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 接口IWebServiceProgressor的实现，用户界面层
	/// </summary>
	internal class WebServiceProgressor : IWebServiceProgressor
	{
		#region IWebServiceProgressor Members

		void IWebServiceProgressor.ShowWaiting(UIElement parentElement, string text, bool overlayParentElement, string title, bool showBorder)
		{
			UIUtils.ShowWaiting(parentElement, text, overlayParentElement, title, showBorder);
		}

		void IWebServiceProgressor.HideWaiting()
		{
			UIUtils.HideWaiting();
		}

		void IWebServiceProgressor.HandleException(Exception ex)
		{
			UIUtils.HandleException(ex);
		}

		#endregion
	}

	/// <summary>
	/// 接口IWebServiceProgressor的实现
	/// </summary>
	public abstract class WebServiceProgressorEx : IWebServiceProgressor
	{
		#region IWebServiceProgressor Members

		void IWebServiceProgressor.ShowWaiting(UIElement parentElement, string text, bool overlayParentElement, string title, bool showBorder)
		{
			// Passes every argument through unchanged in the same order, so an override of
			// DoShowWaiting receives exactly the values the caller supplied.
			this.DoShowWaiting(parentElement, text, overlayParentElement, title, showBorder);
		}

		void IWebServiceProgressor.HideWaiting()
		{
			this.DoHideWaiting();
		}

		void IWebServiceProgressor.HandleException(Exception ex)
		{
			this.DoHandleException(ex);
		}

		#endregion

		#region Methods
		protected virtual void DoShowWaiting(UIElement parentElement, string text, bool overlayParentElement, string title, bool showBorder)
		{
			UIUtils.ShowWaiting(parentElement, text, overlayParentElement, title, showBorder);
		}

		protected virtual void DoHideWaiting()
		{
			UIUtils.HideWaiting();
		}

		protected virtual void DoHandleException(Exception ex)
		{
			UIUtils.HandleException(ex);
		}
		#endregion
	}
}
