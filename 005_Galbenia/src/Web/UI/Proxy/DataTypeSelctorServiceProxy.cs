/*
 * Ties a client proxy to the DataTypeSelctorService path by passing that path to the
 * PageServiceProxy base; it adds no calls of its own.
 */
namespace Galbenia.Web.UI.Proxy
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using Galbenia.Collections;
	using Galbenia.Net;

    public class DataTypeSelctorServiceProxy : PageServiceProxy
    {
		public DataTypeSelctorServiceProxy():base(@"Galbenia.IxveRix/Galbenia.Web.UI.DataTypeSelctorService.ajax")
		{
		}
	}
}
