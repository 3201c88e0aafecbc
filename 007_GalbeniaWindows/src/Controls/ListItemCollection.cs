/*
 * A sealed, plain List of ListItem with no added behaviour.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public sealed class ListItemCollection : List<ListItem>
    {
        public ListItemCollection()
        { }
    }
}
