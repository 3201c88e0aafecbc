/*
 * Client proxy bound to the server color palette service endpoint; it adds no calls of its own.
 */
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.IxveRix.UI.Proxy
{
	public class ColorPaletteServiceProxy : PageServiceProxy
	{
		public ColorPaletteServiceProxy() : base("Galbenia.XiWa/Galbenia.XiWa.UI.ColorPaletteService.ajax")
		{
		}
	}
}
