/*
 * Ties a client proxy to the XWDbQueryPageService path by passing that path to the
 * PageServiceProxy base; it adds no calls of its own.
 */
namespace Galbenia.Web.Ajax.Proxy
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using Galbenia.Collections;
	using Galbenia.Net;

    public class XWDbQueryPageServiceProxy : PageServiceProxy
    {
		public XWDbQueryPageServiceProxy():base(@"Galbenia.IxveRix/Galbenia.Web.Ajax.XWDbQueryPageService.ajax")
		{
		}
	}
}
