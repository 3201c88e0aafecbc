/*
 * Exposes the style index of the wrapped ReportAction, read from the action each time it is
 * accessed.
 */
using System;

namespace Galbenia.Windows.Controls {
    public class ReportAfterStyleChangedEventArgs : EventArgs {
        private ReportAction action;

        internal ReportAfterStyleChangedEventArgs(ReportAction reportAction) : base() {
            this.action = reportAction;
        }
        public int StyleIndex {
            get { return action.StyleIndex; }
        }
    }
}
