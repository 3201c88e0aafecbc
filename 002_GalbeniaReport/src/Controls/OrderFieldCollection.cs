/*
 * A plain list of OrderField items with nothing added to List.
 */
using System.Collections.Generic;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Controls
{
    public class OrderFieldCollection : List<OrderField>
    {
        public OrderFieldCollection()
        {
        }
    }
}
