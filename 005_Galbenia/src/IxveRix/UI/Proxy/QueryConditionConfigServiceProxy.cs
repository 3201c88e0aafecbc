/*
 * Ties a client proxy to the QueryConditionConfigService path by passing that path to the
 * PageServiceProxy base; it adds no calls of its own.
 */
namespace Galbenia.IxveRix.UI.Proxy
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using Galbenia.Collections;
	using Galbenia.Net;

    public class QueryConditionConfigServiceProxy : PageServiceProxy
    {
		public QueryConditionConfigServiceProxy():base(@"Galbenia.IxveRix/Galbenia.IxveRix.UI.QueryConditionConfigService.ajax")
		{
		}
	}
}
