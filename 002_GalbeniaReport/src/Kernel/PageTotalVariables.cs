using System.Windows;

using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Silverlight.Extensions;

using Galbenia.Report.Elements;
using Galbenia.Report.Common.Expression.AST;
using Galbenia.Report.Common.Expression.Evalute;
using Galbenia.Report.UI.Internal;
using Galbenia.Report.Kernel.Printing;
using Galbenia.Serialization.Xml;

using Galbenia.Report.Vml.TreeMap;
using Galbenia.Report.Exceptions;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// Holds two name-keyed decimal collections, one for the current page and one accumulated up to
    /// it. Both start empty.
    /// </summary>
    public class PageTotalVariables
    {
        private VariableCollection<string, decimal> currentPageTotal;
        private VariableCollection<string, decimal> totalToCurrentPage;

        public PageTotalVariables()
        {
            this.currentPageTotal = new VariableCollection<string, decimal>();
            this.totalToCurrentPage = new VariableCollection<string, decimal>();
        }

        public void AddRowData(DataRow dr)
        { }
    }
}
