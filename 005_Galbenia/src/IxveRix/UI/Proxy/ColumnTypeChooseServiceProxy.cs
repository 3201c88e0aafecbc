/*
 * Binds the column-type chooser page to its server-side ajax service endpoint.
 */
using Galbenia.Net;

namespace Galbenia.IxveRix.UI.Proxy
{
    public class ColumnTypeChooseServiceProxy : PageServiceProxy
    {
        public ColumnTypeChooseServiceProxy() : base("Galbenia.IxveRix/Galbenia.IxveRix.UI.ColumnTypeChooseService.ajax") { }
    }
}
