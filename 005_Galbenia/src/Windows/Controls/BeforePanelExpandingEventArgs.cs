/*
 * Event arguments that wrap a ReportAction; ReportName reads and writes straight through to that
 * stored action, so a handler's change lands on the action it was built with.
 */
using System;
namespace Galbenia.Windows.Controls
{
    public class BeforePanelExpandingEventArgs : EventArgs
    {
        private ReportAction reportAction;


        public BeforePanelExpandingEventArgs(ReportAction reportAction)
        {
            this.reportAction = reportAction;
        }

        public string ReportName
        {
            get { return reportAction.ReportName; }
            set { reportAction.ReportName = value; }
        }
    }
}
