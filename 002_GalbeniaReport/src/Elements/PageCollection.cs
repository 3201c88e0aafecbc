/*
 * A plain list of Page objects with no added behaviour.
 */
using System.Collections.Generic;

namespace Galbenia.Report.Elements
{
    public class PageCollection :List<Page>
    {
    }
}
