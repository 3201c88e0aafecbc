/*
 * Holds two name-to-decimal variable collections, both created empty by the constructor: one for
 * totals of the current page and one for totals accumulated up to the current page.
 */
using System.Windows;

using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Silverlight.Extensions;

using Galbenia.Report.Elements;
using Galbenia.Report.Common.Expression.AST;
using Galbenia.Serialization.Xml;


namespace Galbenia.Report.Kernel
{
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
