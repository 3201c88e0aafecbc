/*
 * Event data that carries one ReportElement, given at construction and exposed through a read-only
 * property.
 */
using System;
using Galbenia.Report.Elements;


namespace Galbenia.Report.Controls.CustomEvent
{
    public class ToolBarStyleChangeEventArgs : EventArgs
    {
        private ReportElement element;

        public ToolBarStyleChangeEventArgs(ReportElement element)
        {
            this.element = element;
        }
        public ReportElement Element
        {
            get { return element; }
        }
    }
}
